/*
 * A subcategory cell that CataPartCell creates and gives an Id. A click passes this cell to the
 * shared static OnClick handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CataSedCell : MonoBehaviour
{
    public string Id = string.Empty;
    public static System.Action<CataSedCell> OnClick = null;


    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

    public void OnObjectClick()
    {
        if(OnClick != null)
        {
            OnClick(this);
        }
    }

}

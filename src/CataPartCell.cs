/*
 * Acts as a top-level category tab. A click resets the list content's position, highlights this
 * tab and clears the subcategory cells under Parent. It then refetches the category list, adds a
 * CataSedCell for each entry whose pid matches this tab's Id, and sizes Parent to fit them.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class CataPartCell : MonoBehaviour
{
    string cateUrl;

    public string Id = string.Empty;
    public CataSedCell mCataSedCell;
    public Transform Parent;

    

    public static System.Action OnObjectClick = null;

    void Start()
    {
        // Requests page 1 with category=-1, and the reply is then filtered by pid in OnClick.
        cateUrl = CoreConfig.HomeUrl + "/app/api/category?p=1&category=-1" + CoreConfig.GetOne().ApiCommonParams();
        
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        RectTransform contentRT = Parent.parent.GetComponent<RectTransform>();
        // Parent.parent is treated as the scroll content, and its anchored position is reset to
        // (0, 0).
        contentRT.anchoredPosition = new Vector3(0, 0);

        if(OnObjectClick != null)
        {
        	OnObjectClick();
        }
        
        transform.Find("Image").gameObject.SetActive(true);
        transform.Find("Button/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;
        
        // Old cells are removed before the request, so a second click does not leave the previous
        // tab's children. New cells arrive later, in the reply callback.
        CataSedCell[] cells = Parent.GetComponentsInChildren<CataSedCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            GameObject.Destroy(cells[i].gameObject);
        }

        HttpProxy.SendRequest<CategoryData>(cateUrl, (int status, string msg, CategoryData data) =>
        {
            int height = 0;
            if (status == ResultCode.SUCCESS)
            {
                for (int i = 0; i < data.lists.Count; i++)
                {
                    if (data.lists[i].pid == Id)
                    {
                        // Each matching subcategory adds 120 to the height, e.g. three matches
                        // give 360. With no match, Parent's height becomes 0.
                        height += 120;
                        CataSedCell subCell = Instantiate(mCataSedCell, Parent);
                        subCell.GetComponentInChildren<Text>().text = MultiLang.text("category/" +data.lists[i].name);
                        subCell.Id = data.lists[i].id;
                    }
                }
                Parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
            
        });
    }
}

/*
 * Panel with a back button and a test button, found by child name in Start and wired to OnClickBtn
 * with the button's name. Awake forces portrait. The back button sets portrait again and pops the
 * page. The test button only logs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.iOS;
using UnityEngine.UI;

public class UIDiyPanel : BasePage
{

    public override void Start()
    {
        base.Start();

        List<string> btns = new List<string>(){
            "backBtn",
            "testBtn"
        };
        for (int i = 0; i < btns.Count; ++i)
        {

            Button btn = transform.Find(btns[i]).GetComponent<Button>();

            btn.onClick.AddListener(() => OnClickBtn(btn.name));

        }

    }

    private void OnClickBtn(string name)
    {
        Debug.Log("onClickBtn:" + name);
        switch (name)
        {
            case "backBtn":
				Screen.orientation = ScreenOrientation.Portrait;
                MixUIManager.GetOne().PopPage();
                break;
        }
    }


	public override void Awake ()
	{
		Screen.orientation = ScreenOrientation.Portrait;
		base.Awake ();
	}

	public override void Update ()
	{
		base.Update ();
	}
}

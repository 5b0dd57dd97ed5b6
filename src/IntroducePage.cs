/*
 * Runs a first-launch intro slideshow. Awake chooses Chinese or English from the device language
 * and relabels one button when English is used. Next and Prev rotate the order of Content's
 * children, while m_IntroIdx counts the position. Passing the last slide or skipping hides this
 * page and pushes the app loader page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IntroducePage : BasePage {
    private GameObject m_Introduces;
    private int m_IntroIdx = 0;
    public override void Awake()
    {
        m_Introduces = transform.Find("Slideshow/Viewport/Content").gameObject;
        if (Application.systemLanguage.ToString().ToLower().Contains("chinese"))
        {
            CoreConfig.GetOne().SetLang(MultiLang.LangType.CHINESE);
        }
        else
        {
            CoreConfig.GetOne().SetLang(MultiLang.LangType.ENGLISH);
            transform.Find("Slideshow/Viewport/Content/Image (2)/Button/Text").GetComponent<Text>().text = "Experience";
        }
	}

	public override void Update()
	{
    }

	public override void OnEnable()
	{
	}


    public void NextClick()
    {
        // With 3 slides, the third Next makes the index 3, which is not below 3, so the loader
        // opens instead of rotating.
        if (++m_IntroIdx < m_Introduces.transform.childCount)
        {
            m_Introduces.transform.GetChild(0).SetAsLastSibling();
        }
        else
        {
            
            gameObject.SetActive(false);
            MixUIManager.GetOne().PushPage(MixPageTag.AppViewLoader);
        }
    }

    public void PrevClick()
    {
        if (m_IntroIdx - 1 >= 0)
        {
            // Moves the last child back to the front, which undoes one rotation made by Next.
            m_Introduces.transform.GetChild(m_Introduces.transform.childCount - 1).SetAsFirstSibling();
            m_IntroIdx--;
        }
    }

    public void SkipClick()
    {
        gameObject.SetActive(false);
        MixUIManager.GetOne().PushPage(MixPageTag.AppViewLoader);

    }
}

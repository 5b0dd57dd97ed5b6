/*
 * Sets the app language from the device and wires the enter button, which records the
 * first-install flag in PlayerPrefs and then calls GetAPPVersion; the lifecycle overrides only
 * call the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Vuforia;

public class UIIntroducePanel : BasePanel
{
    protected override void Awake()
    {
        base.Awake();

        string system = Application.systemLanguage.ToString();//systemLanguage获取系统的语言类型
        // Any system language whose enum name contains "Chinese", such as ChineseSimplified or
        // ChineseTraditional, selects Chinese; every other language, including Unknown, selects
        // English.
        if (system.Contains("Chinese"))
        {
            LocalizationManager.GetInstance.SetLanguage(languageType.Chinese);
        }
        else
        {
            LocalizationManager.GetInstance.SetLanguage(languageType.English);
        }

        Button enterBtn = transform.Find("Scroll View/Viewport/Content/enter/enterBtn").GetComponent<Button>();
        enterBtn.onClick.AddListener(() =>
        {
            PlayerPrefs.SetString(ConfigInfo.isFristInstall, "1");
            RalratoManager.Init.GetAPPVersion();
        });
    }
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}

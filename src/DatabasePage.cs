/*
 * Page that, on Init, finds a DownloadGlobal component on the same object and initializes it with
 * the page and the AR camera, logging an error if none is attached. Init also registers a handler
 * for the ACTIVE_DATABASE event. The other overrides only call the base.
 */
using Loader;
using UnityEngine;
using UnityEngine.UI;

public class DatabasePage : BasePage
{
    protected DownloadGlobal m_loader;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Init()
    {
        base.Init();
        Debug.Log("databasePage Init");
        // Get data loader instance
        m_loader = GetComponent<DownloadGlobal>();

        // The handler receives the event's string parameter as a StringParam.
        m_Events.Add(EventTag.ACTIVE_DATABASE, new StringEvent("activeDatabase", activeDatabase));

        // Init if find instance
        if (m_loader != null)
        {
            m_loader.Init(this, MixGoSDKMain.GetOne().getARCamera());
        }
        else
        {
            MixDebug.LogError("Error Downloag Global Init!");
        }
    }

    public override void UnInit()
    {
        base.UnInit();
    }

    public override void TriggerEnterEvent()
    {
        base.TriggerEnterEvent();
    }

    public override void TriggerBackEvent()
    {
        base.TriggerBackEvent();
    }

    /// <summary>
    /// Only logs the database name delivered by the event registered in Init.
    /// </summary>
    public virtual void activeDatabase(StringParam param)
    {
        MixDebug.Log("Active Database:" + param.stringParam);
    }
}

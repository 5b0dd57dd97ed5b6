/*
 * A page with no content that passes its lifecycle calls to BasePage and ignores back.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class EmptyPage : BasePage {

	// Use this for initialization
    public EmptyPage():base() { }
    public override void Start ()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update ()
    {
        base.Update();
    }

    /// <summary>
    /// Left empty, so pressing back on this page does nothing.
    /// </summary>
    public override void OnBackClick()
    {

    }

    public override void OnSetFront()
    {
        base.OnSetFront();
    }
}

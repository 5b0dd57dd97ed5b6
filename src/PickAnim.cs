using UnityEngine;

/// <summary>
/// An animation of a model ("anim_" + AnimID): the animator, the trigger that plays it, its
/// options and the shadows shown with it.
/// </summary>
public class PickAnim : MonoBehaviour
{
    public int AnimID;
    public Animator mAnimator;
    public string Trigger_Name = "";
    public string[] Option_Names = new string[0];
    public GameObject[] mShadows = new GameObject[0];
}

/*
 * Applies the inspector's status bar choices on Android only. Start sets dimming from statusBar
 * and applies the chosen state, while Hide keeps the same dimming rule but forces the bar hidden.
 */
using UnityEngine;

/// <summary>
/// 页面全局设置
/// </summary>
public class AppStatusBar : MonoBehaviour
{
	[Tooltip("状态栏是否显示状态及通知")]
	public bool statusBar;
	[Tooltip("状态栏样式")]
	public AndroidStatusBar.States states = AndroidStatusBar.States.Visible;
	private void Awake()
	{
	}

	public void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidStatusBar.dimmed =  !statusBar;
			AndroidStatusBar.statusBarState = states;
		}
	}

	public void Hide()
	{
		if (Application.platform == RuntimePlatform.Android) {
			AndroidStatusBar.dimmed =  !statusBar;
			AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
		}
	}

}

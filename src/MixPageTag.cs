/*
 * Declares this app's page tags, each built from a name and the "pages" type and kept as a shared
 * static that the UI manager pushes by.
 */
using UnityEngine;

public class MixPageTag : PageTag
{
	protected MixPageTag(string name, string type):base(name, type){}
	public static PageTag AppViewLoader = new MixPageTag ("AppViewLoader", "pages");
	public static PageTag IntroducePage = new MixPageTag ("IntroducePage", "pages");
	public static PageTag ProductDetailPage = new MixPageTag ("ProductDetailPage", "pages");
	public static PageTag UIDiyPanel = new MixPageTag ("UIDiyPanel", "pages");

}

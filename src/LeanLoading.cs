/*
 * Tracks one load request's cache name, whether the cache was used, its WWW, and a fallback
 * progress value.
 */
using UnityEngine;

public class LeanLoading
{
	public string cacheName;
	public bool cacheUsed;
	public WWW www;
	public float fakeProgress;

	public LeanLoading ()
	{
		fakeProgress = -1f;
	}
	
	public float progress
	{
		get
		{
			// A live request's progress wins; otherwise fakeProgress is used once it is 0 or more,
			// and the constructor's -1 gives 0.
			if (www != null)
			{
				return www.progress;
			}
			else if (fakeProgress >= 0f)
			{
				return fakeProgress;
			}
			return 0f;
		}
	}
}

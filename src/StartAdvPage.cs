/*
 * A splash advertisement page. Start requests the ad data; on success it loads the image and
 * starts a countdown, and on failure it calls OnDoneEvent at once. Update counts down by frame
 * time and calls OnDoneEvent when the count reaches zero. SkipAdv ends the countdown early, and
 * AdvClick passes the ad's first URL to OnTriggerEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartAdvPage :BasePage
{
	public System.Action OnDoneEvent;
	public System.Action<String> OnTriggerEvent;
	public RawImage mAdvImage;
	public Text mAdvCount;
	protected bool mStartDownCount = false;	
	protected String mUrl = String.Empty;
	protected float mTimeCount = 4;




	public override void Start()
	{
		base.Start();

		mStartDownCount = false;
		String apiUrl = CoreConfig.HomeUrl + "/app/api/startadv?p=1" + CoreConfig.GetOne().ApiCommonParams();

		HttpProxy.SendRequest<StartAdvData> (apiUrl, (int status, String msg, StartAdvData data) => {
						if (status == ResultCode.SUCCESS) {
							LLOptions llOptions = new LLOptions ();		
							llOptions.onImageLoad = (UnityEngine.Texture2D image) => {
								// The previous texture is destroyed before it is replaced.
								if(mAdvImage.texture!=null)
								{
									GameObject.Destroy(mAdvImage.texture);
								}
								mAdvImage.texture = image;
							};	
							// One second is added to the duration; for example, a duration of 3
							// starts the count at 4.
							mTimeCount = data.duration+1;
							mUrl = data.urls [0];
							mAdvCount.text = mTimeCount + "秒";
							// The cache life is 60*60*24*5 = 432000.
							llOptions.setUseFile (true).setUseCache (true).setCacheLife (60 * 60 * 24 * 5);
							LeanLoader.load (data.images [0] , llOptions);
							mStartDownCount = true;
						} else {
							if (OnDoneEvent != null) {
								OnDoneEvent ();
							}
						}

					
		}, null);



	}
	
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		if (mStartDownCount) {

			if(mTimeCount <= 0){				
				// The flag is cleared first, so OnDoneEvent fires only once.
				mStartDownCount = false;
				if (OnDoneEvent != null) {
					OnDoneEvent ();
				}
			}else{
				mTimeCount-=Time.deltaTime;
				// The label rounds up; for example, 3.4 remaining shows as 4秒.
				mAdvCount.text =  ((int)mTimeCount+1) + "秒";
			}

		}		
	}

	public void SkipAdv()
	{
		mStartDownCount = false;
		if (OnDoneEvent != null) {
			OnDoneEvent ();
		}
	}

	public void AdvClick()
	{
		mStartDownCount = false;
		if (OnTriggerEvent != null) {
			OnTriggerEvent (mUrl);
		}
	}

	/// <summary>
	/// The empty override makes the back button do nothing on this page.
	/// </summary>
	public override void OnBackClick()
	{

	}

}

/*
 * Drives location lookup on Android through a Java proxy class reached by JNI. StartLocation
 * resolves the current Unity activity and the proxy class, and each later getter calls a static
 * proxy method of the same name, passing that activity. When a result string arrives at
 * OnLocationCallBack, a success copies the address parts and coordinates into CoreConfig, stops
 * location and reports true through OnLocatedDone; any other result reports false.
 */
using System;
using UnityEngine;

public class LocationAPI:MonoBehaviour
{
    /// <summary>
    /// _jc holds the proxy class and _jo the current activity; both stay null until StartLocation
    /// runs, so every other wrapper needs it called first.
    /// </summary>
    private AndroidJavaClass _jc;
    private AndroidJavaObject _jo;

    private int _ErrorCode = -1;
    /// <summary>
    /// Called with true after a successful result has been stored and false otherwise; it may be
    /// left null.
    /// </summary>
    public Action<bool> OnLocatedDone;

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void startLocation();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void stopLocation();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getCountry();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getCity();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getProvince();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getDistrict();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getStreet();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getStreetNum();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getLocation();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern double getLongitude();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern double getLatitude();

    void Awake()
    {

    }

    void Update()
    {

    }
    void OnStart()
    {
    }

    public void StartLocation()
    {
        // UnityPlayer's static currentActivity field gives the Android activity that every proxy
        // call receives as its argument.
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        this._jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");
        this._jc = new AndroidJavaClass("com.mixgo.MixGolib.ProxyMain");
        // This call returns nothing; the location values are read afterwards through the getter
        // wrappers.
        this._jc.CallStatic("StartLocation", this._jo);
    }
    /// <summary>
    /// 停止定位
    /// </summary>
    public void StopLocation()
    {
        // StartLocation must have run first, since _jc is assigned only there.
        this._jc.CallStatic("StopLocation", this._jo);
    }
    /// <summary>
    /// 获取错误码
    /// </summary>
    public int GetErrorCode()
    {
        return this._jc.CallStatic<int>("GetErrorCode", this._jo);
    }
    /// <summary>
    /// 获取纬度信息
    /// </summary>
    public double GetLatitudes()
    {
        return this._jc.CallStatic<double>("GetLatitudes", this._jo);
    }
    /// <summary>
    /// 获取经度信息
    /// </summary>
    public double GetLongitudes()
    {
        return this._jc.CallStatic<double>("GetLongitudes", this._jo);
    }
    /// <summary>
    /// 获取精度信息
    /// </summary>
    public double GetAccuracys()
    {
        return this._jc.CallStatic<double>("GetAccuracys", this._jo);
    }
    /// <summary>
    /// 获取详细地址
    /// </summary>
    public string GetAddress()
    {
        return this._jc.CallStatic<string>("GetAddress", this._jo);
    }
    /// <summary>
    /// 获取国家
    /// </summary>
    public string GetCountry()
    {
        return this._jc.CallStatic<string>("GetCountry", this._jo);
    }
    /// <summary>
    /// 获取省份
    /// </summary>
    public string GetProvince()
    {
        return this._jc.CallStatic<string>("GetProvince", this._jo);
    }
    /// <summary>
    /// 获取市
    /// </summary>
    public string GetCity()
    {
        return this._jc.CallStatic<string>("GetCity", this._jo);
    }
    /// <summary>
    /// 获取区
    /// </summary>
    public string GetDistrict()
    {
        return this._jc.CallStatic<string>("GetDistrict", this._jo);
    }
    /// <summary>
    /// 获取街道
    /// </summary>
    public string GetStreet()
    {
        return this._jc.CallStatic<string>("GetStreet", this._jo);
    }
    /// <summary>
    /// 获取街道号
    /// </summary>
    public string GetStreetNum()
    {
        return this._jc.CallStatic<string>("GetStreetNum", this._jo);
    }
    /// <summary>
    /// 获取城市编码
    /// </summary>
    public string GetCityCode()
    {
        return this._jc.CallStatic<string>("GetCityCode", this._jo);
    }
    /// <summary>
    /// 获取地区编码
    /// </summary>
    public string GetAdCode()
    {
        return this._jc.CallStatic<string>("GetAdCode", this._jo);
    }
    /// <summary>
    /// 获取当前定位点AOI信息
    /// </summary>
    public string GetAoiName()
    {
        return this._jc.CallStatic<string>("GetAoiName", this._jo);
    }
    public void OnLocationCallBack(string result)
    {
        // Only the exact lowercase string success counts; null, empty or any other text goes to
        // the failure branch.
        if (result == "success")
        {
            // All values go into the CoreConfig returned by GetOne, so its later readers see this
            // result.
            CoreConfig core = CoreConfig.GetOne();
            core.SetCity(GetCity());
            core.SetCountry(GetCountry());
            core.SetProvince(GetProvince());
            core.SetDistrict(GetDistrict());
            core.SetStreet(GetStreet());
            // The detailed address from GetAddress is stored as the location string.
            core.SetLocation(GetAddress());
            core.V.Longitude = GetLongitudes();
            core.V.Latitude = GetLatitudes();
            // Location is stopped only after all values are read, since each getter queries the
            // proxy live.
            StopLocation();
            // The null check lets the callback stay unset; nothing is raised then.
            if (this.OnLocatedDone != null)
            {
                this.OnLocatedDone(true);
            }
        }
        else
        {
            if (this.OnLocatedDone != null)
            {
                this.OnLocatedDone(false);
            }
        }
    }
}

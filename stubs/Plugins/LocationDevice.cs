// Stand-in for the phone's location service behind the native plug-in class
// com.mixgo.MixGolib.ProxyMain: the host or a test sets the position (Set); StartLocation then
// answers as the device does, with UnitySendMessage(..., "OnLocationCallBack", "success") to the
// scene, and the Get* calls read the position. With no position set, nothing answers.
using System.Collections.Generic;
using UnityEngine;

public static class LocationDevice
{
    const string Plugin = "com.mixgo.MixGolib.ProxyMain.";
    static Dictionary<string, object> s_Fix;
    /// <summary>Whether the location service runs.</summary>
    public static bool Running { get; private set; }

    public static void Set(double latitude, double longitude, string country, string province, string city, string district, string street, string address)
    {
        s_Fix = new Dictionary<string, object>
        {
            { "GetLatitudes", latitude }, { "GetLongitudes", longitude }, { "GetAccuracys", 10.0 }, { "GetErrorCode", 0 },
            { "GetCountry", country }, { "GetProvince", province }, { "GetCity", city }, { "GetDistrict", district },
            { "GetStreet", street }, { "GetAddress", address }, { "GetStreetNum", "" }, { "GetCityCode", "" }, { "GetAdCode", "" }, { "GetAoiName", "" }
        };
        foreach (var pair in s_Fix)
        {
            object value = pair.Value;
            AndroidJavaClass.Register(Plugin + pair.Key, args => value);
        }
        AndroidJavaClass.Register(Plugin + "StartLocation", args => { Running = true; Answer(); return null; });
        AndroidJavaClass.Register(Plugin + "StopLocation", args => { Running = false; return null; });
    }

    static void Answer()
    {
        foreach (GameObject go in new List<GameObject>(EngineLoop.AllGameObjects()))
            if (go.activeInHierarchy) go.SendMessage("OnLocationCallBack", "success", SendMessageOptions.DontRequireReceiver);
    }
}

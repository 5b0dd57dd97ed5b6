// Stand-in for the Everyplay screen-recording plug-in: it keeps the recording state and a file
// path for the last recording (an empty file: nothing is drawn); playback and sharing are recorded.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    static bool s_Recording;
    static string s_File;
    /// <summary>Playbacks and share dialogs asked for, in order.</summary>
    public static readonly List<string> Requests = new List<string>();

    public static bool IsRecording() { return s_Recording; }
    public static void StartRecording() { s_Recording = true; }
    public static void StopRecording()
    {
        if (!s_Recording) return;
        s_Recording = false;
        s_File = System.IO.Path.Combine(Application.persistentDataPath, "everyplay-" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4");
        System.IO.File.WriteAllBytes(s_File, new byte[0]);
    }
    public static void PlayLastRecording() { Requests.Add("play " + s_File); }
    public static string GetFilepath() { return s_File; }
    public static void ShowSharingModal() { Requests.Add("share " + s_File); }
}

/*
 * Static logging gate: Log and print write to Unity's log only while isDebug is set, while
 * LogError always writes, whatever the flags say.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app's log switch.
/// </summary>
public class MixDebug
{
    public static bool isDebug = true;
    public static bool isDLLDebug = true;
    public static bool isLangDebug = false;
    public static int logLevel = 0;
    public static List<string> OpendTags = new List<string>();

    public static void Log(string msg)
    {
        if (isDebug)
        {
            Debug.Log(msg);
        }
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void print(string msg)
    {
        Log(msg);
    }
}

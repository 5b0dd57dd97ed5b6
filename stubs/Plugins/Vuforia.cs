// Stand-in for the Vuforia plug-in: no camera image here. A dataset is loaded from the .xml/.dat
// pair the app downloaded (the .xml names its ImageTargets); while it is active, the host or a test
// shows a target (ObjectTracker.Show) and the tracker reports it found, or lost (Hide). Nothing is
// tracked otherwise. Also Vuforia's sample CameraSettings (camera focus).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Vuforia
{
    public class DataSet
    {
        public string Path { get; private set; }
        public List<string> Targets { get; } = new List<string>();

        public static bool Exists(string path) { return File.Exists(path + ".xml") && File.Exists(path + ".dat"); }

        /// <summary>Loads the dataset at path (without extension); null when its files are missing.</summary>
        public static DataSet Load(string path)
        {
            if (!Exists(path)) return null;
            var set = new DataSet { Path = path };
            foreach (Match m in Regex.Matches(File.ReadAllText(path + ".xml"), "<ImageTarget[^>]*\\sname=\"([^\"]+)\""))
                set.Targets.Add(m.Groups[1].Value);
            return set;
        }
    }

    public static class ObjectTracker
    {
        static readonly List<DataSet> s_Active = new List<DataSet>();
        static readonly HashSet<string> s_Tracked = new HashSet<string>();

        /// <summary>A target was found (true) or lost (false).</summary>
        public static event Action<string, bool> TargetStateChanged;

        public static void ActivateDataSet(DataSet set) { if (set != null && !s_Active.Contains(set)) s_Active.Add(set); }
        public static void DeactivateDataSet(DataSet set)
        {
            s_Active.Remove(set);
            if (set == null) return;
            foreach (string t in set.Targets) if (s_Tracked.Contains(t)) Hide(t);
        }

        /// <summary>The camera sees the target's image (the host or a test).</summary>
        public static void Show(string name)
        {
            if (!s_Active.Exists(s => s.Targets.Contains(name)) || !s_Tracked.Add(name)) return;
            TargetStateChanged?.Invoke(name, true);
        }

        /// <summary>The camera no longer sees it.</summary>
        public static void Hide(string name)
        {
            if (s_Tracked.Remove(name)) TargetStateChanged?.Invoke(name, false);
        }
    }
}

public class CameraSettings : MonoBehaviour
{
    public int AutofocusRequests { get; private set; }
    public void TriggerAutofocusEvent() { AutofocusRequests++; }
}

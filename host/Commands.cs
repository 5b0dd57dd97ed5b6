/*
 * Parses one typed line into a command word and the rest, then drives the live UI scene through
 * it. It can find objects by path, fire button and input field events, send messages, set
 * simulated image-target and plane state, inject touches and keys, and step the engine loop. Run
 * wraps Execute so that any thrown exception becomes an "error: " reply instead of ending the
 * host. click, type and send share Find to resolve paths. Tree and Write walk the active canvas
 * hierarchy. touch and key each run exactly one EngineLoop.Frame and then clear what they
 * injected, so the input lasts a single frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands: tree, click PATH, type PATH TEXT, send PATH METHOD [ARG], open URL,
    /// show TARGET / hide TARGET (the camera sees an image target or no longer does), plane X Y Z / plane none
    /// (the camera sees a plane there or none), touch PHASE X,Y[,DX,DY] [X,Y[,DX,DY]] (one frame of one or two
    /// fingers), key KEY (one frame of a key press), wait SECONDS, quit. A PATH starts under the canvas ("LoginPage/Content/Panel/Login") or at a
    /// scene root ("MixUIManager").
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Run(string line)
        {
            // Bad numbers, unknown enum names and exceptions thrown by handlers all end here; they
            // are logged and returned as text.
            try { return Execute(line); }
            catch (Exception e) { Debug.LogException(e); return "error: " + e.Message; }
        }

        static string Execute(string line)
        {
            // Splitting into at most two parts keeps spaces inside the rest. For example, "type
            // Panel/Name John Smith" gives "type" and "Panel/Name John Smith".
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                // A blank or all-space line trims to an empty word and prints nothing.
                case "": return "";
                case "tree": return Tree();
                case "wait":
                    {
                        // Each pass runs one frame and sleeps Time.step seconds of wall time,
                        // until Time.time reaches the start time plus the given seconds.
                        float end = Time.time + float.Parse(rest, CultureInfo.InvariantCulture);
                        while (Time.time < end)
                        {
                            EngineLoop.Frame();
                            System.Threading.Thread.Sleep((int)(Time.step * 1000));
                        }
                        return "";
                    }
                case "click":
                    {
                        // A missing object and an object without a Button both give the same
                        // reply, because a null from Find skips GetComponent.
                        Button button = Find(rest)?.GetComponent<Button>();
                        if (button == null) return "no button at " + rest;
                        button.onClick.Invoke();
                        return "";
                    }
                case "type":
                    {
                        // The path ends at the first space, and everything after it, spaces
                        // included, becomes the text. With no space, the field is emptied.
                        int split = rest.IndexOf(' ');
                        string path = split < 0 ? rest : rest.Substring(0, split);
                        InputField field = Find(path)?.GetComponent<InputField>();
                        if (field == null) return "no input field at " + path;
                        field.text = split < 0 ? "" : rest.Substring(split + 1);
                        // onEndEdit is raised as if the user had finished editing, so listeners
                        // that react only on submit see the new value.
                        field.onEndEdit.Invoke(field.text);
                        return "";
                    }
                case "send":
                    {
                        // At most three parts, so the argument may hold spaces. Without an
                        // argument, SendMessage gets null.
                        string[] args = rest.Split(new[] { ' ' }, 3);
                        if (args.Length < 2) return "send PATH METHOD [ARG]";
                        GameObject target = Find(args[0]);
                        if (target == null) return "nothing at " + args[0];
                        target.SendMessage(args[1], args.Length > 2 ? args[2] : null);
                        return "";
                    }
                case "show":
                    Vuforia.ObjectTracker.Show(rest);
                    return "";
                case "hide":
                    Vuforia.ObjectTracker.Hide(rest);
                    return "";
                case "plane":
                    {
                        // "none" clears the plane. Otherwise three invariant-culture numbers are
                        // read, so "plane 0 -1 2" gives a pose at (0,-1,2) with no rotation.
                        float[] at = rest == "none" ? null : rest.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                        GoogleARCore.Frame.DetectedPlane = at == null ? (Pose?)null : new Pose(new Vector3(at[0], at[1], at[2]), Quaternion.identity);
                        // Both AR backends get the same plane, so either code path sees it.
                        UnityEngine.XR.iOS.UnityARSessionNativeInterface.DetectedPlane = GoogleARCore.Frame.DetectedPlane;
                        return "";
                    }
                case "touch":
                    {
                        string[] args = rest.Split(' ');
                        // The phase name is case-insensitive, so "began" parses as
                        // TouchPhase.Began.
                        TouchPhase phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), args[0], true);
                        for (int i = 1; i < args.Length; i++)
                        {
                            // Each later word is one finger, numbered by its position. For
                            // example, "touch moved 100,200,5,0 300,200" gives finger 0 at
                            // (100,200) moved by (5,0), and finger 1 at (300,200) with zero delta.
                            float[] v = args[i].Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                            Input.touches.Add(new Touch { fingerId = i - 1, phase = phase, position = new Vector2(v[0], v[1]), deltaPosition = v.Length > 3 ? new Vector2(v[2], v[3]) : Vector2.zero });
                        }
                        EngineLoop.Frame();
                        // Cleared after the one frame, so the touches do not carry into later
                        // frames.
                        Input.touches.Clear();
                        return "";
                    }
                case "key":
                    // The key name is case-insensitive; the key is down for one frame, then
                    // Input.EndFrame resets the per-frame key state.
                    Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    EngineLoop.Frame();
                    Input.EndFrame();
                    return "";
                case "open":
                    {
                        // Loads into the web view of the front-most active page.
                        UniWebView web = TopWebView();
                        if (web == null) return "no web view open";
                        web.Load(rest);
                        return "";
                    }
            }
            return "unknown command: " + words[0];
        }

        static Transform Canvas() { return GameObject.Find("Canvas")?.transform; }

        public static GameObject Find(string path)
        {
            // Looks under the canvas first. The fallback prefixes a slashed path with "/" so
            // GameObject.Find anchors it at a scene root; a plain name is matched anywhere.
            Transform t = Canvas()?.Find(path);
            return t != null ? t.gameObject : GameObject.Find(path.Contains("/") ? "/" + path : path);
        }

        /// <summary>The web view of the front-most page that has one.</summary>
        static UniWebView TopWebView()
        {
            Transform canvas = Canvas();
            if (canvas == null) return null;
            // Walks the canvas children from last to first, because later siblings draw on top. A
            // page that is not active in the hierarchy is skipped.
            for (int i = canvas.childCount - 1; i >= 0; i--)
            {
                Transform page = canvas.GetChild(i);
                UniWebView web = page.gameObject.activeInHierarchy ? page.GetComponent<UniWebView>() : null;
                if (web != null) return web;
            }
            return null;
        }

        static string Tree()
        {
            var sb = new StringBuilder();
            Transform canvas = Canvas();
            if (canvas != null) Write(canvas, 0, sb);
            // Drops the final newline; the result is empty when there is no canvas.
            return sb.ToString().TrimEnd('\n');
        }

        static void Write(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object is skipped together with its whole subtree, since its children
            // are never visited.
            if (!t.gameObject.activeSelf) return;
            // Each depth level adds two spaces of indent. Text is then shown in quotes, an input
            // field's value in brackets, and web view state in angle brackets.
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            Text text = t.GetComponents<Text>().FirstOrDefault();
            if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text).Append('"');
            InputField field = t.GetComponents<InputField>().FirstOrDefault();
            if (field != null) sb.Append(" [").Append(field.text).Append(']');
            UniWebView web = t.GetComponents<UniWebView>().FirstOrDefault();
            if (web != null) sb.Append(" <web ").Append(web.IsShowing ? "shown " : "hidden ").Append(web.Url).Append('>');
            sb.Append('\n');
            foreach (Transform child in t) Write(child, depth + 1, sb);
        }
    }
}

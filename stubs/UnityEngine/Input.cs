// Stand-in for the Unity engine's input and physics: touches, mouse and keys are plain values that
// the host or a test sets (none by default); rays hit the colliders' boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Home = 278, Menu = 319, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// <summary>The touches of the current frame (set by the host or a test).</summary>
        public static readonly List<Touch> touches = new List<Touch>();
        /// <summary>Keys pressed in the current frame (set by the host or a test).</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }
        /// <summary>Clears what lasts one frame (key presses, button downs/ups).</summary>
        public static void EndFrame() { keysDown.Clear(); mouseButtonsDown.Clear(); mouseButtonsUp.Clear(); }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>
        /// Returns -1 (every layer) whatever names are passed, unlike Unity, which sets only the
        /// bits of the named layers and gives 0 for names it does not know.
        /// </summary>
        public static int GetMask(params string[] layerNames) { return -1; }
        /// <summary>
        /// Always 0 in this stub; Unity returns the index of the named layer, or -1 when no layer
        /// has that name.
        /// </summary>
        public static int NameToLayer(string layerName) { return 0; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
        /// <summary>The nearest active BoxCollider whose world box the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = Quaternion.Inverse(t.rotation) * ray.direction;
                Vector3 s = Vector3.Scale(t.lossyScale, Vector3.one);
                d = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3; i++)
                {
                    float half = box.size[i] / 2f;
                    if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -half || o[i] > half) miss = true; continue; }
                    float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
                    tmin = Mathf.Max(tmin, Mathf.Min(a, b)); tmax = Mathf.Min(tmax, Mathf.Max(a, b));
                }
                if (miss || tmax < Mathf.Max(tmin, 0f) || tmin > best) continue;
                best = Mathf.Max(tmin, 0f); found = true;
                // The normal is the reversed ray direction, not the normal of the face that was
                // hit, as Unity reports it.
                hit = new RaycastHit { point = ray.GetPoint(best), distance = best, collider = box, normal = -ray.direction };
            }
            return found;
        }
        /// <summary>
        /// Gives at most one hit, the nearest, unlike Unity's RaycastAll, which returns every
        /// collider along the ray.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return Raycast(ray, out RaycastHit hit, maxDistance) ? new[] { hit } : new RaycastHit[0]; }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size (nothing is drawn) at the end of the frame,
        /// as a phone does.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            string path = System.IO.Path.IsPathRooted(filename) ? filename : System.IO.Path.Combine(Application.persistentDataPath, filename);
            EngineLoop.AtFrameEnd(() => System.IO.File.WriteAllBytes(path, BlankPng.Make(Screen.width, Screen.height)));
        }
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public bool Raycast(Ray ray, out float enter)
        {
            float a = Vector3.Dot(ray.direction, normal), num = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(a, 0f)) { enter = 0f; return false; }
            enter = num / a;
            return enter > 0f;
        }
    }
}

// Stand-in for the Unity engine's rendering and scene objects: Camera, Canvas, Light, textures,
// materials, renderers, colliders, animation. Nothing is drawn: they hold the values the app sets
// and answer with plain values (a texture's pixels are kept; a capture is a blank image).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { foreach (Camera c in FindObjectsOfType<Camera>()) if (c.tag == "MainCamera") return c; return null; } }
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        /// <summary>
        /// Always the screen size here; Unity gives the pixel size of the camera's viewport rect or
        /// of its target texture.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public void Render() { }
        /// <summary>A ray from the camera through a screen point (a plain pinhole camera looking along its forward axis).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (pos.x / Screen.width * 2f - 1f) * h * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2f - 1f) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (local.z == 0) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            float x = local.x / local.z / (h * Screen.width / Screen.height), y = local.y / local.z / h;
            return new Vector3((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 pos) { return new Vector3(pos.x / Screen.width, pos.y / Screen.height, pos.z); }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Encoded;
        public TextureFormat format { get; }
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
        }
        /// <summary>
        /// ReadPixels copies nothing here, unlike Unity, which reads from the active render target,
        /// so a capture that is then encoded comes out blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply(bool updateMipmaps = true) { }
        /// <summary>Keeps the bytes; the size is read from a PNG or JPEG header when there is one.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            m_Encoded = data;
            // Only a PNG header changes the size here; other data leaves width and height as they
            // were, while Unity decodes the image and resizes the texture to it.
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
        /// <summary>The loaded bytes, or a blank PNG of this size.</summary>
        public byte[] EncodeToPNG() { return m_Encoded ?? BlankPng.Make(width, height); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Here material and sharedMaterial are the same object; in Unity, reading material first
        /// makes a copy for this renderer, so changes to it don't reach other renderers.
        /// </summary>
        public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
    public class MeshCollider : Collider { }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }
    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public AnimationClip clip;
    }
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationClip clip = new AnimationClip { name = "Take 001" };
        public bool isPlaying { get; private set; }
        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState s)) m_States[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { this[animation].time = 0; isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    /// <summary>A plain PNG of one colour, for captures and blank art.</summary>
    internal static class BlankPng
    {
        internal static byte[] Make(int width, int height)
        {
            width = Math.Max(1, width); height = Math.Max(1, height);
            var raw = new System.IO.MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 3], 0, width * 3); }
            byte[] idat;
            using (var ms = new System.IO.MemoryStream())
            {
                using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(z);
                idat = ms.ToArray();
            }
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", idat); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Put(len, 0, data.Length); s.Write(len, 0, 4);
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Concat(t, data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; Put(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
        static IEnumerable<byte> Concat(byte[] a, byte[] b) { foreach (byte x in a) yield return x; foreach (byte x in b) yield return x; }
    }
}

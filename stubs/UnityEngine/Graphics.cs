// Stands in for Unity's rendering side: textures with real pixels, sprites, materials, renderers, cameras, raycasts, bundles, the web camera, Screen, SystemInfo, GUIUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public abstract class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;
        public abstract int width { get; }
        public abstract int height { get; }
    }

    // Pixels are kept bottom row first, as Unity keeps them.
    public class Texture2D : Texture
    {
        int w, h;
        Color32[] px;
        TextureFormat fmt;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { fmt = format; Resize(width, height); }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public bool Resize(int width, int height)
        {
            w = width; h = height;
            px = new Color32[w * h];
            if (fmt == TextureFormat.RGB24) for (int i = 0; i < px.Length; i++) px[i].a = 255;
            return true;
        }

        Color32 Fit(Color32 c) { if (fmt == TextureFormat.RGB24) c.a = 255; return c; }

        void Check(int x, int y, int bw, int bh, int len)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h) throw new ArgumentException("Texture rectangle is out of bounds");
            if (len >= 0 && len < bw * bh) throw new ArgumentException("Array size must be at least width*height");
        }

        public Color32[] GetPixels32() { return (Color32[])px.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            Check(0, 0, w, h, colors.Length);
            for (int i = 0; i < px.Length; i++) px[i] = Fit(colors[i]);
        }

        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Check(x, y, blockWidth, blockHeight, -1);
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = px[(y + j) * w + x + i];
            return r;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            Check(x, y, blockWidth, blockHeight, colors.Length);
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) px[(y + j) * w + x + i] = Fit(colors[j * blockWidth + i]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = Fit(color);
        }

        // Nothing to upload: the pixels above are the texture.
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            fmt = (img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || img.SourceComp == StbImageSharp.ColorComponents.GreyAlpha) ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            Resize(img.Width, img.Height);
            byte[] d = img.Data;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    px[y * w + x] = new Color32(d[s], d[s + 1], d[s + 2], d[s + 3]);
                }
            return true;
        }

        byte[] TopDownRgba()
        {
            byte[] d = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[(h - 1 - y) * w + x];
                    int o = (y * w + x) * 4;
                    d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; d[o + 3] = c.a;
                }
            return d;
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            MemoryStream ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, Mathf.Clamp(quality, 1, 100));
            return ms.ToArray();
        }

        // Nothing is drawn here, so the frame read (the active render texture, else the screen) is blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int fw = rt != null ? rt.width : Screen.width, fh = rt != null ? rt.height : Screen.height;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    if (sx + i < fw && sy + j < fh) SetPixel(destX + i, destY + j, Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        int w, h;
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect r;
        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return r; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite " + rect + " from a texture");
                return null;
            }
            Sprite s = new Sprite();
            s.tex = texture; s.r = rect;
            return s;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; found[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { object o; return props.TryGetValue(name, out o) ? o as Texture : null; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { object o; return props.TryGetValue(name, out o) ? (Color)o : Color.white; }
    }

    // The first read of material(s) gives this renderer its own copies, as in Unity.
    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        void Instance()
        {
            if (instanced) return;
            instanced = true;
            sharedMaterials = (Material[])sharedMaterials.Clone();
            for (int i = 0; i < sharedMaterials.Length; i++)
                if (sharedMaterials[i] != null)
                {
                    string n = sharedMaterials[i].name;
                    sharedMaterials[i] = new Material(sharedMaterials[i]);
                    sharedMaterials[i].name = n + " (Instance)";
                }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
        }
        public Material material { get { Instance(); return sharedMaterial; } }
        public Material[] materials { get { Instance(); return (Material[])sharedMaterials.Clone(); } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public bool orthographic;
        public float orthographicSize = 5f;

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, 0), Vector3.forward); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode = Rendering.AmbientMode.Skybox;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit { public Collider collider; }
    public struct RaycastHit2D { public Collider2D collider; }

    // Nothing places a collider here, so a raycast hits nothing.
    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D();
        }
    }

    // A placeholder scene bundle is a text file whose first line names the scene it holds.
    public class AssetBundle : Object
    {
        string scene;

        public static AssetBundle LoadFromFile(string path)
        {
            string first = null;
            if (File.Exists(path)) using (StreamReader r = new StreamReader(path)) first = r.ReadLine();
            if (first == null || first.Trim() == string.Empty)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle b = new AssetBundle();
            b.scene = first.Trim();
            b.name = Path.GetFileName(path);
            return b;
        }

        public string[] GetAllScenePaths()
        {
            return scene == null ? new string[0] : new string[] { "Assets/Scenes/" + scene + ".unity" };
        }

        public void Unload(bool unloadAllLoadedObjects) { scene = null; }
    }

    // The camera device plays the image file named by STANDIN_CAMERA, re-read when it changes.
    public class WebCamTexture : Texture
    {
        Texture2D frame;
        string path;
        DateTime stamp;
        bool playing;
        public float requestedFPS;

        public WebCamTexture(int requestedWidth, int requestedHeight) { }

        Texture2D Frame()
        {
            string p = Environment.GetEnvironmentVariable("STANDIN_CAMERA");
            if (string.IsNullOrEmpty(p) || !File.Exists(p)) return frame = null;
            DateTime t = File.GetLastWriteTimeUtc(p);
            if (frame == null || p != path || t != stamp)
            {
                Texture2D f = new Texture2D(2, 2);
                frame = f.LoadImage(File.ReadAllBytes(p)) ? f : null;
                path = p; stamp = t;
            }
            return frame;
        }

        public bool didUpdateThisFrame { get { return playing && Frame() != null; } }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public override int width { get { return playing && frame != null ? frame.width : 16; } }
        public override int height { get { return playing && frame != null ? frame.height : 16; } }

        public void Play()
        {
            playing = true;
            if (Frame() == null) Debug.LogError("Couldn't find a supported mediatype for the selected virtual camera");
        }

        public void Stop() { playing = false; frame = null; }

        public Color32[] GetPixels32()
        {
            Texture2D f = playing ? Frame() : null;
            return f != null ? f.GetPixels32() : new Color32[width * height];
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int w = 1024, h = 768;
        static bool full;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get { return full; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; full = fullscreen; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] d = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(d).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public static class GUIUtility
    {
        static string copyBuffer = string.Empty;
        public static string systemCopyBuffer { get { return copyBuffer; } set { copyBuffer = value ?? string.Empty; } }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

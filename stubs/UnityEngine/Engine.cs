// Stand-in for the Unity engine (UnityEngine): screen, clock, prefs file, audio, quality, cameras, meshes and
// renderers as plain data (nothing is drawn), and the few Application and network members the scripts call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;

        public int height;
    }

    public static class Screen
    {
        public static int width = 1024;

        public static int height = 768;

        public static bool fullScreen;

        public static Resolution[] resolutions = new Resolution[]
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// The change takes effect at once here, while Unity applies a resolution change only when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            width = _width;
            height = _height;
            fullScreen = _fullscreen;
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public class Font : Object
    {
    }

    public static class PlayerPrefs
    {
        // Where the prefs file is kept; tests point it at a folder of their own.
        public static string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");

        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    string file = Path.Combine(Folder, "prefs.txt");
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        // Forgets what was read, so that the next read comes from the file (a new start).
        public static void Reload()
        {
            values = null;
        }

        public static bool HasKey(string _key)
        {
            return Values.ContainsKey(_key);
        }

        public static int GetInt(string _key, int _default = 0)
        {
            string s;
            // A key stored by SetString with non-numeric text makes int.Parse throw here, where
            // Unity's GetInt returns the default.
            return Values.TryGetValue(_key, out s) ? int.Parse(s, CultureInfo.InvariantCulture) : _default;
        }

        public static string GetString(string _key, string _default = "")
        {
            string s;
            return Values.TryGetValue(_key, out s) ? s : _default;
        }

        public static void SetInt(string _key, int _value)
        {
            Values[_key] = _value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetString(string _key, string _value)
        {
            Values[_key] = _value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(Path.Combine(Folder, "prefs.txt"), lines);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Application
    {
        public static void OpenURL(string _url)
        {
            // This only writes the address to the console, while Unity opens it in the system
            // browser.
            Console.WriteLine("[browser] opens " + _url);
        }
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        CreateSocketOrThreadFailure = -1
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Texture : Object
    {
        public int width;

        public int height;
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTextureFormat format;

        public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format = RenderTextureFormat.ARGB32)
        {
            this.width = _width;
            this.height = _height;
            this.depth = _depth;
            this.format = _format;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public float orthographicSize = 1f;

        // The scene's main camera: the first active camera on an object named "Main Camera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.All)
                {
                    // Unity chooses the main camera by the MainCamera tag and among enabled
                    // cameras. This stub goes by the object's name and does not check enabled.
                    if (go.name == "Main Camera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                    {
                        return go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
    }

    public class Mesh : Object
    {
        public int vertexCount;
    }

    public class Material : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];

        public Material material;

        public bool receiveShadows = true;

        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
        public bool castShadows
        {
            get { return this.shadowCastingMode == Rendering.ShadowCastingMode.On; }
            set { this.shadowCastingMode = value ? Rendering.ShadowCastingMode.On : Rendering.ShadowCastingMode.Off; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh = new Mesh();

        public void BakeMesh(Mesh _mesh)
        {
            // Only the vertex count is copied, while Unity's BakeMesh fills the whole mesh with
            // the posed vertices.
            _mesh.vertexCount = this.sharedMesh.vertexCount;
        }
    }

    namespace Rendering
    {
        public enum ShadowCastingMode
        {
            Off,
            On
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): input set by the host, the application and its
// saved preferences, the screen and camera, the log, textures (real PNG files of a blank image:
// there is no renderer), sprites, animators and audio sources that keep the state they are given.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets this state each frame, as the player's devices would.
    public static class Input
    {
        static Vector3 MousePoint;
        public static bool MouseHeld, MouseUp;
        public static float Scroll;
        public static List<string> KeysDown = new List<string>();
        public static List<Touch> Touches = new List<Touch>();

        // On a touch screen the pointer follows the first touch.
        public static Vector3 mousePosition { get => touchCount > 0 ? (Vector3)Touches[0].position : MousePoint; set => MousePoint = value; }
        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int index) => Touches[index];
        /// <summary>
        /// Only button 0 is reported, so buttons 1 and 2 always read false here, where Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && MouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && MouseUp;
        /// <summary>
        /// Every axis but the scroll wheel reads 0 here. Unity reads the axes set up in its input
        /// settings and throws on a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? Scroll : 0;
        public static bool GetKeyDown(string name) => KeysDown.Contains(name);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static bool isEditor = true;
        public static bool isMobilePlatform;
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static string persistentDataPath = ".";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');

        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>
        /// Only writes the address to the log; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    // Kept in a file of persistentDataPath, so the values last from one start to the next.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> Values;
        static string LoadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Store()
        {
            if (LoadedFrom != FilePath)
            {
                LoadedFrom = FilePath;
                Values = File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return Values;
        }

        /// <summary>
        /// Writes the whole file on every set. Unity writes to disk on quit or on PlayerPrefs.Save.
        /// </summary>
        static void Set(string key, string value)
        {
            Store()[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Store().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Store().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Store().Clear();
            File.Delete(FilePath);
        }
    }

    public static class Screen
    {
        public static int width = 1440, height = 900;

        /// <summary>
        /// The fullscreen argument is ignored here.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Disabled cameras are not skipped here. Unity's Camera.main is the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(
            transform.position.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
            transform.position.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
            transform.position.z + position.z);

        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(
            (position.x - transform.position.x) / UnitsPerPixel + Screen.width / 2f,
            (position.y - transform.position.y) / UnitsPerPixel + Screen.height / 2f,
            position.z - transform.position.z);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Reads the size from a PNG's header; other bytes are refused.
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || !data.Take(8).SequenceEqual(Signature) || data[12] != 'I' || data[15] != 'R')
            {
                return false;
            }
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] Data, int At) => (Data[At] << 24) | (Data[At + 1] << 16) | (Data[At + 2] << 8) | Data[At + 3];

        // No renderer draws here, so the screen reads as a blank image.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream Png = new MemoryStream();
            Png.Write(Signature);
            byte[] Header = new byte[13];
            Header[3] = (byte)width; Header[2] = (byte)(width >> 8); Header[1] = (byte)(width >> 16);
            Header[7] = (byte)height; Header[6] = (byte)(height >> 8); Header[5] = (byte)(height >> 16);
            Header[8] = 8;
            Header[9] = 2;
            Chunk(Png, "IHDR", Header);
            MemoryStream Packed = new MemoryStream();
            using (ZLibStream Zip = new ZLibStream(Packed, CompressionLevel.Optimal, true))
            {
                Zip.Write(new byte[(width * 3 + 1) * height]);
            }
            Chunk(Png, "IDAT", Packed.ToArray());
            Chunk(Png, "IEND", new byte[0]);
            return Png.ToArray();
        }

        static void Chunk(Stream To, string Type, byte[] Data)
        {
            byte[] Body = Type.Select(c => (byte)c).Concat(Data).ToArray();
            To.Write(BitConverter.GetBytes(Data.Length).Reverse().ToArray());
            To.Write(Body);
            uint Crc = 0xFFFFFFFF;
            foreach (byte B in Body)
            {
                Crc ^= B;
                for (int k = 0; k < 8; k++)
                {
                    Crc = (Crc & 1) != 0 ? (Crc >> 1) ^ 0xEDB88320 : Crc >> 1;
                }
            }
            To.Write(BitConverter.GetBytes(~Crc).Reverse().ToArray());
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot is dropped here; Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class Animator : Behaviour
    {
        public string State = "";
        Dictionary<string, bool> Bools = new Dictionary<string, bool>();

        public void Play(string stateName) => State = stateName;
        public void SetBool(string name, bool value) => Bools[name] = value;
        public bool GetBool(string name) => Bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true from then on, where Unity clears it when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

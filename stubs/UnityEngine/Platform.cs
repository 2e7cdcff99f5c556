// Stands in for Unity's engine: time, input, screen, saved settings, resources and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using StbImageSharp;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// The host sets what the phone would report.
    /// </summary>
    public static class Input {
        public static int touchCount;
        public static Vector3 acceleration;
    }

    public static class Screen {
        public static int width = 480;
        public static int height = 800;
        public static float dpi;
        public static int sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Debug {
        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application {
        public static void Quit() {
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt beside the program, a key and its value a line, read at first use
    /// and written at each change.
    /// </summary>
    public static class PlayerPrefs {
        private static Dictionary<string, string> values;
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key) {
            return HasKey(key) ? Values[key] : string.Empty;
        }

        public static void SetString(string key, string value) {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static float GetFloat(string key) {
            return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
        }

        public static void SetFloat(string key, float value) {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll() {
            Values.Clear();
            File.Delete(file);
        }
    }

    public static class Resources {
        /// <summary>
        /// Resources/NAME.png beside the program, decoded; null when there is none.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) {
            // Only a .png file is looked for and the requested type is ignored, where Unity
            // returns only an asset of that type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(file) ? Texture2D.Decode(File.ReadAllBytes(file)) : null;
        }
    }

    public class Texture2D : Object {
        private Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Row by row from the bottom-left, where a PNG's rows run from the top.
        /// </summary>
        public Color[] GetPixels() {
            return (Color[])pixels.Clone();
        }

        internal static Texture2D Decode(byte[] png) {
            ImageResult image = ImageResult.FromMemory(png, ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D { width = image.Width, height = image.Height, pixels = new Color[image.Width * image.Height] };
            for (int i = 0; i < texture.pixels.Length; i++) {
                int at = ((image.Height - 1 - i / image.Width) * image.Width + i % image.Width) * 4;
                texture.pixels[i] = new Color(image.Data[at] / 255F, image.Data[at + 1] / 255F, image.Data[at + 2] / 255F, image.Data[at + 3] / 255F);
            }
            return texture;
        }
    }

    public class WWW {
        private readonly byte[] bytes;

        public WWW(string url) {
            // Blocks until the whole download is done, where Unity's WWW returns at once and fills
            // in later.
            bytes = new HttpClient().GetByteArrayAsync(url).Result;
        }

        public Texture2D texture { get { return Texture2D.Decode(bytes); } }
    }
}

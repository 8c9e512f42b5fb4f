// Stand-in for the Unity engine's data services: Resources, AssetBundle, PlayerPrefs, JsonUtility and WWW (plain, for running the game's scripts outside Unity).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        static List<KeyValuePair<string, Object>> items = new List<KeyValuePair<string, Object>>();

        public static void Add(string path, Object obj) { items.Add(new KeyValuePair<string, Object>(path, obj)); }

        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> p in items)
                if (p.Key == path && p.Value is T t)
                    return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (KeyValuePair<string, Object> p in items)
                if (p.Key.StartsWith(path + "/") && p.Value is T t)
                    list.Add(t);
            return list.ToArray();
        }
    }

    public class AssetBundle : Object
    {
        Object[] assets;

        public AssetBundle(params Object[] assets) { this.assets = assets; }

        public Object[] LoadAllAssets(Type type) { return Array.FindAll(assets, type.IsInstanceOfType); }
    }

    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
                return prefs;
            }
        }

        static string Get(string key, char type)
        {
            return Prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;
        }

        static void Set(string key, char type, string value)
        {
            Prefs[key] = type + value;
            // Each Set rewrites the whole file at once; Unity keeps changes in memory until Save
            // or quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString(CultureInfo.InvariantCulture)); }

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, string>();
            File.Delete(FileName);
        }

        public static void Save()
        {
            File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        /// <summary>
        /// Public properties are written too, and private [SerializeField] fields are not, unlike
        /// Unity's JsonUtility, which writes serialized fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    public class WWW : IDisposable
    {
        static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int running;
        Task task;
        byte[] data;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url, byte[] postData = null)
        {
            this.url = url;
            Interlocked.Increment(ref running);
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://"))
                    {
                        data = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
                        return;
                    }
                    ByteArrayContent body = postData == null ? null : new ByteArrayContent(postData);
                    if (body != null)
                        body.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    HttpResponseMessage r = await (body == null ? http.GetAsync(url) : http.PostAsync(url, body));
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                        error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                finally
                {
                    Interlocked.Decrement(ref running);
                }
            });
        }

        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                // Only a size is set, read from a PNG header or else 8 by 8; Unity decodes the
                // image into the texture.
                return new Texture2D(png ? Big(b, 16) : 8, png ? Big(b, 20) : 8) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }

        static int Big(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        /// <summary>
        /// Does nothing here and the request keeps running; Unity's WWW aborts it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

// Stand-in for the Unity engine's WWW, asset bundles and Resources (no Unity here): real HTTP
// through HttpClient, and assets in the stand-in's plain form: a line `Sprite`, a line
// `AudioClip <seconds>`, or a prefab, one GameObject a line ("Name: Component(field=value, ...)",
// and the word `inactive` for one that starts hidden), two spaces of indent a level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        long received, total;
        byte[] data;
        AssetBundle bundle;

        public string url { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(url, new HttpRequestMessage(HttpMethod.Get, url)) { }

        public WWW(string url, WWWForm form)
            : this(url, new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) }) { }

        public WWW(string url, byte[] postData, Hashtable headers) : this(url, Post(url, postData, headers)) { }

        WWW(string url, HttpRequestMessage request)
        {
            this.url = url;
            task = Send(request);
        }

        static HttpRequestMessage Post(string url, byte[] postData, Hashtable headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (DictionaryEntry h in headers)
                if (!request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value))
                    request.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
            return request;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    total = response.Content.Headers.ContentLength ?? 0;
                    var stream = await response.Content.ReadAsStreamAsync();
                    var memory = new MemoryStream();
                    var buffer = new byte[8192];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        memory.Write(buffer, 0, n);
                        received += n;
                    }
                    data = memory.ToArray();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                data = new byte[0];
            }
        }

        /// <summary>
        /// The version number is ignored and nothing is cached, so every call downloads again;
        /// Unity keeps bundles in its cache by URL and version and reuses a cached one.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1 : total > 0 ? (float)received / total : 0; } }
        public byte[] bytes { get { return isDone ? data : null; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(data) : null; } }

        string fileName { get { return new Uri(url).Segments.Last(); } }

        // A PNG's size is read from its header; anything else is a 0 x 0 picture.
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                // No pixels are loaded, only the width and height; Unity decodes JPEG and PNG data
                // into a real texture, while here a JPEG gives 0 x 0.
                bool png = b != null && b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                return new Texture2D(png ? BigEndian(b, 16) : 0, png ? BigEndian(b, 20) : 0) { name = fileName };
            }
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && error == null) bundle = new AssetBundle(Asset.Read(text, fileName));
                return bundle;
            }
        }

        public override string ToString() { return "WWW " + url; }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        internal AssetBundle(Object mainAsset) { this.mainAsset = mainAsset; name = mainAsset.name; }

        public Object Load(string name, Type type)
        {
            // Only the main asset can be found, and only by its exact name and a matching type; a
            // Unity bundle returns any asset it holds by name.
            return mainAsset.name == name && type.IsInstanceOfType(mainAsset) ? mainAsset : null;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The prefab Resources/<path>.prefab beside the build.
        public static Object Load(string path)
        {
            // Only a .prefab file is looked for, and a missing one is remembered as null; Unity's
            // Resources.Load returns any asset type kept under Resources.
            if (!loaded.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
                loaded[path] = asset = File.Exists(file) ? Asset.Read(File.ReadAllText(file), Path.GetFileName(path)) : null;
            }
            return asset;
        }
    }

    internal static class Asset
    {
        static readonly Regex member = new Regex(@"(\w+)=(.*?)(?=,\s*\w+=|$)");

        public static Object Read(string text, string name)
        {
            var head = text.Trim().Split(' ');
            if (head[0] == "Sprite") return new Sprite(name);
            if (head[0] == "AudioClip") return new AudioClip(name, float.Parse(head[1], CultureInfo.InvariantCulture));
            Engine.makingAsset = true;
            try { return Prefab(text); }
            finally { Engine.makingAsset = false; }
        }

        static GameObject Prefab(string text)
        {
            var stack = new List<GameObject>();
            var links = new List<Action>();
            foreach (var line in text.Split('\n').Where(l => l.Trim().Length > 0))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var colon = line.IndexOf(':');
                var go = new GameObject(line.Substring(0, colon).Trim());
                if (depth > 0) go.transform.SetParent(stack[depth - 1].transform);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (Match m in Regex.Matches(line.Substring(colon + 1), @"(\w+)(?:\(([^)]*)\))?"))
                {
                    if (m.Value == "inactive") { go.activeSelf = false; continue; }
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .First(t => t.Name == m.Groups[1].Value && typeof(Component).IsAssignableFrom(t));
                    var c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                    foreach (Match f in member.Matches(m.Groups[2].Value))
                    {
                        string key = f.Groups[1].Value, value = f.Groups[2].Value.Trim();
                        links.Add(() => Set(c, key, value));
                    }
                }
            }
            foreach (var link in links) link();
            return stack[0];
        }

        // A child's path links that child; "a,b" sets a vector; a number sets a number; a picture or
        // sound that is not a child is a blank placeholder of that name; an event calls the named
        // method of the object's or an ancestor's script.
        static void Set(Component c, string key, string value)
        {
            var field = c.GetType().GetField(key);
            var type = field.FieldType;
            object v;
            if (type == typeof(string)) v = value;
            else if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var xy = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                v = type == typeof(Vector2) ? (object)new Vector2(xy[0], xy[1]) : new Vector3(xy[0], xy[1], xy.Length > 2 ? xy[2] : 0);
            }
            else if (type == typeof(bool)) v = value == "1" || value == "true";
            else if (type.IsPrimitive) v = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            else if (type == typeof(Sprite)) v = new Sprite(value);
            else if (type == typeof(AudioClip)) v = new AudioClip(value, 1);
            else if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                ((Events.UnityEventBase)field.GetValue(c)).AddPersistentCall(c.gameObject, value);
                return;
            }
            else
            {
                var target = value == "." ? c.transform : c.transform.Find(value);
                v = type == typeof(GameObject) ? (object)target.gameObject : type == typeof(Transform) ? target : target.GetComponent(type);
            }
            field.SetValue(c, v);
        }
    }
}

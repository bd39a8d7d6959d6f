// Stand-in for the Unity engine's services: Debug, Input, Application, PlayerPrefs, SystemInfo, Resources, JsonUtility, WWW, the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the log goes (stdout by default); tests may collect it.</summary>
        public static Action<string> Output = s => Console.WriteLine(s);
        public static void Log(object message) => Output(message?.ToString() ?? "Null");
        /// <summary>
        /// Log with a context ignores the context object here, unlike Unity, which uses it to point
        /// at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Output("Warning: " + message);
        public static void LogError(object message) => Output("Error: " + message);
        public static void LogException(Exception e) => Output("Exception: " + e);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>Host side: the player holds an axis (Horizontal, Vertical) at a value.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>
        /// GetAxis returns the held value at once, with none of the smoothing Unity applies to
        /// keyboard axes. GetAxisRaw only takes its sign.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static float GetAxisRaw(string name) => Math.Sign(GetAxis(name));
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>The Assets folder above the working directory, the program, or the project's own sources.</summary>
        static string FindData([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets");
            return Path.GetFullPath("Assets");
        }
        /// <summary>
        /// Both paths can be set here, unlike Unity, where they are read-only. PlayerPrefs reads
        /// its file again whenever persistentDataPath changes.
        /// </summary>
        public static string dataPath { get; set; } = FindData();
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("TOWER_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tower");
        /// <summary>
        /// The platform, the editor flag and the version are fixed values here, unlike Unity, which
        /// reports the running player.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "1.0.0";
        /// <summary>The last URL opened, for the host to show.</summary>
        public static string LastOpenedURL;
        /// <summary>
        /// OpenURL only records and logs the address, and Quit only logs, where Unity opens the
        /// browser and closes the player.
        /// </summary>
        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JToken> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) : new Dictionary<string, JToken>();
                }
                return values;
            }
        }
        /// <summary>
        /// Every set or delete writes the whole file at once, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, JToken v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetFloat(string key, float v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key, int d = 0) => Values.TryGetValue(key, out var v) ? v.Value<int>() : d;
        public static float GetFloat(string key, float d = 0) => Values.TryGetValue(key, out var v) ? v.Value<float>() : d;
        public static string GetString(string key, string d = "") => Values.TryGetValue(key, out var v) ? v.Value<string>() : d;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(Application.dataPath, "Resources");

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".png" || ext == ".jpg")
            {
                var tex = Texture2D.FromFile(file);
                tex.name = name;
                if (type == typeof(Texture2D)) return tex;
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            // Audio files become clips with no sample data, unlike Unity, which imports the sound.
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return new AudioClip { name = name };
            return new TextAsset(File.ReadAllBytes(file)) { name = name };
        }

        static Object LoadAny(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit)) return hit;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f))
            {
                if (file.EndsWith(".meta")) continue;
                var asset = LoadFile(file, type);
                if (type.IsInstanceOfType(asset)) return cache[(path, type)] = asset;
            }
            return null;
        }

        public static Object Load(string path) => LoadAny(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)LoadAny(path, typeof(T));
        public static Object Load(string path, Type type) => LoadAny(path, type);
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).Distinct().ToArray();
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which frees unreferenced assets and returns an
        /// operation to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Unity's JsonUtility: public and [SerializeField] fields, no properties; FromJson replaces lists.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                    list.InsertRange(0, k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                // Like Unity, a null string is written as "" and a null list as [].
                if (p.PropertyType == typeof(string) || p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    p.ValueProvider = new NotNull(p.ValueProvider, p.PropertyType);
                return p;
            }
        }
        class NotNull : IValueProvider
        {
            readonly IValueProvider inner; readonly Type type;
            public NotNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public object GetValue(object target) => inner.GetValue(target) ?? (type == typeof(string) ? "" : Activator.CreateInstance(type));
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (s, e) => e.ErrorContext.Handled = e.ErrorContext.Error is JsonSerializationException,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool pretty) => obj == null ? "" : JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { return JsonConvert.DeserializeObject(json, type, settings); }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
        public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
    }

    /// <summary>WWW: a real HTTP GET (the ordinary proxy variables apply), done on the frame loop.</summary>
    public class WWW : IDisposable
    {
        static HttpClient client;
        static string proxy;   // http_proxy as the client was made with: a new value makes a new client
        readonly Task<HttpResponseMessage> request;
        byte[] data;
        string failure;
        public string url { get; }
        public WWW(string url)
        {
            this.url = url;
            string p = Environment.GetEnvironmentVariable("http_proxy");
            if (client == null || p != proxy)
                client = new HttpClient(new HttpClientHandler { UseProxy = true, Proxy = (proxy = p) == null ? null : new System.Net.WebProxy(p) }) { Timeout = TimeSpan.FromSeconds(20) };
            request = client.GetAsync(url);
        }
        void Finish()
        {
            if (data != null || failure != null) return;
            try
            {
                var response = request.Result;
                data = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = (e.InnerException ?? e).Message; data = new byte[0]; }
        }
        public bool isDone { get { if (request.IsCompleted) Finish(); return request.IsCompleted; } }
        void Wait() { ((IAsyncResult)request).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(25)); Finish(); }
        public string error { get { Wait(); return failure; } }
        public byte[] bytes { get { Wait(); return data; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromBytes(bytes);
        /// <summary>
        /// Does nothing, unlike Unity, where Dispose aborts a running request. The HttpClient task
        /// keeps going.
        /// </summary>
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These inspector attributes drop their arguments here, unlike Unity, which keeps them for the
    /// editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int min = 3, int max = 3) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// LoadScene only logs the request, unlike Unity, which replaces the loaded scene.
        /// </summary>
        public static void LoadScene(int index) => Debug.Log("LoadScene " + index);
        public static void LoadScene(string name) => Debug.Log("LoadScene " + name);
    }
}

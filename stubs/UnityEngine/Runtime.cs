// Stand-in for the Unity engine: application, time, settings, PlayerPrefs, JSON, resources, log, WWW.
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public enum KeyCode { None, Escape = 27 }
public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
public enum SystemLanguage { Belarusian, English, German, Japanese, Russian, Ukrainian, Unknown }
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

public static class Application {
	public static int loadedLevel { get; internal set; }
	public static string loadedLevelName { get; internal set; } = "";
	/// <summary>
	/// The game always sees version 1.0 on Android with English as the system language.
	/// </summary>
	public static string version => "1.0";
	public static bool isEditor { get; internal set; }
	public static RuntimePlatform platform => RuntimePlatform.Android;
	public static SystemLanguage systemLanguage => SystemLanguage.English;
	public static int targetFrameRate { get; set; }
	public static void LoadLevel(int i) { if (Engine.busy > 0) Engine.next = i; else Engine.Load(i); }
	public static void LoadLevel(string n) => LoadLevel(Engine.Index(n));
	public static AsyncOperation LoadLevelAsync(string n) => Engine.async = new AsyncOperation { scene = Engine.Index(n) };
	public static void OpenURL(string u) => Host.Print("Open URL: " + u);
	public static void Quit() => Engine.quit = true;
}

public static class Time {
	/// <summary>
	/// Unlike Unity's real clock, time moves exactly 0.05 s per frame, so 20 frames make one
	/// second.
	/// </summary>
	public static float deltaTime => 0.05f;
	public static int frameCount { get; internal set; }
	public static float time => frameCount * deltaTime;
	public static float timeSinceLevelLoad => (frameCount - Engine.level) * deltaTime;
}

public static class Screen {
	public static int width => 720;
	public static int height => 1280;
	public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
}

public static class Debug {
	public static void Log(object m) => Console.Error.WriteLine(m);
	public static void Log(object m, Object c) => Log(m);
	public static void LogError(object m) => Log(m);
}

public static class QualitySettings {
	static int q;
	public static string[] names => new[] { "Low", "Medium", "High" };
	public static void SetQualityLevel(int i) => q = i;
	public static int GetQualityLevel() => q;
}

public static class RenderSettings { public static Color ambientLight { get; set; } }
public static class Caching { public static bool CleanCache() => true; }

/// <summary>
/// Unlike Unity, which writes to disk on Save or on quit, every set or delete is saved at once to a
/// JSON file. The file is named by the PLAYERPREFS variable, or PlayerPrefs.json, and changing the
/// variable reloads from the new file.
/// </summary>
public static class PlayerPrefs {
	static string path;
	static Dictionary<string, object> prefs;
	static Dictionary<string, object> Prefs {
		get {
			var f = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.json";
			if (f != path) prefs = File.Exists(path = f) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f))
				.ToDictionary(e => e.Key, e => e.Value.ValueKind == JsonValueKind.String ? e.Value.GetString() : e.Value.TryGetInt32(out var i) ? i : (object)e.Value.GetSingle()) : new();
			return prefs;
		}
	}
	static void Write(string k, object v) { Prefs[k] = v; Save(); }
	public static bool HasKey(string k) => Prefs.ContainsKey(k);
	public static string GetString(string k, string v = "") => Prefs.GetValueOrDefault(k) as string ?? v;
	public static int GetInt(string k, int v = 0) => Prefs.GetValueOrDefault(k) is int i ? i : v;
	public static void SetString(string k, string v) => Write(k, v);
	public static void SetInt(string k, int v) => Write(k, v);
	public static void DeleteKey(string k) { Prefs.Remove(k); Save(); }
	public static void Save() { var s = JsonSerializer.Serialize(Prefs); File.WriteAllText(path, s); }
}

public static class JsonUtility {
	static readonly JsonSerializerOptions Options = new() {
		IncludeFields = true,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { i => {
			if (i.Kind == JsonTypeInfoKind.Object)
				foreach (var p in i.Properties.ToArray()) if (p.AttributeProvider is not FieldInfo f || f.IsNotSerialized) i.Properties.Remove(p);
		} } }
	};
	public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), Options);
	public static object FromJson(string j, Type t) { var o = JsonSerializer.Deserialize(j, t, Options); Engine.Fill(o); return o; }
	public static T FromJson<T>(string j) => (T)FromJson(j, typeof(T));
}

public static class Resources {
	static string FullPath(string p) => Path.Combine(AppContext.BaseDirectory, "Resources", p);
	static TextAsset Asset(string f) => new() { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) };
	public static Object Load(string p) => File.Exists(p = FullPath(p + ".txt")) ? Asset(p) : null;
	public static Object[] LoadAll(string p) => Directory.Exists(p = FullPath(p)) ? Directory.GetFiles(p).Order(StringComparer.Ordinal).Select(Asset).ToArray<Object>() : new Object[0];
}

public class WWW : IDisposable {
	static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };
	public string text { get; } = "";
	public string error { get; } = "";
	public bool isDone => true;
	/// <summary>
	/// Unlike Unity's asynchronous WWW, the request blocks inside the constructor, so isDone is
	/// always true.
	/// </summary>
	public WWW(string url) {
		try {
			using var r = Http.GetAsync(url).GetAwaiter().GetResult();
			text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
		} catch (Exception e) { error = e.Message; }
	}
	public void Dispose() { }
}

// Stand-in for the Unity engine: player loop, scenes, coroutines, messages, serializer.

namespace UnityEngine;

public class YieldInstruction { }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal Stack<IEnumerator> stack = new();
	internal object wait;
	internal int frame, order;
	internal float until;
	internal bool done;
}
public class AsyncOperation : YieldInstruction {
	internal int scene;
	public bool allowSceneActivation { get; set; } = true;
	public bool isDone { get; internal set; }
}

static class Engine {
	internal static List<GameObject> objs = new();
	internal static List<Component> components = new();
	internal static List<Coroutine> coroutines = new();
	internal static List<Object> doomed = new();
	internal static List<(string n, Action b)> scenes = new();
	internal static int busy, next = -1, level, yields;
	internal static bool building, quit, stopped;
	internal static AsyncOperation async;
	internal static Action act;
	const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new();
	internal static GameObject Root(GameObject g) { while (g.transform.parent is not null) g = g.transform.parent.gameObject; return g; }
	static bool Under(GameObject g, GameObject x) { for (var t = g.transform; t is not null; t = t.parent) if (ReferenceEquals(t.gameObject, x)) return true; return false; }
	internal static int Index(string n) => scenes.FindIndex(s => s.n == n);
	internal static MethodInfo Method(Type t, string n, Type a) {
		if (methods.TryGetValue((t, n, a), out var r)) return r;
		for (int k = a == null ? 0 : 1; k >= 0 && r == null; k--)
			for (var x = t; x != null && x.Assembly != typeof(Engine).Assembly && r == null; x = x.BaseType)
				r = x.GetMethods(Declared).FirstOrDefault(m => m.Name == n && m.GetParameters().Length == k && (k == 0 || m.GetParameters()[0].ParameterType.IsAssignableFrom(a)));
		return methods[(t, n, a)] = r;
	}

	internal static bool Call(Component c, string n, object v = null) {
		var m = Method(c.GetType(), n, v?.GetType());
		if (m == null) return false;
		try {
			if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length > 0 ? new[] { v } : null, null) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
		} catch (Exception x) { Debug.LogError(x); }
		return true;
	}

	internal static void Step(Coroutine c) {
		try {
			while (c.stack.Count > 0) {
				var e = c.stack.Peek();
				if (!e.MoveNext()) c.stack.Pop();
				else if (e.Current is IEnumerator n) c.stack.Push(n);
				else {
					c.wait = e.Current;
					c.frame = Time.frameCount;
					c.order = ++yields;
					if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
					return;
				}
			}
		} catch (Exception x) { Debug.LogError(x); }
		c.done = true;
	}

	static bool Ready(Coroutine c, bool eof) => c.wait is WaitForEndOfFrame ? eof : !eof && Time.frameCount > c.frame && c.wait switch {
		WaitForSeconds => Time.time >= c.until - 1e-4f,
		AsyncOperation a => a.isDone,
		Coroutine k => k.done,
		_ => true
	};

	static void Resume(bool eof) {
		foreach (var c in coroutines.Where(c => !c.done && Ready(c, eof)).OrderBy(c => c.order).ToList()) if (!c.done) Step(c);
		coroutines.RemoveAll(c => c.done);
	}

	static IEnumerable<Behaviour> Live() => components.OfType<Behaviour>().ToArray().Where(b => !b.dead && b.enabled && b.gameObject.activeInHierarchy);
	internal static void Wake() {
		if (building) return;
		foreach (var c in components.ToArray())
			if (c is Behaviour b && !b.awoken && !b.dead && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
	}

	/// <summary>
	/// One frame here runs the host's input, Start, Update, coroutine resumes, a single OnGUI pass,
	/// end-of-frame coroutines, destruction and any scene change. Unlike Unity, there is no
	/// OnEnable, LateUpdate or FixedUpdate, and OnGUI runs once per frame rather than once per GUI
	/// event.
	/// </summary>
	internal static void Frame() {
		busy++;
		Time.frameCount++;
		var a = act;
		act = null;
		a?.Invoke();
		foreach (var b in Live()) if (b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
		foreach (var b in Live()) if (b.started) Call(b, "Update");
		Resume(false);
		GUI.Begin();
		foreach (var b in Live()) if (b.started) Call(b, "OnGUI");
		GUI.End();
		Resume(true);
		Destroys();
		if (next >= 0) { var n = next; next = -1; Load(n); }
		else if (async is { allowSceneActivation: true } o) { async = null; Load(o.scene); o.isDone = true; }
		Input.esc = false;
		GUI.pressed = GUI.typedField = 0;
		if (quit) Quit();
		busy--;
	}

	internal static void Load(int i) {
		busy++;
		Drop(objs.Where(g => !Root(g).keep).ToList<Object>());
		(Application.loadedLevel, Application.loadedLevelName, level) = (i, scenes[i].n, Time.frameCount);
		int k = components.Count;
		building = true;
		scenes[i].b();
		building = false;
		foreach (var c in components.Skip(k).ToArray()) Fill(c);
		Wake();
		Destroys();
		busy--;
	}

	static void Destroys() {
		var d = doomed.ToList();
		doomed.Clear();
		if (d.Count > 0) Drop(d);
	}

	/// <summary>
	/// Destroyed components get OnDisable but never the OnDestroy that Unity also sends.
	/// </summary>
	static void Drop(List<Object> d) {
		var gs = objs.Where(g => d.Any(o => o is GameObject x && Under(g, x))).ToList();
		var cs = components.Where(c => gs.Contains(c.gameObject) || d.Contains(c)).ToList();
		foreach (var c in cs) if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
		foreach (var c in cs) { c.dead = true; c.gameObject.comps.Remove(c); }
		foreach (var o in d.Concat(gs)) o.dead = true;
		components.RemoveAll(c => c.dead);
		objs.RemoveAll(g => g.dead);
		foreach (var c in coroutines) if (c.owner.dead) c.done = true;
	}

	/// <summary>
	/// Unlike Unity, quitting only sends OnApplicationQuit and OnDisable and stops further frames.
	/// Nothing is destroyed and no OnDestroy is sent.
	/// </summary>
	internal static void Quit() {
		quit = false;
		var bs = components.OfType<Behaviour>().ToArray();
		foreach (var b in bs) Call(b, "OnApplicationQuit");
		foreach (var b in bs) if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
		stopped = true;
	}

	static bool IsSerializedClass(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && t.Assembly != typeof(string).Assembly && !typeof(Object).IsAssignableFrom(t);
	internal static void Fill(object o, int d = 0) {
		if (d > 10) return;
		for (var t = o.GetType(); t != null; t = t.BaseType)
			foreach (var f in t.GetFields(Declared))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) f.SetValue(o, FillValue(f.FieldType, f.GetValue(o), d));
	}

	static object FillValue(Type t, object v, int d) {
		v ??= t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : IsSerializedClass(t) ? Activator.CreateInstance(t, true) : null;
		if (v is Array a) for (int i = 0; i < a.Length; i++) a.SetValue(FillValue(a.GetType().GetElementType(), a.GetValue(i), d), i);
		else if (v != null && IsSerializedClass(t)) Fill(v, d + 1);
		return v;
	}
}

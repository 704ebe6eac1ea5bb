// Stand-in for the Unity engine: player loop, scenes, coroutines, messages, serializer.

namespace UnityEngine;

public class YieldInstruction { }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) => s = seconds; }
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour o;
	internal Stack<IEnumerator> s = new();
	internal object w;
	internal int f, n;
	internal float u;
	internal bool done;
}
public class AsyncOperation : YieldInstruction {
	internal int i;
	public bool allowSceneActivation { get; set; } = true;
	public bool isDone { get; internal set; }
}

static class Engine {
	internal static List<GameObject> objs = new();
	internal static List<Component> all = new();
	internal static List<Coroutine> co = new();
	internal static List<Object> doomed = new();
	internal static List<(string n, Action b)> scenes = new();
	internal static int busy, next = -1, level, yields;
	internal static bool building, quit, stopped;
	internal static AsyncOperation async;
	internal static Action act;
	const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Dictionary<(Type, string, Type), MethodInfo> ms = new();
	internal static GameObject Root(GameObject g) { while (g.transform.parent is not null) g = g.transform.parent.gameObject; return g; }
	static bool Under(GameObject g, GameObject x) { for (var t = g.transform; t is not null; t = t.parent) if (ReferenceEquals(t.gameObject, x)) return true; return false; }
	internal static int Index(string n) => scenes.FindIndex(s => s.n == n);
	internal static MethodInfo M(Type t, string n, Type a) {
		if (ms.TryGetValue((t, n, a), out var r)) return r;
		for (int k = a == null ? 0 : 1; k >= 0 && r == null; k--)
			for (var x = t; x != null && x.Assembly != typeof(Engine).Assembly && r == null; x = x.BaseType)
				r = x.GetMethods(F).FirstOrDefault(m => m.Name == n && m.GetParameters().Length == k && (k == 0 || m.GetParameters()[0].ParameterType.IsAssignableFrom(a)));
		return ms[(t, n, a)] = r;
	}

	internal static bool Call(Component c, string n, object v = null) {
		var m = M(c.GetType(), n, v?.GetType());
		if (m == null) return false;
		try {
			if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length > 0 ? new[] { v } : null, null) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
		} catch (Exception x) { Debug.LogError(x); }
		return true;
	}

	internal static void Step(Coroutine c) {
		try {
			while (c.s.Count > 0) {
				var e = c.s.Peek();
				if (!e.MoveNext()) c.s.Pop();
				else if (e.Current is IEnumerator n) c.s.Push(n);
				else {
					c.w = e.Current;
					c.f = Time.frameCount;
					c.n = ++yields;
					if (c.w is WaitForSeconds w) c.u = Time.time + w.s;
					return;
				}
			}
		} catch (Exception x) { Debug.LogError(x); }
		c.done = true;
	}

	static bool Ready(Coroutine c, bool eof) => c.w is WaitForEndOfFrame ? eof : !eof && Time.frameCount > c.f && c.w switch {
		WaitForSeconds => Time.time >= c.u - 1e-4f,
		AsyncOperation a => a.isDone,
		Coroutine k => k.done,
		_ => true
	};

	static void Resume(bool eof) {
		foreach (var c in co.Where(c => !c.done && Ready(c, eof)).OrderBy(c => c.n).ToList()) if (!c.done) Step(c);
		co.RemoveAll(c => c.done);
	}

	static IEnumerable<Behaviour> Live() => all.OfType<Behaviour>().ToArray().Where(b => !b.dead && b.enabled && b.gameObject.activeInHierarchy);
	internal static void Wake() {
		if (building) return;
		foreach (var c in all.ToArray())
			if (c is Behaviour b && !b.awoken && !b.dead && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
	}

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
		else if (async is { allowSceneActivation: true } o) { async = null; Load(o.i); o.isDone = true; }
		Input.esc = false;
		GUI.pick = GUI.fpick = 0;
		if (quit) Quit();
		busy--;
	}

	internal static void Load(int i) {
		busy++;
		Drop(objs.Where(g => !Root(g).keep).ToList<Object>());
		(Application.loadedLevel, Application.loadedLevelName, level) = (i, scenes[i].n, Time.frameCount);
		int k = all.Count;
		building = true;
		scenes[i].b();
		building = false;
		foreach (var c in all.Skip(k).ToArray()) Fill(c);
		Wake();
		Destroys();
		busy--;
	}

	static void Destroys() {
		var d = doomed.ToList();
		doomed.Clear();
		if (d.Count > 0) Drop(d);
	}

	static void Drop(List<Object> d) {
		var gs = objs.Where(g => d.Any(o => o is GameObject x && Under(g, x))).ToList();
		var cs = all.Where(c => gs.Contains(c.gameObject) || d.Contains(c)).ToList();
		foreach (var c in cs) if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
		foreach (var c in cs) { c.dead = true; c.gameObject.comps.Remove(c); }
		foreach (var o in d.Concat(gs)) o.dead = true;
		all.RemoveAll(c => c.dead);
		objs.RemoveAll(g => g.dead);
		foreach (var c in co) if (c.o.dead) c.done = true;
	}

	internal static void Quit() {
		quit = false;
		var bs = all.OfType<Behaviour>().ToArray();
		foreach (var b in bs) Call(b, "OnApplicationQuit");
		foreach (var b in bs) if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
		stopped = true;
	}

	static bool S(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && t.Assembly != typeof(string).Assembly && !typeof(Object).IsAssignableFrom(t);
	internal static void Fill(object o, int d = 0) {
		if (d > 10) return;
		for (var t = o.GetType(); t != null; t = t.BaseType)
			foreach (var f in t.GetFields(F))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) f.SetValue(o, V(f.FieldType, f.GetValue(o), d));
	}

	static object V(Type t, object v, int d) {
		v ??= t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : S(t) ? Activator.CreateInstance(t, true) : null;
		if (v is Array a) for (int i = 0; i < a.Length; i++) a.SetValue(V(a.GetType().GetElementType(), a.GetValue(i), d), i);
		else if (v != null && S(t)) Fill(v, d + 1);
		return v;
	}
}

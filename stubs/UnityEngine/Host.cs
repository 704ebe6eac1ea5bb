// Stand-in for the Unity engine: the text host (screen and touches), GUI and Input.
using System.Globalization;

namespace UnityEngine;

public static class Host {
	public static TextWriter Out { get; set; } = Console.Out;
	public static void Print(string s) => Out.WriteLine(s);
	public static void AddScene(string name, Action build) {
		var i = Engine.Index(name);
		if (i < 0) Engine.scenes.Add((name, build)); else Engine.scenes[i] = (name, build);
	}

	public static void Reset() {
		foreach (var o in Engine.components.Concat<Object>(Engine.objs)) o.dead = true;
		Engine.components.Clear(); Engine.objs.Clear(); Engine.coroutines.Clear(); Engine.doomed.Clear();
		Engine.next = -1; Engine.async = null; Engine.act = null; Engine.busy = Engine.level = Time.frameCount = GUI.pressed = GUI.typedField = 0;
		Engine.quit = Engine.stopped = Engine.building = Input.esc = Application.isEditor = false;
		GUI.Begin(); GUI.End();
		Out = Console.Out;
	}

	public static void Frames(int n) { for (int i = 0; i < n && !Engine.stopped; i++) Engine.Frame(); }
	public static void Seconds(float s) => Frames((int)MathF.Round(s / Time.deltaTime));
	public static string Screen => string.Join("\n", GUI.lastLines.Prepend($"== {Application.loadedLevelName} t={Time.time.ToString("0.0", CultureInfo.InvariantCulture)}s")
		.Concat(Engine.components.OfType<TextMesh>().Where(t => t.gameObject.activeInHierarchy).Select(t => "  " + t.text))
		.Append("click: " + string.Join(", ", Engine.objs.Where(g => g.activeInHierarchy && g.comps.Any(c => c is Behaviour && Engine.Method(c.GetType(), "OnMouseDown", null) != null)).Select(g => g.name).Distinct())));

	public static bool Press(string text) {
		var i = GUI.lastButtons.IndexOf(text);
		if (i < 0) i = GUI.lastButtons.FindIndex(b => b.Contains(text));
		if (i >= 0) Command("" + (i + 1));
		return i >= 0;
	}

	public static void Command(string line) {
		var a = line.Trim().Split(' ', 2);
		var r = a.Length > 1 ? a[1].Trim() : "";
		var t = r.Split(' ', 2);
		float w = 1;
		if (int.TryParse(a[0], out var n) && n > 0 && n <= GUI.lastButtons.Count) { GUI.pressed = n; GUI.pressedText = GUI.lastButtons[n - 1]; }
		else switch (a[0]) {
			case "esc": Input.esc = true; break;
			case "type" when int.TryParse(t[0], out GUI.typedField): GUI.typed = t.Length > 1 ? t[1] : ""; break;
			case "click" when GameObject.Find(r) is GameObject g:
				Engine.act = () => { foreach (var c in g.comps.ToArray()) if (c is Behaviour) Engine.Call(c, "OnMouseDown"); };
				break;
			case "wait" when float.TryParse(r, CultureInfo.InvariantCulture, out w): break;
			case "pause" or "resume":
				var p = a[0] == "pause";
				Engine.act = () => { foreach (var c in Engine.components.ToArray()) if (c is Behaviour && c.gameObject.activeInHierarchy) Engine.Call(c, "OnApplicationPause", p); };
				break;
			case "quit": Engine.Quit(); return;
			default: Print("?"); return;
		}
		Seconds(w);
	}

	public static int Run(string[] args, TextReader input) {
		if (args.Contains("--editor")) Application.isEditor = true;
		Application.LoadLevel(0);
		Frames(1);
		Print(Screen);
		Seconds(1);
		Print(Screen);
		for (string l; !Engine.stopped && (l = input.ReadLine()) != null;) {
			Command(l);
			if (!Engine.stopped) Print(Screen);
		}
		if (!Engine.stopped) Engine.Quit();
		return 0;
	}
}

public static class Input {
	internal static bool esc;
	/// <summary>
	/// Only Escape is ever reported, and only during the first frame after an esc command; Unity
	/// reports any key.
	/// </summary>
	public static bool GetKeyDown(KeyCode k) => esc && k == KeyCode.Escape;
}

public static class GUI {
	internal static List<string> lines = new(), lastLines = new(), buttons = new(), lastButtons = new();
	internal static int pressed, typedField, fieldCount;
	internal static string pressedText, typed;
	public static GUISkin skin { get; set; } = new();
	public static Color color { get; set; } = Color.white;
	internal static void Begin() { lines = new(); buttons = new(); fieldCount = 0; }
	internal static void End() { lastLines = lines; lastButtons = buttons; }
	static void AddLines(string t) { foreach (var s in (t ?? "").Split('\n')) if (s.Trim() != "") lines.Add("  " + s.TrimEnd()); }
	public static void Label(Rect r, string t) => AddLines(t);
	public static void Label(Rect r, string t, GUIStyle s) => AddLines(t);
	public static void Box(Rect r, string t) => AddLines(t);
	public static bool Button(Rect r, Texture t) => Button(r, t?.name);
	public static bool Button(Rect r, string t, GUIStyle s) => Button(r, t);
	/// <summary>
	/// Unlike Unity, which reacts to a mouse click, a button returns true only when its number and
	/// text match the last numbered command. It then clears the press, so the press fires once.
	/// </summary>
	public static bool Button(Rect r, string t) {
		if (string.IsNullOrEmpty(t)) t = "(blank)";
		buttons.Add(t);
		var c = skin.button.normal.textColor;
		lines.Add($"[{buttons.Count}] {t}" + (c.g > 0 && c.r == 0 && c.b == 0 ? " (green)" : ""));
		if (pressed != buttons.Count || pressedText != t) return false;
		pressed = 0;
		return true;
	}
	public static string TextField(Rect r, string t) {
		if (++fieldCount == typedField) { t = typed; typedField = 0; }
		lines.Add($"[T{fieldCount}] {t}");
		return t;
	}
	/// <summary>
	/// Draws nothing, unlike Unity.
	/// </summary>
	public static void DrawTexture(Rect r, Texture t) { }
}

// Stand-in for the Unity engine: objects, game objects, components.
global using System;
global using System.Collections;
global using System.Collections.Generic;
global using System.Linq;
global using System.IO;
global using System.Reflection;
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine;

public class Object {
	internal bool dead;
	public virtual string name { get; set; } = "";
	static bool IsGone(Object o) => o is null || o.dead;
	public static bool operator ==(Object a, Object b) => IsGone(a) ? IsGone(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !IsGone(o);
	public override string ToString() => name;
	public static void Destroy(Object o) => Engine.doomed.Add(o);
	/// <summary>
	/// Unity accepts only a root object here and warns otherwise; this stub instead keeps the whole
	/// hierarchy that holds the object.
	/// </summary>
	public static void DontDestroyOnLoad(Object o) => Engine.Root(o as GameObject ?? ((Component)o).gameObject).keep = true;
	public static Object FindObjectOfType(Type t) => Engine.components.FirstOrDefault(c => t.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
	public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
}

public sealed class GameObject : Object {
	internal List<Component> comps = new();
	internal bool active = true, keep;
	public Transform transform { get; }
	public GameObject(string name) { this.name = name; Engine.objs.Add(this); Attach(transform = new Transform()); }
	void Attach(Component c) { c.gameObject = this; comps.Add(c); Engine.components.Add(c); }
	public bool activeSelf => active;
	public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
	/// <summary>
	/// Unlike Unity, neither SetActive nor setting enabled sends OnEnable or OnDisable. Activation
	/// only wakes components that were not yet awake.
	/// </summary>
	public void SetActive(bool v) { var w = v && !active; active = v; if (w) Engine.Wake(); }
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type t) {
		var c = (Component)Activator.CreateInstance(t, true);
		Attach(c);
		if (!Engine.building) { Engine.Fill(c); Engine.Wake(); }
		return c;
	}
	public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
	public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
	public void SendMessage(string n) => SendMessage(n, null);
	public void SendMessage(string n, object v) {
		var any = false;
		foreach (var c in comps.ToArray()) any |= Engine.Call(c, n, v);
		if (!any) Debug.LogError("SendMessage " + n + " has no receiver!");
	}
	public static GameObject Find(string n) {
		if (!n.Contains('/')) return Engine.objs.FirstOrDefault(g => g.name == n && g.activeInHierarchy);
		GameObject p = null;
		foreach (var s in n.TrimStart('/').Split('/'))
			if ((p = Engine.objs.FirstOrDefault(g => g.name == s && ReferenceEquals(g.transform.parent?.gameObject, p))) is null) return null;
		return p.activeInHierarchy ? p : null;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public Component GetComponent(Type t) => gameObject.GetComponent(t);
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public void SendMessage(string n) => gameObject.SendMessage(n);
	public void SendMessage(string n, object v) => gameObject.SendMessage(n, v);
}

public class Behaviour : Component {
	internal bool awoken, started;
	public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour {
	public Coroutine StartCoroutine(IEnumerator e) {
		var c = new Coroutine { owner = this };
		c.stack.Push(e);
		Engine.coroutines.Add(c);
		Engine.Step(c);
		return c;
	}
}

public class Transform : Component {
	Transform p;
	public Vector3 localPosition { get; set; }
	/// <summary>
	/// Positions just add up along the parents; unlike Unity, there is no rotation or scale.
	/// </summary>
	public Vector3 position { get => p is null ? localPosition : p.position + localPosition; set => localPosition = p is null ? value : value - p.position; }
	public Transform parent { get => p; set => SetParent(value); }
	public void SetParent(Transform t) { var w = position; p = t; position = w; }
}

// Stand-in for the Unity engine: art placeholders, GUI styles, plain components.

namespace UnityEngine;

public sealed class SerializeField : Attribute { }

public class Texture : Object { }
public class Texture2D : Texture { }
public class Sprite : Object { }
public class Font : Object { }
public class ScriptableObject : Object { }
public class TextAsset : Object { public string text { get; internal set; } }

public class Material : Object {
	readonly Dictionary<string, Texture> t = new();
	public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	public Vector2 mainTextureOffset;
	public Color color = Color.white;
	public void SetTexture(string n, Texture v) => t[n] = v;
	public Texture GetTexture(string n) => t.GetValueOrDefault(n);
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
[Serializable] public class GUIStyleState { public Color textColor = Color.black; }
[Serializable] public class GUIStyle {
	public Font font;
	public int fontSize;
	public GUIStyleState normal = new();
	public TextAnchor alignment;
	public bool wordWrap;
	public GUIStyle() { }
	public GUIStyle(GUIStyle o) { font = o.font; fontSize = o.fontSize; normal.textColor = o.normal.textColor; alignment = o.alignment; wordWrap = o.wordWrap; }
}
public class GUISkin : ScriptableObject {
	public Font font;
	public GUIStyle button = new(), label = new(), box = new(), textField = new();
}

public class Renderer : Component {
	Material m;
	public Material material { get => m ??= new Material(); set => m = value; }
	public Material sharedMaterial { get => m; set => m = value; }
	public bool enabled { get; set; } = true;
}
public class MeshRenderer : Renderer { }
public class SpriteRenderer : Renderer {
	public Sprite sprite;
	public Color color = Color.white;
}
public class Light : Behaviour {
	public Color color = Color.white;
	public float intensity = 1;
}
public class Camera : Behaviour {
	public static Camera main => (Camera)Engine.all.FirstOrDefault(c => c is Camera && c.gameObject.activeInHierarchy);
	public Vector3 WorldToScreenPoint(Vector3 v) {
		var p = transform.position;
		return new((v.x - p.x) * 100 + Screen.width / 2, (v.y - p.y) * 100 + Screen.height / 2, v.z - p.z);
	}
}
public class TextMesh : Component { public string text = ""; }
public class AudioSource : Behaviour {
	public bool isPlaying { get; private set; }
	public void Play() => isPlaying = true;
	public void Pause() => isPlaying = false;
	public void Stop() => isPlaying = false;
}

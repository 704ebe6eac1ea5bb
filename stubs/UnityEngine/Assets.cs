// Stand-in for the Unity engine: art placeholders, GUI styles, plain components.

namespace UnityEngine;

public sealed class SerializeField : Attribute { }

public class Texture : Object { }
public class Sprite : Object { }
public class Font : Object { }
public class ScriptableObject : Object { }
public class TextAsset : Object { public string text { get; internal set; } }

public class Material : Object {
	readonly Dictionary<string, Texture> textures = new();
	public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	public Vector2 mainTextureOffset;
	public void SetTexture(string n, Texture v) => textures[n] = v;
	public Texture GetTexture(string n) => textures.GetValueOrDefault(n);
}

[Serializable] public class GUIStyleState { public Color textColor = Color.black; }
[Serializable] public class GUIStyle {
	public Font font;
	public int fontSize;
	public GUIStyleState normal = new();
}
public class GUISkin : ScriptableObject {
	public Font font;
	public GUIStyle button = new(), label = new(), box = new(), textField = new();
}

public class Renderer : Component {
	Material m;
	public Material material { get => m ??= new Material(); set => m = value; }
	public bool enabled { get; set; } = true;
}
public class MeshRenderer : Renderer { }
public class SpriteRenderer : Renderer { public Sprite sprite; }
public class Light : Behaviour { }
public class Camera : Behaviour {
	public static Camera main => (Camera)Engine.components.FirstOrDefault(c => c is Camera && c.gameObject.activeInHierarchy);
	/// <summary>
	/// Unlike Unity, which projects through the camera, this stub places one world unit 100 pixels
	/// from the screen centre, so a point one unit right of the camera gets x = 460 and y = 640.
	/// </summary>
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
}

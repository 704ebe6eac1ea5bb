/*
 * A single persistent instance loads one language file from Resources and serves its lines by
 * 1-based id. A duplicate instance destroys itself.
 */
using UnityEngine;
using System;

[Serializable]
public class Localization : MonoBehaviour {
	[NonSerialized]
	public static Localization use;
	public string folder = "Language";
	private int size = 500;
	private string currentLanguage;
	public string saveName;
	private string[] text;
	private TextAsset currentFile;

	public virtual void Awake () {
		if (use == null){
			DontDestroyOnLoad(this.gameObject);
			use = this;
			ResetPath();
			// The first line of the file serves as the language's name.
			this.currentLanguage = use.text [0];
		}
		else
			Destroy(this.gameObject);
	}

	/// <summary>
	/// Ids are 1-based, so `GetText(1)` returns `text[0]`; 0, negative or too-large ids give an
	/// empty string.
	/// </summary>
	public static string GetText(int v) {
		if (v > 0 && v <= use.text.Length)
			return use.text [v-1];
		else
			return string.Empty;
	}

	/// <summary>
	/// Splits on the first character of `s` only.
	/// </summary>
	public static string[] GetArray(int v, string s) {
		return use.text [v-1].Split (s[0]);
	}

	public virtual void ResetPath () {
		// A saved choice wins; otherwise the system language picks the file, with English as the
		// fallback.
		saveName = PlayerPrefs.GetString("lang");
		if (saveName == string.Empty)
			if (Application.systemLanguage == SystemLanguage.Russian ||
					Application.systemLanguage == SystemLanguage.Ukrainian ||
					Application.systemLanguage == SystemLanguage.Belarusian) saveName = "Русский";
			else if (Application.systemLanguage == SystemLanguage.Japanese) saveName = "Japanese";
			else if (Application.systemLanguage == SystemLanguage.German) saveName = "German";
			else saveName = "English";
		this.currentFile = (TextAsset)Resources.Load(folder + "/" + saveName);
		this.text = this.currentFile.text.Split('\n');
	}

}

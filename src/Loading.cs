/*
 * Drives the loading scene. It animates a dotted label while it optionally downloads save strings
 * from a sync server into `PlayerPrefs`, then loads "Main" asynchronously with activation held
 * back. The "sync" preference holds four `;`-separated fields: login, password, a stamp compared
 * with the server's number, and a fourth kept as is.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Loading : MonoBehaviour {
	public TextMesh lText;
	public string[] saves;
	private AsyncOperation async;
	private string[] syncLog;
	public string server = "https://sync-host.example/simulator/sync/";

	public virtual IEnumerator Start () {
		StartCoroutine(TextLoading ());
		if (PlayerPrefs.HasKey ("sync")) {
			syncLog = PlayerPrefs.GetString ("sync").Split (new char[]{';'});
			if (syncLog.Length > 3) {
				String url = string.Format(server + "getNum.php?log={0}&pass={1}", Uri.EscapeDataString(syncLog[0]), Uri.EscapeDataString(syncLog[1]));
				// The random parameter keeps each request from being served from a cache.
				url += "&t=" + UnityEngine.Random.value;
				WWW www = new WWW(url);
				yield return www;
				if (string.IsNullOrEmpty(www.error)) {
					// Saves are fetched only when the server number differs; save i comes from
					// `get(i+1).php`. Any failed download blanks the stamp so the next launch
					// tries again.
					if (www.text != syncLog[2]) {
						Debug.Log("load");
						syncLog[2] = www.text;
						for (int i = 0; i < saves.Length; i++){
							url = string.Format(server + "get" + (i+1) + ".php?log={0}&pass={1}", Uri.EscapeDataString(syncLog[0]), Uri.EscapeDataString(syncLog[1]));
							url += "&t=" + UnityEngine.Random.value;
							www = new WWW(url);
							yield return www;
							if (string.IsNullOrEmpty(www.error))
								PlayerPrefs.SetString(saves[i],www.text);
							else
								syncLog[2] = string.Empty;
						}
					}
					PlayerPrefs.SetString("sync", syncLog[0] + ";" + syncLog[1] + ";" + syncLog[2] + ";" + syncLog[3]);
				}
			}
		}
		async = Application.LoadLevelAsync ("Main");
		async.allowSceneActivation = false;
	}

	/// <summary>
	/// Adds a dot every 0.05 s and resets to "Loading" after three. Once the load exists and more
	/// than three cycles have passed, it allows activation and exits with `i` left at 4.
	/// </summary>
	public virtual IEnumerator TextLoading () {
		int i = 0;
		int loop = 0;
		while (i < 4) {
			lText.text += ".";
			i++;
			if (i > 3)
			{
				loop++;
				if (async != null && loop > 3)
					async.allowSceneActivation = true;
				else {
					lText.text = "Loading";
					i = 0;
				}
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

}

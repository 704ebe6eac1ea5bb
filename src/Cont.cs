/*
 * Runs the main game controller for a life-simulation room scene. Start restores the saved
 * GameData from PlayerPrefs, applies the time spent offline to every running timer, and sets up
 * the day or night visuals. Update then counts the timers down each frame, and OnGUI draws the
 * immediate-mode HUD, the help window, the menu and the door notification icons. Other scripts
 * reach the single instance through the static Cont.use field. Most actions funnel into the shared
 * helpText, helpTextOption and windowSize state, and Save writes everything back whenever the app
 * is paused or quit. The optional sync coroutine posts the serialized save to a remote server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using static Localization;

using Assets.SimpleAndroidNotifications;

[System.Serializable]
public class Cont : MonoBehaviour {
	/// <summary>
	/// Day and night presets, indexed by cTime: 0 is used as day and 1 as night throughout, for
	/// example for the lamp and the night-vision colours.
	/// </summary>
	public Times[] times;
	/// <summary>
	/// Menu tree drawn by MenuRenderer, with up to two nested submenu levels. Start and
	/// GetLanguages patch specific indices, so reordering the entries breaks those hard-coded
	/// paths.
	/// </summary>
	public MenuAction[] menuButtons;
	/// <summary>
	/// Preconfigured dialog events started by index through EventStart. Several indices (0, 1, 4,
	/// 5, 7, 8, 9, 13, 14) have their texts rewritten at runtime.
	/// </summary>
	public ActionEvents[] actionEvents;
	/// <summary>
	/// Persistent state, serialized whole to JSON under the "pl" key by Save and read back in
	/// Start.
	/// </summary>
	public GameData data;
    public Player player;
	/// <summary>
	/// Objects shown only at graphics level 2, and objects shown at every other level; SetGraphics
	/// switches between the two sets.
	/// </summary>
	public GameObject[] highLevelGraphics, otherLevelGraphics;

	[System.NonSerialized]
	public static Cont use;
    private bool save;
    public Renderer windowRenderer;
	public bool guiStat;
    /// <summary>
    /// The alpha channel is the HUD fade value that GUIStat animates between 0 and 1.
    /// </summary>
    public Color guiColor = new Color(1, 1, 1, 0);
    /// <summary>
    /// Tint multiplied into GUI colours and text. Update recomputes it every frame from day or
    /// night, the lamp and night vision.
    /// </summary>
    public Color currectColor;
	/// <summary>
	/// Screen-space anchor that GUICurrent computes from a world position; the door icons are laid
	/// out relative to it.
	/// </summary>
	public Vector2 cCurrect;
	public int customGUI;

    public int cTime = 0;
	public Renderer cloud;
	[System.NonSerialized]
	public static float guiX;
    public GUISkin skin;
	public GUISkin skinTr;
	public string[] helpText;
    private string cActionName, cActionAbout;

    public GUIStyle TextStyle = new GUIStyle();
    public Poster[] posters;
    public int cPoster = -1;
    /// <summary>
    /// Poster slot that was clicked and slot that held the poster when placement mode began; -1
    /// means none.
    /// </summary>
    private int cPosterPlace = -1, oldPosterPlace = -1;
    public int cFigure = -1;
    /// <summary>
    /// Index into figures that currently previews the figure being placed, or -1 when no figure is
    /// being placed.
    /// </summary>
    private int cFigurePlace = -1;
    public Figure[] figures;
    public Sprite[] figureSprites;

    public Door door;
    public lampTurn lTurn;
    public PC pc;
    public bed bed;

    public AudioSource a;
    public cat catObject;

    public GameObject aquarium;
    /// <summary>
    /// Prices per food index, matching the food actions of pc.co.actions[2] and eatObj.
    /// </summary>
    public int[] eatPrices;
    public GameObject[] eatObj;
	public GameObject eatBag;

	/// <summary>
	/// Front textures for each pillow followed by their back textures. PillowTex indexes the second
	/// half by adding half the array length.
	/// </summary>
	public Texture[] pillowTex;
    public GameObject[] pillows;
    public GameObject pillowArm;
    /// <summary>
    /// Extra pillow objects: index 0 is the pillow in use, and later slots show the other owned
    /// pillows.
    /// </summary>
    public float[] pillowCoof;

    public Component nightVision;
    public Light nightVisionLight;

    public Texture[] guiTex;
    public Font[] fonts;

    public bool sleepStat;
    /// <summary>
    /// Night-vision toggle, applied only while cTime is 1 and the lamp is off; turning the lamp on
    /// clears it.
    /// </summary>
    private bool nvStat = false;
    public bool menu, shop, loaded;
    /// <summary>
    /// When true, resuming the app does not reload the scene; see OnApplicationPause.
    /// </summary>
    private bool ignorePause = false;

	public GameObject[] specialObjects;
    public bool bigOptionButton, blockButton;
    public MainEvent[] tutorial;

	public string testSave;
	public ChildEvent[] defaultOption;

	/// <summary>
	/// Orientations cycled by ChangeOrientation. Entry 0 is labelled "Auto Rotation" in the menu
	/// text.
	/// </summary>
	public ScreenOrientation[] orientations;
	public string whatsNew;
	
	private bool buttonClick;
    /// <summary>
    /// Set once OnApplicationQuit has saved, so repeated pause, disable and quit callbacks in the
    /// same frame save only once. Update clears it every frame.
    /// </summary>
    private bool cSave;
    /// <summary>
    /// Money still to be deducted by the running Purchase animation. A negative value means money
    /// still to be added. Save applies any remainder at once.
    /// </summary>
    private int cPurchase = 0;

    private bool snowStat;
    private float knockPingPong;
    /// <summary>
    /// Set when a loan's timer has expired and its outcome was rolled, so Loan rolls only once.
    /// DoorOpen clears it when the payout is collected.
    /// </summary>
    private bool loanEnd;

    /// <summary>
    /// Indices of the open menu entry at the first and second level, or -1 when that level is
    /// closed.
    /// </summary>
    private int submenu = -1, submenu2 = -1;
	/// <summary>
	/// Buttons shown under the help window. defaultOption is the resting value, and comparing
	/// against it tells Update whether the Escape key may act.
	/// </summary>
	private ChildEvent[] helpTextOption;
	/// <summary>
	/// The pending shop order with the smallest remaining timer, chosen each frame in Update and
	/// shown by the door icon and COrderInfo.
	/// </summary>
	private Item cOrder = new Item();
	/// <summary>
	/// x is the target window height computed by RenderCenterWindow, and y is the animated current
	/// height. Window contents are drawn only once y has reached x.
	/// </summary>
	private Vector2 windowY;
    /// <summary>
    /// selectName picks the text fields drawn in the help window: 1 the player name, 2 the cat
    /// name, 3 to 5 the sync login forms. windowSize is the window height in units, 4 or more.
    /// </summary>
    private int tutorialNum = -1, selectName, windowSize = 4;
	private Texture cTex;
	private string[] allLang;
    private float fontCoof = 1;
    private bool backButton, backStat;
    private bool push;
    /// <summary>
    /// Graphics quality 0, 1 or 2. It is also passed straight to QualitySettings.SetQualityLevel,
    /// so it must match the project's quality levels.
    /// </summary>
    private int levelGraphics;
    private int cOrient;
    private int deadReason;
    /// <summary>
    /// Pending request from Sync(4). ResetText disposes it when the window is closed.
    /// </summary>
    private WWW www;
    /// <summary>
    /// Sync credentials and state: [0] login, [1] password or token, [2] last server reply to
    /// set.php, [3] new password during a password change. Save persists the four entries joined
    /// with ';'.
    /// </summary>
    private string[] syncLog;
    public string server = "https://lifesim-sync.example/simulator/sync/";
    private bool csync;
    /// <summary>
    /// DES key and IV used by Crypt and Decrypt. DES needs exactly 8 bytes for each.
    /// </summary>
    private byte[] key = System.Text.Encoding.UTF8.GetBytes("KEY_HERE");
    private byte[] iv = System.Text.Encoding.UTF8.GetBytes("IV__HERE");

    /// <summary>
    /// Runs as a coroutine so that the daily gift and sound setup happen after one frame, once the
    /// other components have started.
    /// </summary>
    public IEnumerator Start () {
		Caching.CleanCache ();
		use = this;
        Application.targetFrameRate = 60;

        AdInitialize();

		SetOption (null);
        ResetFont ();

		// Uses TimeCont's day counter at index 1: values up to 59 or from 335 select the snow
		// textures and enable the snow scroll in Update.
		if (TimeCont.use.time [1] <= 59 || TimeCont.use.time [1] >= 335) {
			cloud.material.SetTexture ("_MainTex", guiTex [8]);
			times [0].winMaterial.SetTexture ("_MainTex", guiTex [12]);
			snowStat = true;
		} else {
			cloud.material.SetTexture ("_MainTex", guiTex [13]);
			times [0].winMaterial.SetTexture ("_MainTex", guiTex [11]);
		}
        
        if (PlayerPrefs.HasKey("levelGraphics"))
            levelGraphics = PlayerPrefs.GetInt("levelGraphics");
        else
            levelGraphics = 1;

        SetGraphics();
        GraphicsButtonText();

        // A missing key reads as 0, so a first run starts on the first orientation. Passing 0
        // applies it without writing it back.
        cOrient = PlayerPrefs.GetInt("orientation");
        ChangeOrientation(0);

		// cTime of -1 means day or night is chosen from the clock. Sunrise and sunset are shifted
		// from times[0].hours by 2 minutes per day of distance from day 173 or 356.
		if (cTime == -1) {
			var clock = new [] { 
				new Vector2(times[0].hours.x, 0), new Vector2(times[0].hours.y, 0)
			};
			for (int i = 0; i < clock.Length; i++) {
				// Worked example for day 100: the offset is 110, doubled to 220 minutes. Sunrise
				// becomes hours.x − 4 h + 20 min (−220 normalised), and sunset hours.y + 3 h 40
				// min.
				if (TimeCont.use.time [1] < 173)
					clock [i].y += (TimeCont.use.time [1] + 10);
				else if (TimeCont.use.time [1] < 356)
					clock [i].y += (356 - TimeCont.use.time [1]);
				else
					clock [i].y += (TimeCont.use.time [1] - 356);
				clock [i].y *= 2;
				if (i == 0)
					clock [i].y *= -1;
				// Normalises the minutes into the 0–59 range, carrying whole hours into x in
				// either direction.
				for (; clock [i].y >= 60; clock[i].y -= 60)
					clock [i].x++;
				for (; clock [i].y < 0; clock[i].y += 60)
					clock [i].x--;
			}
			// Day (0) when the current hour and minute in time[2] and time[3] fall between sunrise
			// and sunset inclusive, otherwise night (1).
			if (!(clock [0].x > TimeCont.use.time [2] || clock [1].x < TimeCont.use.time [2] || (clock [0].x == TimeCont.use.time [2] && clock [0].y > TimeCont.use.time [3]) || (clock [1].x == TimeCont.use.time [2] && clock [1].y < TimeCont.use.time [3])))
				SetTime (0);
			else
				SetTime (1);
		} else
			SetTime (cTime);

		string s = PlayerPrefs.GetString("pl");
		// A non-empty testSave replaces the stored save, so the scene can start from a fixed
		// state.
		if (testSave != string.Empty)
			s = testSave;
        if (s != string.Empty) {
            data = (GameData)JsonUtility.FromJson(s, typeof(GameData));
            Debug.Log(s);
            loaded = true;
        }
		if(PlayerPrefs.HasKey("sync"))
            syncLog = PlayerPrefs.GetString("sync").Split(';');


        // Fits each saved array to the length the current catalog expects, so saves made with
        // fewer items still index safely below.
        data.pillowTimer = RestoreScript.Restore(data.pillowTimer, pc.item[0].item.Length);

        data.shop = RestoreScript.Restore (data.shop, pc.item.Length);
		for (int i = 0; i < data.shop.Length; i++)
			data.shop [i].items = RestoreScript.Restore (data.shop [i].items, pc.item [i].item.Length);

		data.posters = RestoreScript.Restore (data.posters, pc.item[1].item.Length);
		if (data.figures == null)
			data.figures = new int[0];
		data.figures = RestoreScript.Restore (data.figures, figures.Length);

		data.events = RestoreScript.Restore (data.events, GetComponent<EventsCont>().events.Length);
		// Item 0 of shop category 3 is always marked owned, whatever the save says.
		data.shop [3].items [0].stat = true;
		// Old saves may lack the two lamp flags that GetSleepStat reads, so an empty array is
		// replaced with two false entries.
		if (data.lampStat == null || (data.lampStat != null && data.lampStat.Length == 0)) {
			data.lampStat = new bool[2];
			Debug.Log ("lampStat Restored");
		}

		// Fresh game: purchases recorded on each product (save > 0) are re-granted without
		// reloading, and then the tutorial starts.
		if (s == string.Empty) {
			for (int i = 0; i < Purchaser.use.products.Length; i++) {
				if (Purchaser.use.products [i].save > 0) {
					Donate (Purchaser.use.products [i].donateNum, false);
					Debug.Log (Purchaser.use.products [i].name);
				}
			}
			Tutorial();
		}

		catObject.gameObject.SetActive (data.cat);
		// The lamp starts on only at night, and only if it was on in the save or this is a new
		// game.
		lTurn.Lamp ((data.lamp || !loaded) && cTime == 1);

		// Offline time is taken off the food delivery timer, clamped to 0–600 seconds. For
		// example, 900 s offline with 600 left gives 0, ready at the door.
		if (data.eat.order) {
			data.eat.timer -= TimeCont.use.diffInSeconds;
			if (data.eat.timer < 0)
				data.eat.timer = 0;
			if (data.eat.timer > 600)
				data.eat.timer = 600;
		}
		for (int i = 0; i < data.shop.Length; i++) {
			for (int j = 0; j < data.shop [i].items.Length; j++) {
				if (data.shop [i].items [j].order) {
					data.shop [i].items [j].timer -= TimeCont.use.diffInSeconds;
					if (data.shop [i].items [j].timer < 0)
						data.shop [i].items [j].timer = 0;
					// Shop delivery timers are clamped to the category's leadTime, so they never
					// exceed the full delivery time.
					if (data.shop [i].items [j].timer > pc.item [i].leadTime)
						data.shop [i].items [j].timer = pc.item [i].leadTime;
				}
			}
		}
		// The loan timer is reduced without clamping; a negative value counts as expired in
		// Update.
		if (data.loan.num != 0)
			data.loan.timer -= TimeCont.use.diffInSeconds;

		eatObj [data.cEat].SetActive (data.eat.stat);

        // Drops the equipped pillow if its shop item is no longer owned; data.pillow is 1-based
        // and 0 means none.
        if (data.pillow > 0 && !data.shop[0].items[data.pillow - 1].stat)
            data.pillow = 0;

        PosterReset();
        PillowReset();
        FiguresReset();

        // Action 3 with a pillow in use adds the whole offline time to that pillow's usage timer,
        // which PillowRotate checks.
        if (data.action == 3 && data.pillow != 0)
            data.pillowTimer[data.pillow - 1] += TimeCont.use.diffInSeconds;

        aquarium.SetActive (data.shop [4].items [0].stat);

        GetSleepStat();

        // Seasonal objects are tied to ranges of the day counter.
        specialObjects[0].SetActive (TimeCont.use.time[1] >= 301 && TimeCont.use.time[1] <= 305);
        specialObjects[1].SetActive(TimeCont.use.time[1] <= 7 || TimeCont.use.time[1] >= 357);
        specialObjects[2].SetActive(data.coffeeMachine);

        if (Purchaser.use.IsInitialized())
            StartCoroutine(Purchaser.use.GetProduct());
        else
            Purchaser.use.InitializePurchasing(true);

		menuButtons [4].hide = !Application.isEditor;
		menuButtons [6].hide = Localization.use.saveName != "Русский";
		menuButtons [2].submenu [4].hide = Application.platform != RuntimePlatform.IPhonePlayer;
		menuButtons [0].submenu [5].submenu [2].hide = Application.platform != RuntimePlatform.Android;
        // Patches these event texts at runtime because they combine several localized strings.
        actionEvents[5].@event.answer[0].name = GetText(188) + Space() + "10₽";
        actionEvents[7].@event.text = GetText(199) + "\n" + GetText(216);
        actionEvents[13].@event.text = GetText(233) + "\n" + GetText(241);

        // data.d holds a reward queued before a scene reload by Donate(…, true) or RestartRevil.
        // It is applied once here and then cleared.
        if (data.d > 0) {
            Donate (data.d, false);
			data.d = 0;
		}
		if (data.nootrop < 0)
			data.nootrop = 0;
        cActionName = string.Empty;

        // Re-enabling push at start cancels all pending notifications through Push(3); fresh ones
        // are scheduled on the next save.
        push = (PlayerPrefs.GetInt("push") == 1);
        if (push)
            Push(3);

        yield return new WaitForEndOfFrame();

        if(loaded && !player.dead)
            GiftEveryDay();

        // On first launch there is no "sound" key, so Sound() starts the music and stores 1.
        if (!PlayerPrefs.HasKey("sound"))
            Sound();
        else if (PlayerPrefs.GetInt("sound") == 1)
            a.Play();

        // After a version change, on a Russian-language existing save, the help window shows the
        // what's-new text. A save with no stored version that owns shop[2] item 1 also gets 20000
        // money.
        if (Localization.use.saveName == "Русский" && PlayerPrefs.GetString("version") != Application.version && PlayerPrefs.HasKey("pl")) {
            helpText[0] = "Что нового";
            helpText[1] = string.Format(whatsNew, "\n");

            windowSize = 6;
            if (!PlayerPrefs.HasKey("version") && data.shop[2].items[1].stat)
                StartCoroutine(Purchase(-20000));

            PlayerPrefs.SetString("version", Application.version);
        }
    }

	/// <summary>
	/// Daily login streak. Only a step of exactly one day advances it; any other change resets it
	/// to 0. For example, giftNum 2 becomes 3: w = 25 + 3·25 = 100 money, plus one nootrop because
	/// 3 is a multiple of 3. After 10 it wraps to 1.
	/// </summary>
	public void GiftEveryDay() {
		if (TimeCont.use.time [1] != TimeCont.use.oldTime [1]) { //changing day
			if (TimeCont.use.time [1] == TimeCont.use.oldTime [1] + 1) {
				data.giftNum++;
				if (data.giftNum > 10)
					data.giftNum = 1;
				int w = 25 + data.giftNum * 25;
				helpText [0] = GetText (201) + ": " + data.giftNum;
				helpText [1] = GetText (202) + "\n";
				if (data.giftNum % 3 == 0) {
					helpText [1] += GetText (205) + "\n";
					data.nootrop++;
				}
				helpText [1] += string.Format (GetText (203), w);
				if (data.giftNum % 3 != 0)
					helpText [1] += "\n" + GetText (204);
				// A negative amount makes Purchase add money.
				StartCoroutine (Purchase (-w));
			} else
				data.giftNum = 0;
		}
	}

    /// <summary>
    /// Picks the font and a size factor per language. Any other language keeps the previous font
    /// and factor.
    /// </summary>
    public void ResetFont () {
        if (Localization.use.saveName == "Русский" || Localization.use.saveName == "English") {
            TextStyle.font = fonts [0];
            fontCoof = 1;
        } else if (Localization.use.saveName == "German") {
            TextStyle.font = fonts [1];
            fontCoof = 0.8f;
        } else if (Localization.use.saveName == "Japanese") {
            TextStyle.font = fonts [2];
            fontCoof = 0.9f;
        }
        skin.font = TextStyle.font;
		skinTr.font = TextStyle.font;
    }

    /// <summary>
    /// Shows only the lights and objects of preset v, and none at graphics level 0. At night the
    /// lamp is switched on unless the player's current action is 3.
    /// </summary>
    public void SetTime (int v) {
		cTime = v;
        for (int i = 0; i < times.Length; i++) {
			for (int j = 0; j < times [i].lights.Length; j++) 
                times [i].lights [j].gameObject.SetActive (i == v && levelGraphics != 0);
            for (int j = 0; j < times [i].objs.Length; j++)
                times[i].objs[j].SetActive(i == v && levelGraphics != 0);
        }

		RenderSettings.ambientLight = times[v].dirLight;
		windowRenderer.material = times[v].winMaterial;
		if (v == 0)
			lTurn.Lamp (false);
		else if (player.cAction2 != 3)
			lTurn.Lamp (true);
		cloud.gameObject.SetActive (v == 1 || snowStat);
	}

    public void SetGraphics()
    {
        foreach (var graph in highLevelGraphics)
            graph.SetActive(levelGraphics == 2);

        foreach (var graph in otherLevelGraphics)
            graph.SetActive(levelGraphics != 2);

        QualitySettings.SetQualityLevel(levelGraphics);
    }

    /// <summary>
    /// Cycles through the levels 0, 1, 2 and back to 0, and persists the choice. SetTime is re-run
    /// because the light visibility depends on the level.
    /// </summary>
    public void ChangeGraphics()
    {
        if (levelGraphics < 2)
            levelGraphics++;
        else
            levelGraphics = 0;

        PlayerPrefs.SetInt("levelGraphics", levelGraphics);
        QualitySettings.SetQualityLevel(levelGraphics);

        SetGraphics();
        SetTime(cTime);

        GraphicsButtonText();
    }

    public void GraphicsButtonText() => menuButtons[0].submenu[5].submenu[1].name = GetText(223) + ":" + Space() + QualitySettings.names[levelGraphics];

    /// <summary>
    /// Adds v to the index and wraps to 0 past the end. The choice is only persisted when stepping
    /// forward, so Start's call with 0 does not write.
    /// </summary>
    public void ChangeOrientation(int v) {
        cOrient += v;
        if (cOrient >= orientations.Length)
            cOrient = 0;
        if (v > 0)
            PlayerPrefs.SetInt("orientation", cOrient);

        Screen.orientation = orientations[cOrient];
        menuButtons[0].submenu[5].submenu[2].name = GetText(228) + ":" + Space();
        if (cOrient == 0)
            menuButtons[0].submenu[5].submenu[2].name += "Auto Rotation";
        else
            menuButtons[0].submenu[5].submenu[2].name += Screen.orientation;
    }

    public void Update () {
        // Integer division, then widened to float; for example, a 1080 px high screen gives 135.
        guiX = Screen.height / 8;

        float m = 0;

        // The window grows toward its target at 25 guiX per second and shrinks at 10.
        if (windowY.x > windowY.y)
            m = 25;
        else
            m = 10;

        windowY.y = Mathf.MoveTowards (windowY.y, windowY.x, guiX * Time.deltaTime * m);
        GetSleepStat ();
        guiStat = helpText [0] == string.Empty && !menu && !shop;

        // Font sizes scale with guiX and the language factor; at guiX 135 and factor 1 the text is
        // 33 and buttons 31.
        TextStyle.fontSize = (int)(25f * fontCoof * guiX / 100);
        skin.button.fontSize = (int)(23f * fontCoof * guiX / 100);
        skin.label.fontSize = skin.button.fontSize;
		skin.box.fontSize = skin.button.fontSize;

		// Back and Escape act only in the resting dialog state, in the menu or when a dialog asked
		// for a back button, and never while dead. In the shop, Escape goes to the PC shop's own
		// back instead.
		backStat = (helpTextOption == defaultOption || menu || backButton) && !player.dead;
		if (backStat && Input.GetKeyDown(KeyCode.Escape)) {
			if (!shop || menu)
				Back ();
			else
				pc.ShopBack ();
		}
		
		// The cloud texture scrolls horizontally at 0.05 per second and wraps at 1. In snow season
		// it also scrolls vertically at 0.3 per second.
		if (cTime == 1 || snowStat) {
			cloud.material.mainTextureOffset = new Vector2 (
                cloud.material.mainTextureOffset.x + Time.deltaTime * 0.05f,
				cloud.material.mainTextureOffset.y
			);
			if (cloud.material.mainTextureOffset.x > 1) {
				cloud.material.mainTextureOffset = new Vector2(
					0, 
					cloud.material.mainTextureOffset.y
				);

            }

            if (snowStat)
            {
                cloud.material.mainTextureOffset = new Vector2(
                    cloud.material.mainTextureOffset.x,
                    cloud.material.mainTextureOffset.y + Time.deltaTime * 0.3f
                );
                if (cloud.material.mainTextureOffset.y > 1)
                {
                    cloud.material.mainTextureOffset = new Vector2(
                        cloud.material.mainTextureOffset.x,
                        0
                    );
                }
            }
        }

        // Night tint: brighter with the lamp on, green with night vision, and dim otherwise. Night
        // vision is forced off while the lamp is on.
        if (cTime == 1)
        {
            (nightVision as MonoBehaviour).enabled = nvStat;
            nightVisionLight.enabled = nvStat;
            if (data.lamp)
            {
                TextStyle.normal.textColor = new Color(0.9f, 0.9f, 0.9f);
                currectColor = new Color(0.85f, 0.85f, 0.85f);
                nvStat = false;
            }
            else
            {
                if (nvStat)
                {
                    TextStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f);
                    currectColor = new Color(0, 1, 0);
                }
                else
                {
                    TextStyle.normal.textColor = new Color(0.7f, 0.7f, 0.7f);
                    currectColor = new Color(0.65f, 0.65f, 0.65f);
                }
            }
        }
        else
        {
            TextStyle.normal.textColor = Color.white;
            currectColor = TextStyle.normal.textColor;
        }

        // Window view parallax follows the camera x; for example, camera x = −3.75 gives offset
        // 0.2, and each 3.5 units right takes off 0.1.
        if (CameraCont.use.scrollStat)
            times [cTime].winMaterial.mainTextureOffset = new Vector2 (0.2f - (CameraCont.use.transform.position.x + 3.75f) / 35, times [cTime].winMaterial.mainTextureOffset.y);
		else
			times [cTime].winMaterial.mainTextureOffset = new Vector2 (0, times [cTime].winMaterial.mainTextureOffset.y);

        // Menu toggle entries are coloured green when on: push notifications, auto mode and music.
        if (menu)
        {
            if (push)
                menuButtons[0].submenu[5].submenu[0].textColor = Color.green;
            else
                menuButtons[0].submenu[5].submenu[0].textColor = Color.white;

            if (data.autoMode)
                menuButtons[0].submenu[3].textColor = Color.green;
            else
                menuButtons[0].submenu[3].textColor = Color.white;

            if (a.isPlaying)
                menuButtons[0].submenu[0].textColor = Color.green;
            else
                menuButtons[0].submenu[0].textColor = Color.white;
        }
        
        if (data.eat.order && data.eat.timer > 0)
            data.eat.timer -= Time.deltaTime;
        // A pending door event makes the door shake on a 0.1-second ping-pong.
        if (data.doorEvent != 0) {
            knockPingPong = Mathf.PingPong(Time.time, 0.1f);

            var p = door.transform.localPosition;
            p.z = -knockPingPong * 0.1f;
            door.transform.localPosition = p;
        }
		// When the loan timer runs out, Loan is called once to roll the outcome; loanEnd prevents
		// further rolls.
		if (data.loan.num != 0) {
			if (data.loan.timer > 0)
				data.loan.timer -= Time.deltaTime;
			else if (!loanEnd)
                Loan();
        }
        if (data.speedTime > 0)
            data.speedTime -= Time.deltaTime;
		// Counts every open order down, floors it at 0, and keeps the one with the least time left
		// in cOrder. A blank cOrder (not ordered, timer 0) is replaced by the first order found.
		for (int i = 0; i < data.shop.Length; i++) {
			for (int j = 0; j < data.shop [i].items.Length; j++) {
				if (data.shop [i].items [j].order) {
					if (data.shop [i].items [j].timer > 0)
						data.shop [i].items [j].timer -= Time.deltaTime;
					else
						data.shop [i].items [j].timer = 0;
					if (data.shop [i].items [j].timer < cOrder.timer || (!cOrder.order && cOrder.timer == 0))
						cOrder = data.shop [i].items [j];
				}
			}
		}

        if (player.cAction2 == 3 && data.pillow != 0)
            data.pillowTimer[data.pillow - 1] += Time.deltaTime;

		// While dead with no window open, the death dialog is shown again on every frame until it
		// is on screen.
		if (player.dead && helpText[0] == string.Empty)
			Dead (deadReason, false);

        // Re-arms OnApplicationQuit so the next pause or quit saves again.
        cSave = false;
    }

    /// <summary>
    /// Day: sleep is possible with the window closed. Night: only with the lamp off, unless the
    /// current action is 3 with lampStat[0] set or 2 with lampStat[1] set.
    /// </summary>
    public void GetSleepStat () => sleepStat = (!data.windowOpen && cTime == 0) || (cTime == 1 && !data.lamp && !((player.cAction == 3 && data.lampStat[0]) || (player.cAction == 2 && data.lampStat[1])));

    /// <summary>
    /// Fades the HUD alpha at 5 per second, so a full fade takes about 0.2 s. player.guiStat turns
    /// true at once when showing, but false only after the fade-out ends.
    /// </summary>
    public IEnumerator GUIStat (bool v) {
		if (v == true)
            player.guiStat = true;
        while (guiColor.a < 1 && v == true) {
            guiColor.a += Time.deltaTime * 5;
			yield return new WaitForEndOfFrame ();
		}
        while (guiColor.a > 0 && v == false) {
            guiColor.a -= Time.deltaTime * 5;
			yield return new WaitForEndOfFrame ();
		}
		player.guiStat = v;
	}

	/// <summary>
	/// Formats seconds as days, hours and minutes, skipping zero parts; seconds appear only when
	/// all three are zero. For example, 90061 gives "1 day, 1 hour, 1 minute." with the seconds
	/// dropped, and 45 gives "45 seconds.".
	/// </summary>
	public string TextTimer (float v) {
		string r = null;
		float day = Mathf.Floor (v / 60 / 60 / 24);
		float hour = Mathf.Floor (v / 60 / 60 - day * 24);
		float min = Mathf.Floor (v / 60 - hour * 60 - day * 24 * 60);
		bool f = false;
		if (day > 0) {
			r += day + Space () + TextCase (day, GetArray (27, ";"));
			f = true;
		}
		if (hour > 0) {
			if (f)
				r += "," + Space ();
			r += hour + Space () + TextCase (hour, GetArray (28, ";"));
			f = true;
		}
		if (min > 0) {
			if (f)
				r += "," + Space ();
			r += min + Space () + TextCase (min, GetArray (29, ";"));
			f = true;
		}
		if (!f) {
			float sec = Mathf.Floor (v - min * 60 - hour * 60 * 60 - day * 24 * 60 * 60);
			r += sec + Space () + TextCase (sec, GetArray (30, ";"));
		}
		r += ".";
		return r;
	}

    /// <summary>
    /// Picks one of three plural forms. n is reduced modulo 100, then modulo 10, while above 14.
    /// For example, 121 → 21 → 1 gives form 0, 3 gives form 1, and 12 or 0 gives form 2.
    /// </summary>
    public string TextCase (float n, string[] v) {
        for (; n > 14; n %= n > 99 ? 100 : 10);
        if (n == 1)
            return v[0];
        if (n > 1 && n < 5)
            return v[1];
        return v[2];
    }

    /// <summary>
    /// Japanese text is joined without spaces.
    /// </summary>
    public string Space () => (Localization.use.saveName == "Japanese") ? string.Empty : " ";

    public void ResetGUIColor () {
        guiColor.r = 0;
        guiColor.g = 0;
        guiColor.b = 0;
    }

    /// <summary>
    /// Draws the window background and an optional title. The title is pushed lower in tall windows
    /// (0.15, 0.2025 or 0.525 guiX) so it clears the frame.
    /// </summary>
    public void RenderWindow (Vector2 pos, Vector2 size, float a, string t) {
		SetCGUIColor (a);
		GUI.DrawTexture (new Rect (pos.x, pos.y, size.x, size.y), guiTex [14]);

		float p = 0.15f;
		if (size.y > Screen.height / 2.25f)
			p *= 3.5f;
		else if (size.y > Screen.height / 2.5f)
			p *= 1.35f;
		GUI.color = Color.white;
		var c = GUI.color;
		c.a = a;
		GUI.color = c;
		if (t != string.Empty)
			GUI.Label (new Rect (pos.x, pos.y + guiX * p, size.x, guiX), t, TextStyle);
		c.a = 1;
		GUI.color = c;
	}

	/// <summary>
	/// Tints with the current day or night preset and currectColor; daytime alpha is raised by
	/// half.
	/// </summary>
	public void SetCGUIColor (float a) {
		GUI.color = times [cTime].guiColor;
        GUI.color *= currectColor;
        if (cTime == 0)
            a *= 1.5f;
		var c = GUI.color;
		c.a = a;
		GUI.color = c;
	}

	public void SetOption (ChildEvent[] v) {
		if (v != null)
			helpTextOption = v;
		else
			helpTextOption = defaultOption;
	}

	/// <summary>
	/// wait 0 clears the dialog after one frame, so a button press in this OnGUI pass still sees
	/// the old options; any other value clears at once. It also disposes the pending sync request.
	/// </summary>
	public IEnumerator ResetText (int wait) {
		if (wait == 0)
			yield return new WaitForEndOfFrame ();
		helpText [0] = string.Empty;
		helpText [1] = string.Empty;
		helpTextOption = defaultOption;
		bigOptionButton = false;
		selectName = 0;
		windowSize = 4;
		cTex = null;
		backButton = false;

		// Keeps the window height while the menu is open, so the menu does not animate again.
		if (!menu) {
			windowY.x = 0;
			windowY.y = 0;
		}

        if(www != null)
            www.Dispose();
    }

    public void ResetText () => StartCoroutine (ResetText (0));

	public void SetEventOption (int winSize, bool bButton) {
		windowSize = winSize;
		backButton = bButton;
	}

	public void SetTex (Texture v) => cTex = v;

	public void GUICurrent (Vector3 v, Vector2 s) {
		var t = Camera.main.WorldToScreenPoint (v);
		cCurrect = new Vector2 (t.x + s.x, t.y + s.y);
	}

    /// <summary>
    /// Each overload passes the old action name to SyncAfterSetAction before overwriting it, so a
    /// sync is sent only when the name actually changes.
    /// </summary>
    public void SetAction (Action v) {
        StartCoroutine(SyncAfterSetAction(cActionName));
        if (v != null)
        {
            cActionName = GetText(v.nameNum);
            if (v.aboutNum != 0)
                cActionAbout = GetText(v.aboutNum);
        }
        else
        {
            cActionName = string.Empty;
            cActionAbout = string.Empty;
        }
	}

    public void SetAction(int v1, int v2)
    {
        StartCoroutine(SyncAfterSetAction(cActionName));
        cActionName = GetText(v1);
        cActionAbout = GetText(v2);
    }

    public void SetAction(string v1, string v2)
    {
        StartCoroutine(SyncAfterSetAction(cActionName));
        cActionName = v1;
        cActionAbout = v2;
    }

    public IEnumerator SyncAfterSetAction(string v) {
        yield return new WaitForEndOfFrame();
        if (v != cActionName)
            StartCoroutine(Sync(0));
    }

    /// <summary>
    /// Adds v to the outstanding amount and changes data.money one step per frame: 25 at a time
    /// while more than 50 remains, 1 at a time below that, with an extra 255 while more than 1000
    /// remains. For example, 100 takes two steps of 25, then 50 steps of 1. It syncs when done.
    /// </summary>
    public IEnumerator Purchase(int v) {
        cPurchase += v;

        var s = 1;
        if (v < 0)
            s = -1;

        while (cPurchase * s > 0) {
            if (cPurchase * s > 1000)
            {
                data.money -= 255 * s;
                cPurchase -= 255 * s;
            }
            if (cPurchase * s > 50)
            {
                data.money -= 25 * s;
                cPurchase -= 25 * s;
            }
            else
            {
                data.money -= 1 * s;
                cPurchase -= 1 * s;
            }
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(Sync(0));
    }

    public void Error (string v) {
		StartCoroutine (ResetText (1));
		helpText [0] = GetText (65);
		helpText [1] = v;
	}

	/// <summary>
	/// With no food ordered, asks for confirmation with prompt 129; otherwise shows the delivery
	/// status and the remaining time.
	/// </summary>
	public void EatOrder (int n) {
		if (!data.eat.order)
			EatEvent (n, 129);
		else {
			StartCoroutine (ResetText (1));
			helpText [0] = GetText (67);
			if (data.eat.timer > 0)
				helpText [1] = GetText (68) + "\n" + GetText (111) + Space () + TextTimer ((float)data.eat.timer);
			else
				helpText [1] = string.Format (GetText (69), GetText (97));
		}
	}

	/// <summary>
	/// Undelivered food leads to ordering. Delivered food can only be eaten during action 2, with
	/// prompt 82.
	/// </summary>
	public void EatSelect (int v) {
		if (!data.eat.stat)
			EatOrder (v);
		else if (player.cAction == 2)
			EatEvent (data.cEat, 82);
	}

	/// <summary>
	/// Fills event 0 with the food's name and description. With prompt 82 only the first word of
	/// the name is kept. The food index travels as the answer's messageNum.
	/// </summary>
	public void EatEvent (int v, int tNum) {
		StartCoroutine (ResetText (1));
		var m = GetText (pc.co.actions [2].actions [v].nameNum);
		if (tNum == 82)
			m = m.Split (' ') [0];
		actionEvents [0].@event.name = m;
		actionEvents [0].@event.text = GetText (pc.co.actions [2].actions [v].aboutNum) + "\n" + GetText (tNum) + "?";
		actionEvents [0].@event.answer [0].messageNum = v;
		EventStart (0);
		backButton = true;
	}

	public void EatFalse () {
		eatObj [data.cEat].SetActive (false);
		eatBag.SetActive (false);
		data.eat.stat = false;
	}

	/// <summary>
	/// If food is at hand, eats it. Otherwise, if affordable, orders food v with a 600-second
	/// delivery, charges its price and shows the status. Otherwise starts event 10.
	/// </summary>
	public void EatYes (int v) {
		if (data.eat.stat) {
			ResetText ();
			player.eatSprite.sprite = eatObj [data.cEat].GetComponent<SpriteRenderer> ().sprite;
			EatFalse ();
			StartCoroutine (player.Eat ());
		} else if (data.money >= eatPrices [v]) {
			data.eat.order = true;
			data.eat.timer = 600;
			data.cEat = v;
			StartCoroutine (Purchase (eatPrices [v]));
			EatOrder (0);
		} else
			EventStart (10);
	}

	/// <summary>
	/// While the spice is eaten, cEat is set past the last food index, and it is restored after 5
	/// seconds. State 2 drops by 50 and events[6] is set to 6.
	/// </summary>
	public IEnumerator UseSpice () {
		player.eatSprite.sprite = player.spice;
		data.spice = false;
		var ocEat = data.cEat;
		EatFalse ();
		data.cEat = pc.co.actions [2].actions.Length;
		StartCoroutine (player.Eat ());
		yield return new WaitForSeconds (5);
		helpText [0] = GetText (70);
		helpText [1] = string.Format (GetText (71), "\n");
		data.events [6] = 6;
		player.PlusStateFromCurrent (-50, 2);
		data.cEat = ocEat;
	}

	/// <summary>
	/// Collects every delivered order: a pillow is equipped and held, a poster or figure enters
	/// placement mode, category 2 sets cUse, and the aquarium is shown. If several arrive at once,
	/// the text shows the last.
	/// </summary>
	public IEnumerator DoorOpen () {
		for (int i = 0; i < data.shop.Length; i++) {
			for (int j = 0; j < data.shop[i].items.Length; j++) {
				if (data.shop [i].items [j].order && data.shop [i].items [j].timer <= 0) {
					if (i == 0) {
						data.pillow = j + 1;
						pillowArm.GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", pillowTex [j]);
						pillowArm.SetActive (true);
						player.arm [0].SetActive (false);
						player.arm [1].SetActive (false);
					} else if (i == 1)
						Posters (j, true);
					else if (i == 2)
						data.shop [i].cUse = j + 1;
					else if (i == 3)
						FiguresMode (j);
					else if (i == 4)
						aquarium.SetActive (true);
					data.shop [i].items [j].stat = true;
					data.shop [i].items [j].order = false;
					data.shop [i].items [j].timer = 0;
					cOrder = new Item ();
					// The calm bonus is the lead time divided by 8640 in whole numbers; for
					// example, 86400 seconds gives 10%.
					var rCalm = (int)(pc.item[i].leadTime / 8640);
					StartCoroutine (player.PlusStates (2, rCalm));
					helpText [0] = GetText (84);
					helpText [1] = string.Format (GetText(108), GetText (pc.item [i].item [j].nameNum)) + "\n" + string.Format (GetText (192), GetText (16), rCalm + "%");
				}
			}
		}
		// A door event starts its EventsCont event. doorEvent is cleared a frame later, after the
		// event has started.
		if (data.doorEvent > 0) {
			data.cEvent = data.doorEvent;
			EventsCont.use.events [data.doorEvent - 1].Start ();
			yield return new WaitForEndOfFrame ();
			data.doorEvent = 0;
		}
		// Collects a loan that survived its roll by paying out the loan's win amount.
		if (data.loan.num != 0 && loanEnd) {
			StartCoroutine (Purchase (-EventsCont.use.loans [data.loan.num - 1].win));
			data.loan.num = 0;
			loanEnd = false;
		}
		// Ready food appears at the door after a one-second wait.
		if (data.eat.order && data.eat.timer <= 0) {
			yield return new WaitForSeconds (1);
			eatBag.SetActive(true);
			data.eat.order = false;
			data.eat.stat = true;
		}
	}

    public void DoorKnockText()
    {
        helpText[0] = GetText(72);
        helpText[1] = GetText(73) + Space() + GetText(26);
    }

	/// <summary>
	/// Loan status. While running, shows the remaining time. At expiry it rolls once: a random 0–99
	/// above the loan's coof loses the loan, with different text for loan 1. Otherwise the win
	/// waits at the door.
	/// </summary>
	public void Loan () {
		helpText [0] = GetText (74);
		if (data.loan.timer > 0)
			helpText [1] = string.Format (GetText (75), TextTimer (data.loan.timer) + "\n");
		else {
			if (!loanEnd) {
				loanEnd = true;
				data.loan.timer = 0;
				if (UnityEngine.Random.Range (0, 100) > EventsCont.use.loans [data.loan.num - 1].coof) {
					helpText [1]= GetText (76);
					if (data.loan.num == 1)
						helpText [1] += "\n" + GetText (77);
					else
						helpText [1] += "\n" + GetText (78);
					data.loan.num = 0;
				}
			}
			if (data.loan.num != 0)
				helpText [1] = GetText (79) + "\n" + string.Format (GetText (69), string.Empty);
			data.lastEventDay = TimeCont.use.time [1];
		}
	}

    /// <summary>
    /// Drawing order matters: the top HUD windows, then the poster and figure controls, then either
    /// the help window, the in-room icons or the menu, and finally the back button on top.
    /// </summary>
    public void OnGUI () {
		GUI.skin = skinTr;
		var b = GetText (80);
		if (cActionName != string.Empty) {
			// The action name box, half off the top edge. Tapping it shows the action's
			// description, and during action 1 without speed-up it adds the speed buttons.
			RenderWindow (new Vector2 (Screen.width / 2 - guiX, -guiX * 1.4f), new Vector2 (guiX * 2, guiX * 2), 0.75f, string.Empty);
			if (!blockButton) {
				if (GUI.Button (new Rect (Screen.width / 2 - guiX * 0.9f, 0, guiX * 0.5f, guiX * 0.5f), string.Empty)) {
					StartCoroutine (ResetText (1));
					helpText [0] = cActionName;
					helpText [1] = cActionAbout;
					if (player.cAction2 == 1 && data.speedTime <= 0)
						CreateSpeedButtons ();
				}
			}
			GUI.DrawTexture (new Rect (Screen.width / 2 - guiX, -guiX * 0.1f, guiX * 0.7f, guiX * 0.7f), guiTex [6]);
			GUI.Label (new Rect (Screen.width / 2 - guiX * 0.85f, guiX * 0.125f, guiX * 2, guiX), cActionName, TextStyle);
			if (player.cAction2 == 1)
				DoubleButton (new Vector2 (Screen.width / 2 + guiX * 0.45f, guiX * 0.05f));
		}
		// The money box is only drawn while money is positive; tapping it starts event 5.
		if (data.money > 0) {
			RenderWindow (new Vector2 (-guiX * 0.9f, -guiX * 1.4f), new Vector2 (guiX * 2, guiX * 2), 0.75f, string.Empty);
			var moneyBut = new Rect (0, 0, guiX, guiX * 0.55f);
			if (!blockButton) {
				GUI.skin = skinTr;
				if (GUI.Button (moneyBut, string.Empty))
					EventStart (5);
			}
			GUI.DrawTexture (moneyBut, guiTex [15]);
			GUI.skin = skin;
			GUI.Label (new Rect (0, guiX * 0.14f, guiX * 0.9f, guiX), data.money + " ₽");
		}
		GUI.skin = skin;
		// Placement mode bar with three buttons: apply (enabled once a slot is picked), remove
		// (when the poster had a slot or a figure is previewed) and cancel.
		if (cPoster != -1 || cFigure != -1) {
			var s = -1;
			if (cPoster != -1)
				s = 174;
			else
				s = 236;
			RenderWindow (new Vector2 (Screen.width / 2 - guiX, -guiX * 1.4f), new Vector2 (guiX * 2, guiX * 2), 0.75f, string.Empty);
			GUI.Label (new Rect (Screen.width / 2 - guiX, guiX * 0.125f, guiX * 2, guiX), GetText (s), TextStyle);
			if (cPosterPlace != -1 || cFigurePlace != -1) {
				if (GUI.Button (new Rect (0, Screen.height - guiX / 2, Screen.width / 3, guiX / 2), GetText (3))) {
					if (cPosterPlace != -1)
						Posters (-1, true);
					else
						FiguresApply ();
				}
			}
			if (oldPosterPlace != -1 || cFigurePlace != -1) {
				if (GUI.Button (new Rect (Screen.width / 3, Screen.height - guiX / 2, Screen.width / 3, guiX / 2), GetText (61))) {
					// Removing a poster clears its old slot, puts back the saved image in the
					// picked slot, then saves and redraws from data.
					if (oldPosterPlace != -1) {
						posters [oldPosterPlace].imageNum = -1;
						if (oldPosterPlace != cPosterPlace)
							posters [cPosterPlace].imageNum = data.posters[cPosterPlace] - 1;
						posters [oldPosterPlace].SetTexture (null);
						Posters (-1, true);
						PosterReset ();
					} else {
						data.figures[cFigurePlace] = 0;
						FiguresReset ();
						FiguresMode (-1);
					}
				}
			}
			if (GUI.Button (new Rect (Screen.width / 3 * 2, Screen.height - guiX / 2, Screen.width / 3, guiX / 2), GetText (81))) {
				if (cPoster != -1)
					Posters (-1, false);
				else {
					FiguresReset ();
					FiguresMode (-1);
				}
			}
			if (cFigure != -1) {
				// Arrows step the figure preview between slots, limited to the ends of the figures
				// array.
				if (cFigurePlace > 0 && GUI.Button (new Rect (0, Screen.height - guiX * 1.5f, guiX, guiX), guiTex [1]))
					FigurePlaceNext (-1);
				if (cFigurePlace < figures.Length - 1 && GUI.Button (new Rect (Screen.width - guiX, Screen.height - guiX * 1.5f, guiX, guiX), guiTex [2]))
					FigurePlaceNext (1);
			}
		}
		if (helpText [0] != string.Empty) {
			var l = RenderCenterWindow (windowSize, helpText [0]);
			// Contents are drawn only once the window has finished growing to its target height.
			if (windowY.x == windowY.y) {
				GUI.Label (new Rect (Screen.width / 2 - guiX * 1.5f, l, guiX * 3, Screen.height), helpText [1], TextStyle);
				var s = 0f;
				var r = new Vector2 ();
				// f is the top of the optional picture, placed above the option buttons. Big
				// buttons are stacked full width (3.5 guiX). Otherwise the 3.5 guiX width is
				// shared by the options in one row, and a single option is 2 guiX wide.
				var f = Screen.height / 2 + windowSize * guiX * 0.25f - (helpTextOption.Length * 0.5f + 1.7f) * guiX;
				if (bigOptionButton) {
					s = 3.5f;
					if (helpTextOption.Length < 3)
						f -= helpTextOption.Length * 0.25f * guiX;
				} else if (helpTextOption.Length > 1)
					s = 3.5f / helpTextOption.Length;
				else
					s = 2;
				if (cTex != null)
					GUI.DrawTexture (new Rect (Screen.width / 2 - guiX, f, guiX * 2, guiX * 2), cTex);
				r.y = -l + Screen.height;
				// Options are drawn from last to first. With big buttons each is placed 0.5 guiX
				// higher than the previous one, so option 0 ends up on top.
				for (var i = helpTextOption.Length - 1; i >= 0; i--) {
					if (i == 0 || bigOptionButton) {
						if (helpTextOption.Length == 1 || bigOptionButton)
							r.x = Screen.width / 2 - guiX * s * 0.5f;
						else
							r.x = Screen.width / 2 - guiX * s;
					} else
						r.x = Screen.width / 2 - guiX * s + guiX * s * i;
					if (i < helpTextOption.Length && i >= 0 && !helpTextOption [i].hide) {
						if (helpTextOption [i].nameNum != 0)
							helpTextOption [i].name = GetText (helpTextOption [i].nameNum);
						if (helpTextOption [i].font != null)
							GUI.skin.font = helpTextOption [i].font;
						if (GUI.Button (new Rect (r.x, r.y, guiX * s, guiX * 0.5f), helpTextOption [i].name))
							EventsCont.use.ChildEventStart (helpTextOption [i]);
						// Restores the language font after an option with its own font. The null
						// and length checks guard against the click having replaced
						// helpTextOption.
						if (helpTextOption != null && i < helpTextOption.Length && helpTextOption [i].font != null)
							ResetFont ();
						if (bigOptionButton) 
							r.y -= guiX * 0.5f;
					}
				}
				if (selectName > 0) {
					skin.textField.fontSize = (int)(23f * fontCoof * guiX / 100);
					if (selectName == 1)
						data.name = TextBox (data.name, Screen.height / 2);
					else if (selectName == 2)
						data.catName = TextBox (data.catName, Screen.height / 2);
					else if (selectName == 3 || selectName == 4 || selectName == 5) {
						float h = Screen.height / 2;
						if (selectName == 4 || selectName == 5) {
							if (selectName != 5) {
								h += guiX;
								syncLog [1] = TextBox (syncLog [1], h);
							} else 
								syncLog [3] = TextBox (syncLog [3], h);
							GUI.Label (new Rect (Screen.width / 2 - guiX * 1.5f, h - guiX * 0.5f, guiX * 3, Screen.height), GetText (271), TextStyle);
							h -= guiX * 1.5f;
						}
						if (selectName != 5) {
							GUI.Label (new Rect (Screen.width / 2 - guiX * 1.5f, h - guiX * 0.5f, guiX * 3, Screen.height), GetText (270), TextStyle);
							syncLog [0] = TextBox (syncLog [0], h);
						}
					}
				}
				// During tutorial step 1, the player's state icons are shown in the window.
				if (tutorialNum == 1)
					for (var i = 0; i < player.states.Length; i++)
						GUI.DrawTexture (new Rect (Screen.width / 2 - guiX * 0.6f + i * guiX * 0.4f, Screen.height / 2 + guiX * 0.15f, guiX * 0.4f, guiX * 0.4f), player.states[i].tex);
            }
		} else if (!menu) {
			if (!shop) {
                // At night with the lamp off and sleep possible, shows buttons for night vision
                // and for the lamp switch.
                if (cTime == 1 && !data.lamp && cPoster == -1 && sleepStat && cFigure == -1) {
                    if (GUI.Button(new Rect(0, Screen.height - guiX / 2, guiX * 2.2f, guiX / 2), GetText(175)))
                        nvStat = !nvStat;
                    if (GUI.Button(new Rect(Screen.width - guiX * 2, Screen.height - guiX / 2, guiX * 2, guiX / 2), GetText(176)))
                        lTurn.gameObject.SendMessage("Click", Vector3.zero);
                }
				// Door icons are stacked downward from the door's screen position, 0.4 guiX apart:
				// the knock, the food, the shop order and the loan. An icon still counting down is
				// greyed; a ready one is kept inside the right screen edge.
				if (data.eat.order || cOrder.order || data.doorEvent != 0 || data.loan.num != 0) {
					var t = new Vector2();
					GUICurrent (door.transform.position, new Vector2 (-(guiX * 0.2f), 2.5f * guiX));
					var c = GUI.color;
					t.x = cCurrect.x;
					if (data.doorEvent != 0) {
						t.x = cCurrect.x;
						if (t.x > (Screen.width - guiX * 0.45f))
							t.x = Screen.width - guiX * 0.45f;
						if (t.x < Screen.width) {
							if (GUI.Button (new Rect (t.x - knockPingPong * guiX, cCurrect.y, guiX * 0.35f, guiX * 0.35f), guiTex [9]))
                                DoorKnockText();
                        }
						t.y = t.y + guiX * 0.4f;
					}
					if (data.eat.order) {
						t.x = cCurrect.x;
						if (data.eat.timer > 0)
							GUI.color = Color.gray;
						else if (t.x > (Screen.width - guiX * 0.45f))
							t.x = Screen.width - guiX * 0.45f;
						if (t.x < Screen.width) {
							if (GUI.Button (new Rect (t.x, cCurrect.y + t.y, guiX * 0.35f, guiX * 0.35f), player.states[0].tex))
								EatOrder (0);
						}
						GUI.color = c;
						t.y = t.y + guiX * 0.4f;
					}
					if (cOrder.order) {
						t.x = cCurrect.x;
						if (cOrder.timer > 0)
							GUI.color = Color.gray;
						else if (t.x > (Screen.width - guiX * 0.45f))
							t.x = Screen.width - guiX * 0.45f;
						if (t.x < Screen.width) {
							if (GUI.Button (new Rect (t.x, cCurrect.y + t.y, guiX * 0.35f, guiX * 0.35f), guiTex [7]))
								COrderInfo ();
						}
						GUI.color = c;
						t.y = t.y + guiX * 0.4f;
					}
					if (data.loan.num != 0) {
						t.x = cCurrect.x;
						if (data.loan.timer > 0)
							GUI.color = Color.gray;
						else if (t.x > (Screen.width - guiX * 0.45f))
							t.x = Screen.width - guiX * 0.45f;
						if (t.x < Screen.width) {
							if (GUI.Button (new Rect (t.x, cCurrect.y + t.y, guiX * 0.35f, guiX * 0.35f), guiTex [10]))
								Loan ();
						}
					}
					player.GUICurrent ();
				}
				GUI.color = Color.white;
			}
		} else {
			if (submenu == -1) 
				MenuRenderer (menuButtons, b);
			else if (submenu2 == -1) 
				MenuRenderer (menuButtons [submenu].submenu, menuButtons [submenu].name);
			else
				MenuRenderer (menuButtons [submenu].submenu [submenu2].submenu, menuButtons [submenu].submenu [submenu2].name);
		}
		// The back button reads 81 instead of 80 while a window or the menu is open.
		if (helpText[0] != string.Empty || menu)
            b = GetText(81);

        if (backStat)
        {
            RenderWindow(new Vector2(Screen.width - guiX * 1.1f, -guiX * 1.4f), new Vector2(guiX * 2, guiX * 2), 0.75f, string.Empty);
            if (menu || backButton)
			{
				// The extra arrow beside the window appears only for a fully opened help window.
				if (helpText [0] != string.Empty && windowY.x == windowY.y)
					BackButton (GetWindowSize (windowSize).x);
			}
			if (GUI.Button (new Rect (Screen.width - guiX * 1.025f, guiX * 0.025f, guiX, guiX / 2), b))
				Back ();
		}
    }

	public void BackButton (float y) {
		if (GUI.Button (new Rect (Screen.width / 2 - guiX * 1.75f, y - guiX * 0.7f, guiX * 0.5f, guiX * 0.5f), guiTex [1]))
			Back ();
	}

	public string TextBox (string t, float y) => GUI.TextField (new Rect (Screen.width / 2 - guiX * 1.5f, y, guiX * 3, guiX * 0.4f), t);

	public void COrderInfo () {
		helpText [0] = GetText (84);
		if (cOrder.timer > 0) {
			helpText [1] = string.Format (GetText (96), TextTimer ((float)cOrder.timer) + "\n");
			// Orders with more than 12 hours (43200 s) left offer skipping a day with a nootrop.
			if (cOrder.timer > 43200) {
				windowSize = 5;
				bigOptionButton = true;
				helpTextOption = new ChildEvent [2];
				helpTextOption [1] = defaultOption [0];
				helpTextOption [0] = CreateButton (UseNootropText ("1/" + GetArray (27, ";")[0]), 0, "NootropSkipDay", 0);
			}
		} else
			helpText [1] = string.Format (GetText (69), GetText (98));
	}

	/// <summary>
	/// Speed-up choices 180 and 181, which start events 3 and 4, plus the default option. The
	/// nootrop count label is refreshed first.
	/// </summary>
	public void CreateSpeedButtons () {
		windowSize = 6;
		bigOptionButton = true;
		helpTextOption = new ChildEvent[3];
		helpTextOption [2] = defaultOption [0];
		helpTextOption [0] = CreateButton (string.Empty, 180, "EventStart", 3);
		helpTextOption [1] = CreateButton (string.Empty, 181, "EventStart", 4);
		GetCNootrop ();
		backButton = true;
	}

	public ChildEvent CreateButton (string n, int nNum, string m, int mNum) {
		var t = new ChildEvent ();
		t.name = n;
		t.nameNum = nNum;
		t.message = m;
		t.messageNum = mNum;
		t.answer = string.Empty;
		return t;
	}

	/// <summary>
	/// The speed indicator shows X2 in orange while speed time is active, and opens its info.
	/// Otherwise it shows X1 and starts event 3.
	/// </summary>
	public void DoubleButton (Vector2 v) {
		GUI.skin = skinTr;
		skinTr.button.fontSize = skin.button.fontSize;
		var t = "X1";
		var b = new Rect (v.x, v.y, guiX * 0.4f, guiX * 0.4f);
		SetCGUIColor (GUI.color.a);
		GUI.DrawTexture (b, guiTex [16]);
		if (data.speedTime > 0) {
			GUI.color = new Color (1, 0.72f, 0, GUI.color.a);
            t = "X2";
		} else if (cTime == 0)
			GUI.color = Color.white * 0.9f;
		if (GUI.Button (b, t) && !blockButton) {
			if (data.speedTime > 0)
				SpeedInfo (178);
			else 
				EventStart (3);
		}
		GUI.color = Color.white;
		GUI.skin = skin;
	}

	/// <summary>
	/// Closes the topmost layer first: the help window, then the second submenu level, then the
	/// first, and only then toggles the menu itself.
	/// </summary>
	public void Back () {
		if (helpText [0] != string.Empty)
			ResetText ();
		else if (submenu >= 0) {
			if (submenu2 >= 0)
				submenu2 = -1;
			else
				submenu = -1;
		} else {
			menu = !menu;
			windowY.x = 0;
			windowY.y = 0;
		}
	}

	/// <summary>
	/// The window height counts only visible entries. Entries with a description get a "?" button
	/// and a narrower main button (3 guiX instead of 3.5).
	/// </summary>
	public void MenuRenderer (Action[] v, string title) {
		var t = v.Length;
		for (var i = 0; i < v.Length; i++) {
			if (v [i].hide) {
				t--;
			}
		}
		var h = RenderCenterWindow (t, title);
		if (windowY.x == windowY.y) {
			BackButton (h);
			var s = 0f;
			var f = 0;
			for (var i = 0; i < v.Length; i++) {
				if (!v [i].hide) {
					s = guiX * 3;
					if (v [i].font != null)
						GUI.skin.font = v [i].font;
					if (v [i].hide)
						GUI.skin.button.normal.textColor = new Color (0.7f, 0.7f, 0.7f);
					else
						GUI.skin.button.normal.textColor = v [i].textColor * currectColor;
					if (v [i].aboutNum != 0) {
						if (GUI.Button (new Rect (Screen.width / 2 + guiX * 1.25f, h + guiX * 0.6f * f, guiX * 0.5f, guiX * 0.5f), "?")) {
							helpText [0] = GetText (v [i].nameNum);
							helpText [1] = GetText (v [i].aboutNum);
						}
					} else
						s += guiX * 0.5f;
                    if(v [i].nameNum != 0)
                        v[i].name = GetText(v[i].nameNum);
					if (GUI.Button (new Rect (Screen.width / 2 - guiX * 1.75f, h + guiX * 0.6f * f, s, guiX * 0.5f), v [i].name)) {
						// Menu messages go to the entry's controller, defaulting to this object,
						// with messageNum as the argument. nextSelect opens the entry as the next
						// submenu level.
						if (v [i].message != string.Empty) {
							if (v [i].controller == null)
								v [i].controller = gameObject;
							v [i].controller.SendMessage (v [i].message, v [i].messageNum);
						}
						if (v [i].nextSelect != 0) {
							if (submenu == -1)
								submenu = i;
							else
								submenu2 = i;
						}
						if (v [i].eventsNum != 0)
							EventStart (v [i].eventsNum);
					}
					if (v [i].font != null)
						ResetFont ();
					GUI.skin.button.normal.textColor = currectColor;
					f++;
				}
			}
		}
	}

    /// <summary>
    /// Sets the target height to half a guiX per unit plus 2 guiX and draws the window at its
    /// current animated height. It returns the top y for content.
    /// </summary>
    public float RenderCenterWindow (int v, string title) {
        var size = GetWindowSize(v);
        windowY.x = size.y * guiX * 0.5f + guiX * 2;
		RenderWindow (new Vector2 (Screen.width / 2 - guiX * 2, Screen.height / 2 - windowY.y / 2), new Vector2 (guiX * 4, windowY.y), 1, title);
        return size.x;
	}

    /// <summary>
    /// Sizes below 4 count as 4; each unit above raises the top by a quarter guiX. For example,
    /// size 6 gives top H/2 − 1.5 guiX and a target height of 5 guiX.
    /// </summary>
    public Vector2 GetWindowSize (int v) {
        var windowSizeNum = 4;
        var windowYPos = Screen.height / 2 - guiX;
		if (v > windowSizeNum) {
			windowSizeNum = v;
            windowYPos -= (float)(windowSizeNum - 4) / 4 * guiX;
        }
        return new Vector2(windowYPos, windowSizeNum);
	}

    /// <summary>
    /// Deletes the save and date keys and disables the time and player components before reloading
    /// scene 0, so nothing saves over the deletion.
    /// </summary>
    public void Reset () {
        PlayerPrefs.DeleteKey ("pl");
        PlayerPrefs.DeleteKey ("date");
		save = false;
		TimeCont.use.enabled = false;
        player.enabled = false;
        Application.LoadLevel (0);
	}

    public void Stat () {
		helpText [0] = GetText (90);
		helpText [1] = GetText (99) + Space () + data.name + "\n" + GetText (100) + Space () + TextTimer ((float)data.allTime);
	}

    public void OpenSite (int v) {
        if (v == 1)
            Application.OpenURL("http://studio-home.example");
        else if (v == 2)
            Application.OpenURL("https://vk.com/studio_page");
        else if (v == 3)
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.YourLifeSimulator");
        else if (v == 4)
            Application.OpenURL("https://m.vk.com/share.php?url=http://lifesim-sync.example/simulator/&title=Your%20Life%20Simulator&description=%D0%A1%D1%8B%D0%B3%D1%80%D0%B0%D0%B9%20%D0%B7%D0%B0%20%D1%81%D0%B0%D0%BC%D0%BE%D0%B3%D0%BE%20%D1%81%D0%B5%D0%B1%D1%8F!&image=https://i.imgur.com/wBXsuOC.png");
    }

	public void SelectName () => selectName = 1;

	public void GetCNootrop () => actionEvents [4].@event.answer [2].name = GetText (82) + " (" + GetText (184) + Space () + data.nootrop + ")";
	
	/// <summary>
	/// One nootrop gives 24 hours (86400 s) of speed time and +25 to state 1, but only when no
	/// speed time is running.
	/// </summary>
	public void UseNootrop () {
		StartCoroutine (ResetText (1));
		if (data.speedTime <= 0) {
			if (data.nootrop > 0) {
				data.nootrop--;
				data.speedTime += 86400;
				StartCoroutine (player.PlusStates (1, 25));
				SpeedInfo(178);
				helpText [1] += "\n" + string.Format (GetText (192), GetText (15), "25%");
			}
			else
				SpeedInfo (185);
		} else
			SpeedInfo (186);
	}

	public void SpeedInfo (int v) {
		StartCoroutine (ResetText (1));
		helpText [0] = GetText (177);
		if (v != 185)
			helpText [1] = GetText (v) + "\n" + GetText (227) + Space () + TextTimer (data.speedTime);
		else
			helpText [1] = GetText (v);
	}

	/// <summary>
	/// Builds the death text from the total lifetime, the offline time when called at start, and
	/// reason text 14+v unless v is −1. Auto mode is disabled.
	/// </summary>
	public void Dead (int v, bool start) {
		deadReason = v;
		actionEvents [8].@event.text = GetText (102) + Space () + TextTimer ((float)data.allTime);
		if (start)
			actionEvents [8].@event.text += "\n" + GetText (193) + Space () + TextTimer (TimeCont.use.diffInSeconds);
		if (v != -1)
			actionEvents [8].@event.text += "\n" + GetText (265) + ":" + Space () + GetText (14 + v);
		data.autoMode = false;
        actionEvents[9].@event.answer[2].name = UseNootropText("3");
        EventStart(8);
	}

    public string UseNootropText(string v) => GetText(82) + Space() + GetText(181) + Space() + "(" + v + " - " + GetText(184) + Space() + data.nootrop + ")";

    /// <summary>
    /// Spends a nootrop to cut a day off the soonest order and shows its status again. Without
    /// nootrops, event 4 opens instead.
    /// </summary>
    public void NootropSkipDay () {
		if (data.nootrop > 0) {
			cOrder.timer -= 86400;
			data.nootrop--;
			StartCoroutine (ResetText (1));
			COrderInfo ();
		} else {
			GetCNootrop ();
			EventStart (4);
		}
	}

	public void RevilWithNootrop () {
		if (data.nootrop >= 3) {
			data.nootrop -= 3;
			RestartRevil ();
		}
	}

	/// <summary>
	/// The revive flow needs two passes. The first call, with time since load above 0.5 s, stores d
	/// = 7, saves and reloads. On reload, Start applies Donate(7), which calls this again before
	/// 0.5 s: all states are set to 259200, half the money is taken, and one revive is used.
	/// </summary>
	public void Revil () {
		if (data.infRevive || data.revives > 0) {
			if (Time.timeSinceLevelLoad > 0.5f) {
				RestartRevil ();
				return;
			}
		}
		if (data.d == 7) {
			for (var i = 0; i < data.states.Length; i++)
				data.states [i] = 259200;
			StartCoroutine (Purchase (data.money / 2));
            helpText[0] = GetText(206);
            helpText[1] = GetText(208);
            if (data.revives > 0)
            {
                helpText[1] += "\n" + GetText(209);
                data.revives--;
            }
		} else
			EventStart (9);
	}

	public void RestartRevil () {
		data.d = 7;
		OnApplicationQuit ();
		save = false;
		Application.LoadLevel (0);
	}

	/// <summary>
	/// Starts one of the preconfigured action events by index.
	/// </summary>
	public void EventStart (int v) => actionEvents [v].@event.Start ();

    public void ChangeDay () {
        if (cTime == 1)
            SetTime(0);
        else
            SetTime(1);
    }

    public void AutoMode () => data.autoMode = !data.autoMode;

    /// <summary>
    /// Enters placement for poster v, or leaves it with −1. On entry, the slot already holding that
    /// image is selected as the old place. On exit, pSave writes each slot's image (1-based, 0 for
    /// empty) to data; otherwise the saved layout is restored.
    /// </summary>
    public void Posters(int v, bool pSave) {
		cPoster = v;
		oldPosterPlace = -1;
		cPosterPlace = -1;
		player.DisableAction();
		StartCoroutine (pc.co.GUIStat (false, true));
        StartCoroutine (bed.co.GUIStat (false, true));
        player.Anim (2, 0);
		StartCoroutine (GUIStat (false));
		blockButton = v != -1;
        for (int i = 0; i < posters.Length; i++) {
			posters [i].Enabled (v != -1);
			if (v != -1) {
				if (v == posters [i].imageNum) {
					posters [i].OnMouseDown ();
					oldPosterPlace = i;
				}
			} else if (pSave)
				data.posters [i] = posters [i].imageNum + 1;
		}
		if (v == -1 && !pSave)
			PosterReset ();
    }
    /// <summary>
    /// Marks slot v as chosen and tells every other slot it was not clicked.
    /// </summary>
    public void PosterClick(int v) {
        cPosterPlace = v;
		for (int i = 0; i < posters.Length; i++) 
			if (i != v)
				posters [i].OtherClick ();
    }

    /// <summary>
    /// data.posters holds 1-based image indices, with 0 for an empty slot, while Poster.imageNum is
    /// 0-based with −1 for empty.
    /// </summary>
    public void PosterReset() {
        for (int i = 0; i < posters.Length; i++) {
			if (data.posters[i] != 0) {
                posters[i].SetTexture(pc.item[1].item[data.posters[i] - 1].tex);
                posters[i].imageNum = data.posters[i] - 1;
            } else {
                posters[i].SetTexture(null);
                posters[i].imageNum = -1;
            }
        }
    }
    /// <summary>
    /// Slot 0 shows the pillow in use. The other owned pillows fill slots 1 onward in shop order,
    /// and the remaining slots are hidden.
    /// </summary>
    public void PillowReset() {
        pillows[0].SetActive(data.pillow != 0);
        if (data.pillow != 0)
            PillowTex (data.pillowBack);

        var g = 0;
		for (int i = 0; i < data.shop [0].items.Length; i++) {
			if (data.shop [0].items [i].stat && data.pillow - 1 != i) {
				g++;
				pillows [g].SetActive (true);
				pillows [g].GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", pillowTex [i]);
			}
		}
		for (int i = g + 1; i < pillows.Length; i++)
			pillows [i].SetActive (false);
    }
    /// <summary>
    /// Turning to the back side requires more than 24 hours of use on that pillow; turning back to
    /// the front is always allowed.
    /// </summary>
    public void PillowRotate() {
        if (!data.pillowBack && data.pillowTimer[data.pillow - 1] <= 86400)
            Error(GetText(104) + Space() + TextTimer(86400 - data.pillowTimer[data.pillow - 1]));
        else
            PillowTex(!data.pillowBack);
    }

    public void PillowTex(bool v) {
        if (v)
            pillows[0].GetComponent<MeshRenderer>().material.SetTexture("_MainTex", pillowTex[data.pillow - 1 + pillowTex.Length / 2]);
        else
            pillows[0].GetComponent<MeshRenderer>().material.SetTexture("_MainTex", pillowTex[data.pillow - 1]);
        data.pillowBack = v;
    }

    public void PillowRemove()
    {
        data.pillow = 0;
        PillowReset();
    }

    /// <summary>
    /// Enters figure placement for figure v and moves the camera to a fixed view, starting at the
    /// slot that already holds that figure or at slot 0. −1 leaves the mode and resets the camera.
    /// </summary>
    public void FiguresMode(int v) 
	{
		cFigure = v;
		if (v > -1) {
			for (int i = 0; i < figures.Length; i++) 
			{
				if (figures [i].num == v)
					cFigurePlace = i;
			}
			if (cFigurePlace == -1 || cFigurePlace > figures.Length)
					cFigurePlace = 0;
			CameraCont.use.custom = new Vector3(-4, 1, -11);
			FigurePlaceNext (0);
		} else {
			CameraCont.use.custom = Vector3.zero;
			cFigurePlace = -1;
		}
	}

	/// <summary>
	/// Moves the preview by v slots and cancels the figure in every other slot.
	/// </summary>
	public void FigurePlaceNext (int v) 
	{
		cFigurePlace += v;
		for (int i = 0; i < figures.Length; i++)
		{
			if (i != cFigurePlace)
				figures [i].CancelFigure (cFigure);
		}
		figures [cFigurePlace].SetFigure (cFigure);
	}

	/// <summary>
	/// data.figures is 1-based per slot, so 0 gives SetFigure(−1).
	/// </summary>
	public void FiguresReset () 
	{
		for (int i = 0; i < figures.Length; i++)
		{
			figures [i].SetFigure (data.figures [i] - 1);
			figures [i].ResetOld ();
		}
	}

	public void FiguresApply()
	{
		for (int i = 0; i < figures.Length; i++) 
		{
			data.figures [i] = figures [i].num + 1;
			figures [i].ResetOld ();
		}
		FiguresMode (-1);
	}

	public void Cat () {
		if (!data.cat)
			BuyProduct (5);
		else {
			EventStart (11);
            selectName = 2;
        }
    }

	/// <summary>
	/// Shows the delivery status if the aquarium is ordered, shows it if owned, and otherwise buys
	/// shop item (4, 0).
	/// </summary>
	public void BuyAquarium () {
		if (data.shop [4].items [0].order) {
			StartCoroutine (ResetText (1));
            helpText [0] = GetText (106);
            helpText [1] = pc.OrderText(230, (float)data.shop[4].items[0].timer);
        } else if (data.shop [4].items [0].stat)
			aquarium.SetActive (true);
		else {
			StartCoroutine (ResetText (1));
			pc.Buy (4, 0);
		}
	}

	public void BuyProduct (int v) => Purchaser.use.BuyProductID (v);

	/// <summary>
	/// With reload set, the reward is queued in data.d, saved and applied by Start after a reload;
	/// a cat is not queued twice. For 1 and 9, outside the editor, there is no reload. Without
	/// reload, the reward is applied directly.
	/// </summary>
	public void Donate (int v, bool reload) {
		if (reload) {
			if ((v == 6 && !data.cat) || v != 6) {
		        data.d = v;
		        OnApplicationQuit();
				save = false;
				if (v != 1 && v != 9 || Application.isEditor)
					Application.LoadLevel(0);
			}
		} else {
			// Reward 1: one hour of speed time, +1 to state 0, +5 to state 1 and 25 money. Reward
			// 9: 10 money.
			if (v == 1) {
				data.speedTime += 3600;
				StartCoroutine (player.PlusStates (0, 1));
				StartCoroutine (player.PlusStates (1, 5));
				StartCoroutine (Purchase (-25));
                SpeedInfo(178);
				helpText [1] += "\n" + string.Format (GetText (192), GetText (15), "5%") + "\n" + string.Format (GetText (192), GetText (14), "1%") + "\n" + string.Format (GetText (203), "25");
			} else if (v == 9) {
				helpText [0] = GetText (106);
				helpText [1] = string.Format (GetText(203), 10);
				StartCoroutine (Purchase (-10));
			} else {
				if (loaded)
					helpText [0] = GetText (172);
		        // Rewards 2 and 3 add nootrops; 4, 5, 10 and 11 add money; 6 adopts the cat; 7
		        // revives and 8 also grants infinite revives.
		        if (v < 4) {
					if (v == 2)
						data.nootrop += 3;
					else if (v == 3)
						data.nootrop += 10;

					helpText [1] = GetText (187);
				} else if (v < 6 || v == 10 || v == 11) {
					if (v == 4)
						StartCoroutine (Purchase (-15000));
					else if (v == 5)
						StartCoroutine (Purchase (-50000));
                    else if (v == 10)
                        StartCoroutine(Purchase(-2000));
                    else if (v == 11)
                        StartCoroutine(Purchase(-5000));
                    helpText [1] = GetText (173);
				} else if (v == 6 && !data.cat) {
					data.cat = true;
					data.catName = GetText(183);
					catObject.gameObject.SetActive(true);
					helpText [1] = GetText (200);
				} else if (v < 9) {
					if (v == 8)
						data.infRevive = true;
					Revil ();
				}
                Purchaser.use.InitializePurchasing(true);
		    }
		}
	}

    public void MoneyCheat() => data.money += 500;

    public void PlusDayCheat() {
        // Steps the stored day back by one and reloads.
        TimeCont.use.time[1]--;
        OnApplicationQuit();
        Application.LoadLevel(0);
    }

    public void IgnorePause(bool v) => ignorePause = v;

    /// <summary>
    /// With no speed time running, the coffee plays an ad for reward 1. Otherwise it offers an ad
    /// for reward 9 beside the speed info.
    /// </summary>
    public void Coffee() {
        if (data.speedTime <= 0) {
            ShowAd(1);
        } else {
            SpeedInfo(186);
            windowSize = 5;
            bigOptionButton = true;
            helpTextOption = new ChildEvent[2];
            helpTextOption[1] = defaultOption[0];
            helpTextOption[0] = CreateButton(GetText(188) + Space() + "10₽", 0, "ShowAd", 9);
            backButton = true;
        }
    }

    public void AdInitialize() => Advertisement.Initialize("YOUR_GAME_ID");

    /// <summary>
    /// Queues the reward through Donate with reload before showing the ad. When ads are not ready,
    /// it re-initializes and shows an error.
    /// </summary>
    public void ShowAd(int v) {
        if (Advertisement.IsReady()) {
            Donate(v, true);
            Advertisement.Show();
        } else {
            AdInitialize();
            Error("Not initialized.\nPlease try again.");
        }
    }

    /// <summary>
    /// Advances to the next tutorial step. Step 0 also shows the player name field.
    /// </summary>
    public void Tutorial () {
        tutorialNum++;
        if (tutorialNum == 0)
            selectName = 1;
        else
            selectName = 0;
        tutorial[tutorialNum].Start();
    }

    public void TutorialEnd () {
        ResetText();
        tutorialNum = -1;
    }

    /// <summary>
    /// Flag that stays true for one frame after a button click, for other scripts to poll through
    /// GetButtonClick.
    /// </summary>
    public IEnumerator ButtonClick () {
        buttonClick = true;
        yield return new WaitForEndOfFrame ();
		buttonClick = false;
	}

    public bool GetButtonClick () => buttonClick;

    /// <summary>
    /// Toggles the music and persists the choice, which Start reads on the next launch.
    /// </summary>
    public void Sound () {
        if (a.isPlaying) {
            a.Pause();
            PlayerPrefs.SetInt("sound", 0);
        } else {
            a.Play();
            PlayerPrefs.SetInt("sound", 1);
        }
    }

    /// <summary>
    /// Builds the language submenu from the assets under Resources/Language. Each entry sends
    /// SetLanguage with its index.
    /// </summary>
    public void GetLanguages()
    {
        var v = Resources.LoadAll("Language");
        menuButtons[0].submenu[2].submenu = new Action[v.Length];
        for (int i = 0; i < v.Length; i++)
        {
            menuButtons[0].submenu[2].submenu[i] = new Action();
            menuButtons[0].submenu[2].submenu[i].name = v[i].name;
            menuButtons[0].submenu[2].submenu[i].message = "SetLanguage";
            menuButtons[0].submenu[2].submenu[i].messageNum = i;

            if (v[i].name == "Русский")
                menuButtons[0].submenu[2].submenu[i].font = fonts[0];
        }
    }

    /// <summary>
    /// Stores the chosen language name, saves and reloads the scene so every text is rebuilt.
    /// </summary>
    public void SetLanguage (int v) {
        PlayerPrefs.SetString("lang", menuButtons[0].submenu[2].submenu[v].name);
        Localization.use.ResetPath();
        OnApplicationQuit();
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Fills the version into the about text while keeping a literal {0} placeholder for a later
    /// format.
    /// </summary>
    public void About () => actionEvents[1].@event.text = string.Format(actionEvents[1].@event.text, "{0}", Application.version);

    /// <summary>
    /// Mode 0 uploads the save when logged in. Modes 1 to 3 open the register, login or
    /// change-password form. Mode 4 submits that form. Mode 5 logs out.
    /// </summary>
    public IEnumerator Sync(int v) {
		if (v == 0) {
			// csync blocks overlapping uploads and is held for one extra second after the reply.
			if (CheckSync() && !csync) {
				Debug.Log ("syncing");
				csync = true;
                Save();
                // Sends the credentials with the saved JSON, the stored date and the assembly-info
                // string. On success the reply is kept in syncLog[2].
                using var swww = new WWW(String.Format(server + "set.php?log={0}&pass={1}&s1={2}&s2={3}&s3={4}", Uri.EscapeDataString(syncLog [0]), Uri.EscapeDataString(syncLog [1]), Uri.EscapeDataString(PlayerPrefs.GetString("pl")), Uri.EscapeDataString(PlayerPrefs.GetString("date")), Uri.EscapeDataString(PlayerPrefs.GetString("assembly-info"))));
                yield return swww;
                if (string.IsNullOrEmpty(swww.error))
				    syncLog[2] = swww.text;
                yield return new WaitForSeconds (1);
				csync = false;
			}
		} else if (v > 0 && v < 4) {
			// The change-password form keeps the current credentials, while register and login
			// start from empty ones. selectName becomes 3, 4 or 5 for the form fields.
			if (v == 3) {
				actionEvents [14].@event.nameNum = 266;
				actionEvents [14].@event.textNum = 272;
			} else {
				syncLog = new string [] {string.Empty, string.Empty, string.Empty, string.Empty};
				actionEvents [14].@event.name = string.Empty;
				actionEvents [14].@event.nameNum = 266 + v;
			}
			EventStart (14);
			bigOptionButton = false;
			helpTextOption = new ChildEvent [1];
			helpTextOption [0] = CreateButton (string.Empty, 3, "Sync", 4);
			selectName = 2 + v;
		} else if (v == 4) {
			// Submits when credentials exist or the register form has a login. Registration and
			// password change store the server's reply as the new password.
			if (CheckSync () || (selectName == 3 && syncLog [0] != string.Empty)) {
				var oldsn = selectName;
				selectName = 0;
                string url = null;
				if (oldsn == 3)
					url = server + "reg.php?log=" + Uri.EscapeDataString(syncLog [0]);
				else if (oldsn == 4 || oldsn == 0)
					url = String.Format(server + "getNum.php?log={0}&pass={1}", Uri.EscapeDataString(syncLog [0]), Uri.EscapeDataString(syncLog [1]));
				else if (oldsn == 5)
					url = String.Format(server + "chpass.php?log={0}&pass={1}&npass={2}", Uri.EscapeDataString(syncLog [0]), Uri.EscapeDataString(syncLog [1]), Uri.EscapeDataString(syncLog [3]));
                    url += "&t=" + UnityEngine.Random.value;
                www = new WWW(url);
                Debug.Log("www " + oldsn);
                if (www != null) {
                    yield return www;
                    if (www != null && string.IsNullOrEmpty(www.error))
                    {
                        bool error = false;
                        // A "logerror" reply wipes the stored credentials; "userexists" only shows
                        // an error.
                        if (www.text == "logerror")
                        {
                            error = true;
                            syncLog = new string [] {string.Empty, string.Empty, string.Empty, string.Empty};
                            Error(GetText(275));
                        }
                        else if (oldsn == 3 || oldsn == 5)
                        {
                            if (www.text == "userexists")
                            {
                                error = true;
                                Error(GetText(274));
                            }
                            else
                                syncLog[1] = www.text;
                        }

                        // On success it shows the logged-in event, then a frame later closes the
                        // second menu level.
                        if (!error && CheckSync())
                        {
                            actionEvents[14].@event.nameNum = 266;
                            actionEvents[14].@event.textNum = 0;
                            actionEvents[14].@event.text = string.Format(GetText(277), syncLog[0]) + "\n" + GetText(273);
                            EventStart(14);
                            yield return new WaitForEndOfFrame();
                            submenu2 = -1;
                        }
                    }
                    else
                        Error(GetText(276));
                }
            }
		} else if (v == 5) {
			syncLog = new string [] {string.Empty, string.Empty, string.Empty, string.Empty};
			Back ();
		}
	}
	public void SynchronizationMenu () => menuButtons[0].submenu[4].hide = false;

    /// <summary>
    /// Logged in means syncLog has a non-empty login and password.
    /// </summary>
    public bool CheckSync() => syncLog != null && syncLog.Length !=0 && syncLog[0] != string.Empty && syncLog[1] != string.Empty;

    public void OnDisable () => OnApplicationQuit ();

	/// <summary>
	/// Pausing saves. Resuming reloads the scene, so offline time is applied by Start again, unless
	/// ignorePause is set or the scene has only just loaded.
	/// </summary>
	public void OnApplicationPause(bool v) {
		if(v) {
			OnApplicationQuit();
            cSave = false;
        } else {
			if (Time.timeSinceLevelLoad > Time.deltaTime && !ignorePause)
				Application.LoadLevel(Application.loadedLevelName);
		}
	}

    /// <summary>
    /// Zeroes state 0, saves and reloads.
    /// </summary>
    public void Kill () {
        player.states[0].current = 0;
        OnApplicationQuit();
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Saves at most once per frame, only with a live, enabled player and more than 0.5 s after
    /// load. In auto mode with no action, action 3 is chosen if state 1 is below state 2 or a
    /// pillow is in use, otherwise action 2.
    /// </summary>
    public void OnApplicationQuit () {
        if (!cSave && player != null && use != null && player.enabled && Time.timeSinceLevelLoad > 0.5f) {
            if (player.cAction2 == 0 && data.autoMode) {
                if (player.states[1].current < player.states[2].current || data.pillow != 0)
                    player.cAction2 = 3;
                else
                    player.cAction2 = 2;
            }
            PlayerPrefs.SetString("version", Application.version);
            Save();
			if (push && !player.dead)
				Push (2);
			cSave = true;
		}
	}

	/// <summary>
	/// Applies any unfinished Purchase amount immediately, so money is never lost when the
	/// animation is cut short. It then copies the player states and action into data before
	/// serializing.
	/// </summary>
	public void Save() {
		if (cPurchase != 0) {
            data.money -= cPurchase;
            cPurchase = 0;
        }
		for (var i = 0; i < player.states.Length; i++)
			data.states [i] = (float)player.states [i].current;
		data.action = player.cAction2;
        PlayerPrefs.SetString("pl", JsonUtility.ToJson(data));

        string s = null;
		// Writes four characters' worth of values per product: its save value, then three random
		// values below the product count.
		for (int i = 0; i < Purchaser.use.products.Length * 4; i++) {
			if (i % 4 == 0 || i == 0)
				s += Purchaser.use.products [i / 4].save;
			else
				s += UnityEngine.Random.Range (0, Purchaser.use.products.Length);
		}
        
        if (syncLog != null && syncLog.Length > 3)
            PlayerPrefs.SetString("sync", syncLog[0] + ";" + syncLog[1] + ";" + syncLog[2] + ";" + syncLog[3]);

        PlayerPrefs.SetString("assembly-info", s);

        TimeCont.use.SaveDate ();
    }

    /// <summary>
    /// Toggles push notifications and persists the setting.
    /// </summary>
    public void ActivePush () {
        push = !push;
        if (push) {
            Push(1);
            PlayerPrefs.SetInt("push", 1);
        } else
            PlayerPrefs.SetInt("push", 0);
    }

	/// <summary>
	/// Halves the player's money. A notice is shown only when no event is in progress.
	/// </summary>
	public void TimeMachine () { 
		if (!player.dead) {
			if (data.cEvent == 0) {
				StartCoroutine(ResetText(1));
				helpText[0] = GetText(263);
				helpText[1] = GetText(264);
			}
			StartCoroutine (Purchase (-data.money / 2));
		}
	}

	/// <summary>
	/// Encrypts the UTF-16 bytes of v with DES using key and iv, and returns Base64.
	/// </summary>
	public string Crypt (string v) {
		byte[] b = System.Text.Encoding.Unicode.GetBytes(v);
		return Convert.ToBase64String (DES.Create ().CreateEncryptor(key, iv).TransformFinalBlock (b, 0, b.Length));
	}

	/// <summary>
	/// Reverses Crypt: decodes the Base64, decrypts with DES and reads the bytes as UTF-16.
	/// </summary>
	public string Decrypt (string v) {
		byte[] b = Convert.FromBase64String (v);
		return System.Text.Encoding.Unicode.GetString(DES.Create ().CreateDecryptor(key, iv).TransformFinalBlock (b, 0, b.Length));
	}

    /// <summary>
    /// Mode 2 schedules notifications from the current states, mode 3 cancels them all, and mode 1
    /// does nothing.
    /// </summary>
    public void Push(int v) {
        if (v == 1)
            return;
        else if(v == 2) {
            float timeLeft = 0;
            float minTimeLeft = 0;
            // States with a positive coof run out after current/coof seconds, and the soonest of
            // these is kept. The others get a notice when they would reach their limit.
            for (int i = 0; i < player.states.Length; i++) {
                if (player.states[i].coof > 0) {
                    timeLeft = (float)(player.states[i].current / player.states[i].coof);
                    if (timeLeft < minTimeLeft || minTimeLeft == 0)
                        minTimeLeft = timeLeft;
                } else {
                    timeLeft = (float)((player.states [i].GetLimit() - player.states [i].current) / -player.states [i].coof);
                    if(timeLeft > 0)
                        SetPush((int)timeLeft, GetText(player.states[i].nameNum) + ": " + GetText(25));
                }
            }
            // Warnings 15 minutes, 1 hour, 2 hours and 3 hours before the soonest run-out, each
            // only if there is time for it. For example, 5000 s left schedules warnings at 4100 s
            // and 1400 s.
            var warnTimes = new float[] { 900, 3600, 7200, 10800 };
            foreach(var warnTime in warnTimes) {
                if (minTimeLeft > warnTime)
                    SetPush((int)(minTimeLeft - warnTime), string.Format(GetText(218), TextTimer(warnTime)));
            }
            SetPush((int)minTimeLeft, GetText(101));

            // Delivery notices are only scheduled when they arrive before that run-out.
            if (data.eat.order && data.eat.timer > 0 && data.eat.timer < minTimeLeft)
                SetPush((int)data.eat.timer, string.Format(GetText(108), GetText(pc.co.actions[2].actions[data.cEat].nameNum).Split(' ')[0]));

            for (int i = 0; i < data.shop.Length; i++) {
                for (int j = 0; j < data.shop[i].items.Length; j++) {
                    if (data.shop[i].items[j].order && data.shop[i].items[j].timer > 0 && data.shop[i].items[j].timer < minTimeLeft)
                        SetPush((int)data.shop[i].items[j].timer, string.Format(GetText(108), GetText(pc.item[i].item[j].nameNum)));
                }
            }

            if (data.speedTime > 0)
                SetPush((int)data.speedTime, GetText(225));
        } else if (v == 3) {
			NotificationManager.CancelAll ();
		}
	}

    /// <summary>
    /// Schedules a local notification s seconds from now with the app icon.
    /// </summary>
    public void SetPush(int s, string t) {
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(s), "Your Life", t, new Color(0, 0.6f, 1), NotificationIcon.Message);
        Debug.Log("Push: " + t + "\nTime: " + s);
    }

    public void Quit () => Application.Quit ();
}

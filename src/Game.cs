/*
 * Main registers two scene builders with Host and then runs it. Each builder creates objects
 * through small helpers and fills the public fields that the components read at run time.
 * MainScene wires the Cont object first, because many later objects keep it or its game object as
 * a message target, and it ends by giving Cont its starting GameData. Many arrays built here are
 * matched by index in other classes, so their order is part of the contract.
 */
using UnityEngine;
using System;

// The start: builds the objects of the two scenes, as Unity's scene files would, and runs the text host.
public static class Game {
	/// <summary>
	/// Scenes must be registered before Host.Run, which is handed the command-line arguments and
	/// Console.In.
	/// </summary>
	public static void Main (string[] args) {
		Scenes ();
		Host.Run (args, Console.In);
	}

	public static void Scenes () {
		// Each builder is passed as a delegate, so none of its objects are created at this point.
		Host.AddScene ("Loading", LoadingScene);
		Host.AddScene ("Main", MainScene);
	}

	/// <summary>
	/// When the SYNC_SERVER environment variable is set, it replaces the address the component
	/// already holds. Only a missing variable (null) falls back to v.
	/// </summary>
	static string Server (string v) => Environment.GetEnvironmentVariable ("SYNC_SERVER") ?? v;

	static void LoadingScene () {
		new GameObject ("Localization").AddComponent<Localization> ();
		var l = new GameObject ("Loading").AddComponent<Loading> ();
		l.lText = l.gameObject.AddComponent<TextMesh> ();
		l.lText.text = "Loading";
		// Two of these keys are read in the code here: TimeCont parses date, and Purchaser parses
		// assembly-info.
		l.saves = new[] { "pl", "date", "assembly-info" };
		l.server = Server (l.server);
	}

	/// <summary>
	/// Creates a named object, optionally parented, and sets its active state. Passing false is how
	/// the bag starts hidden.
	/// </summary>
	static GameObject Obj (string name, Transform parent = null, bool active = true) {
		var g = new GameObject (name);
		if (parent != null)
			g.transform.SetParent (parent);
		g.SetActive (active);
		return g;
	}

	/// <summary>
	/// Returns the new component rather than the object, so callers reach the object through
	/// .gameObject.
	/// </summary>
	static T Add<T> (string name, Transform parent = null) where T : Component => Obj (name, parent).AddComponent<T> ();

	/// <summary>
	/// Calls f with each index from 0 to n-1 in order, and n 0 gives an empty array. For example,
	/// Make (3, i =&gt; 14 + i) yields 14, 15, 16.
	/// </summary>
	static T[] Make<T> (int n, Func<int, T> f) {
		var r = new T[n];
		for (int i = 0; i < n; i++)
			r [i] = f (i);
		return r;
	}

	static Texture Tex (string n) => new Texture { name = n };

	static Sprite Spr (string n) => new Sprite { name = n };

	/// <summary>
	/// Fields outside these four keep Action's initial values: hide false, nextSelect 0 and
	/// eventsNum 0.
	/// </summary>
	static T Act<T> (int nameNum, string message, int messageNum = 0, GameObject controller = null) where T : Action, new() =>
		new T { nameNum = nameNum, message = message, messageNum = messageNum, controller = controller };

	static Action Act (int nameNum, string message, int messageNum = 0, GameObject controller = null) => Act<Action> (nameNum, message, messageNum, controller);

	/// <summary>
	/// actions is a params array, so a call with no nested actions gets an empty array.
	/// ClickObject.Choose reads that as "no submenu".
	/// </summary>
	static MainActions MainAct (int nameNum, string message, int messageNum = 0, GameObject controller = null, params Action[] actions) {
		var r = Act<MainActions> (nameNum, message, messageNum, controller);
		r.actions = actions;
		return r;
	}

	/// <summary>
	/// nextSelect becomes 1 only when nested actions are supplied. For example, the entry with four
	/// Sync actions gets 1, and Sound gets 0.
	/// </summary>
	static SubmenuAction Submenu (int nameNum, string message, int messageNum = 0, params Action[] submenu) {
		var r = Act<SubmenuAction> (nameNum, message, messageNum);
		r.submenu = submenu;
		r.nextSelect = submenu.Length > 0 ? 1 : 0;
		return r;
	}

	/// <summary>
	/// The answer number is also stored as text, or as an empty string for 0. For example, answer 4
	/// gives answerNum 4 and answer "4". mood fills minusMoodPercent.
	/// </summary>
	static ChildEvent Answer (int nameNum, string message, int messageNum = 0, int money = 0, int mood = 0, int answer = 0) =>
		new ChildEvent { nameNum = nameNum, message = message, messageNum = messageNum, money = money, minusMoodPercent = mood, answerNum = answer, answer = answer != 0 ? "" + answer : "" };

	static T Dialog<T> (int nameNum, int textNum, params ChildEvent[] answer) where T : MainEvent, new() =>
		new T { nameNum = nameNum, textNum = textNum, answer = answer };

	static MainEvent Dialog (int nameNum, int textNum, params ChildEvent[] answer) => Dialog<MainEvent> (nameNum, textNum, answer);

	static MainEventWithConditions DailyEvent (int nameNum, int textNum, int minMoney, float minAllTime, int condition, bool door, params ChildEvent[] answer) {
		var r = Dialog<MainEventWithConditions> (nameNum, textNum, answer);
		r.minMoney = minMoney;
		r.minAllTime = minAllTime;
		r.additionCondition = condition;
		r.door = door;
		return r;
	}

	/// <summary>
	/// Tex is called even when tex is null, so every item gets a Texture object, and its name may
	/// be null.
	/// </summary>
	static ShopItem Goods (int nameNum, int price, string tex = null) => new ShopItem { nameNum = nameNum, price = price, tex = Tex (tex) };

	/// <summary>
	/// Ok is a property, so each use builds a fresh ChildEvent instead of sharing one instance.
	/// </summary>
	static ChildEvent Ok => Answer (3, "ResetText");

	static void MainScene () {
		// Cont, EventsCont and the AudioSource share one object. Messages sent to go, which is the
		// controller of many actions below, reach every component on it.
		var cont = Add<Cont> ("Cont");
		var go = cont.gameObject;
		var ev = go.AddComponent<EventsCont> ();
		cont.a = go.AddComponent<AudioSource> ();
		cont.server = Server (cont.server);
		Add<TimeCont> ("Time");
		var pu = Add<Purchaser> ("Purchaser");
		var ids = new[] { "nootropics3", "nootropics10", "money15000", "money50000", "revive", "cat", "revive.infinite", "money2000", "money5000" };
		var donate = new[] { 2, 3, 4, 5, 7, 6, 8, 10, 11 };
		// ids, donate and kept line up by index, but donateNum comes from donate rather than i, so
		// product 4 reports 7. Only indices 5 and 6 are kept products, which count purchases in
		// save and can be restored by GetProduct.
		pu.products = Make (9, i => new Product { name = "com.lifesim." + ids [i], donateNum = donate [i], kept = i == 5 || i == 6 });

		var room = Obj ("Room").transform;
		cont.door = Add<Door> ("Door", room);
		cont.door.transform.localPosition = new Vector3 (3, 0, 0);
		cont.windowRenderer = Add<MeshRenderer> ("Window", room);
		cont.windowRenderer.gameObject.AddComponent<Window> ();
		cont.cloud = Add<MeshRenderer> ("Clouds", room);
		cont.lTurn = Add<lampTurn> ("Lamp", room);
		cont.lTurn.l = cont.lTurn.gameObject.AddComponent<Light> ();
		// Builds two time-of-day entries. Index 0 gets a white directional colour, the Sun light
		// and the day material, and index 1 gets gray, Moon and night. Both get hours (9, 16).
		cont.times = Make (2, i => new Times {
			hours = new Vector2 (9, 16), lights = new[] { Add<Light> (i == 0 ? "Sun" : "Moon", room) }, objs = new GameObject[0],
			dirLight = i == 0 ? Color.white : Color.gray, guiColor = Color.white, winMaterial = new Material { name = i == 0 ? "day" : "night" } });
		cont.cTime = -1;
		cont.highLevelGraphics = new[] { Obj ("Shadows", room) };
		cont.otherLevelGraphics = new[] { Obj ("SimpleShadows", room) };

		var cam = Add<Camera> ("Camera");
		cam.transform.position = new Vector3 (0, 1, -10);
		cam.gameObject.AddComponent<CameraCont> ();
		cont.nightVision = cam.gameObject.AddComponent<NightVision> ();
		cont.nightVisionLight = Add<Light> ("NightVisionLight", cam.transform);

		var p = cont.player = Add<Player> ("Player");
		// States 0 to 2 get name ids 14, 15 and 16. Their order matches data.states and the three
		// components of each rates row.
		p.states = Make (3, i => new State { nameNum = 14 + i, tex = Tex (new[] { "satiety", "energy", "mood" } [i]) });
		// Player.Live picks the row by cAction2 and subtracts each component per second, so a
		// negative component raises that state. Row 2 raises mood by 4 per second, and row 3
		// raises energy by 4.
		p.rates = new[] { new Vector3 (1, 1, 1), new Vector3 (1.5f, 1.5f, 2), new Vector3 (1, 1, -4), new Vector3 (0.5f, -4, 0.5f) };
		// Uses the same numbering as rates, so slot 0 stays null for no activity. DisableAction
		// also passes null to SetAction.
		p.activities = new[] { null, new Action { nameNum = 146, aboutNum = 151 }, new Action { nameNum = 147, aboutNum = 152 }, new Action { nameNum = 153, aboutNum = 154 } };
		// Player.Eat indexes this by data.cEat and adds that percent of the state limit. For
		// example, 40 adds 103680 of 259200.
		p.eatPercent = new[] { 40, 60, 15, 30, 5 };
		// Money per second while activity 1 runs, before the multipliers applied in Player.Live.
		p.salary = 0.05f;
		p.eatSprite = Add<SpriteRenderer> ("EatSprite", p.transform);
		p.eatSprite.gameObject.SetActive (false);
		p.spice = Spr ("spice");
		p.arm = new[] { Obj ("ArmLeft", p.transform), Obj ("ArmRight", p.transform) };
		var pgo = p.gameObject;

		var pc = cont.pc = Add<PC> ("PC");
		pc.co = pc.gameObject.AddComponent<ClickObject> ();
		// The menu starts closed, because ClickObject treats enabled as open.
		pc.co.enabled = false;
		// Order matters here. PC.OnGUI titles the shop with index 3's name, and PC.Update hides
		// index 4 unless data.spice is set. Entry 2 sends nothing itself; its four EatSelect
		// entries get name ids 242, 244, 246 and 248 and messageNum 0 to 3.
		pc.co.actions = new[] {
			MainAct (146, "Activity", 1, pgo), MainAct (147, "Activity", 2, pgo),
			MainAct (148, "", 0, null, Make (4, i => new Action { nameNum = 242 + i * 2, aboutNum = 243 + i * 2, message = "EatSelect", messageNum = i, controller = go })),
			MainAct (150, "OpenShop"), MainAct (70, "UseSpice", 0, go) };
		cont.eatPrices = new[] { 300, 500, 50, 150 };
		cont.eatObj = Make (4, i => Add<SpriteRenderer> ("Food" + (i + 1), room).gameObject);
		foreach (var f in cont.eatObj) {
			f.GetComponent<SpriteRenderer> ().sprite = Spr (f.name);
			f.SetActive (false);
		}
		cont.eatBag = Obj ("Bag", room, false);
		// Creates five categories, each with its index c used in PC.Select. Category 1 holds the
		// goods whose tex Poster displays, category 2 those whose cUse multiplies salary, category
		// 3 figures and category 4 the aquarium. leadTime is copied into an item's timer when it
		// is ordered.
		pc.item = new[] {
			new ShopList { nameNum = 159, leadTime = 86400, item = new[] { Goods (163, 1000), Goods (164, 1500) } },
			new ShopList { nameNum = 160, leadTime = 43200, item = new[] { Goods (165, 300, "space"), Goods (166, 400, "sea"), Goods (167, 500, "city") } },
			new ShopList { nameNum = 161, leadTime = 172800, item = new[] { Goods (168, 5000), Goods (169, 20000) } },
			new ShopList { nameNum = 162, leadTime = 86400, item = new[] { Goods (170, 0), Goods (171, 800), Goods (179, 1200) } },
			new ShopList { nameNum = 158, leadTime = 259200, item = new[] { Goods (158, 10000) } } };

		var b = cont.bed = Add<bed> ("Bed");
		b.co = b.gameObject.AddComponent<ClickObject> ();
		b.co.enabled = false;
		cont.pillows = Make (3, i => Add<MeshRenderer> (i == 0 ? "PillowOnBed" : "Pillow" + i, room).gameObject);
		// Indices 0 to 3 give pillow1, pillow2, pillow1back and pillow2back.
		cont.pillowTex = Make (4, i => Tex ("pillow" + (i % 2 + 1) + (i < 2 ? "" : "back")));
		cont.pillowArm = Add<MeshRenderer> ("PillowInArms", p.transform).gameObject;
		cont.pillowArm.SetActive (false);
		var pg = Add<PillowsGroup> ("Pillows", room);
		pg.gameObject.AddComponent<ClickObject> ().enabled = false;
		pg.targetGUI = pg.transform;
		pg.Reset ();
		// bed.Update hides indices 1 and 2 while data.pillow is 0, so PillowRotate and
		// PillowRemove must keep these positions. ObjectAnswer is sent to the pillows group
		// object.
		b.co.actions = new[] { MainAct (153, "Activity", 3, pgo), MainAct (155, "PillowRotate", 0, go), MainAct (156, "PillowRemove", 0, go), MainAct (157, "ObjectAnswer", 0, pg.gameObject) };

		cont.posters = Make (3, i => Add<MeshRenderer> ("Poster" + (i + 1), room).gameObject.AddComponent<Poster> ());
		cont.figures = Make (3, i => Add<SpriteRenderer> ("Figure" + (i + 1), room).gameObject.AddComponent<Figure> ());
		cont.figureSprites = Make (3, i => Spr ("figure" + (i + 1)));
		cont.aquarium = Obj ("Aquarium", room);
		var shelf = Add<ClickObject> ("Shelf", room);
		shelf.enabled = false;
		shelf.actions = new[] { MainAct (158, "BuyAquarium", 0, go) };
		cont.catObject = Add<cat> ("Cat", room);
		var coffee = Add<ClickObject> ("CoffeeMachine", room);
		coffee.enabled = false;
		coffee.actions = new[] { MainAct (180, "Coffee", 0, go) };
		cont.specialObjects = new[] { Obj ("Pumpkin", room), Obj ("NewYearTree", room), coffee.gameObject };

		cont.skin = new GUISkin ();
		cont.skinTr = new GUISkin ();
		cont.fonts = Make (3, i => new Font { name = "font" + i });
		cont.guiTex = Make (17, i => Tex (new[] { "", "<", ">", "", "", "", "action", "order", "snow", "knock", "loan", "summer", "winter", "clouds", "window", "money", "speed" } [i]));
		cont.helpText = new[] { "", "" };
		cont.orientations = new[] { ScreenOrientation.AutoRotation, ScreenOrientation.Portrait, ScreenOrientation.LandscapeLeft };
		cont.whatsNew = "Новое в этой версии:{0}синхронизация сохранений, кофемашина и новые события.";
		cont.defaultOption = new[] { Answer (81, "ResetText") };
		cont.tutorial = new[] { Dialog (112, 113, Answer (114, "Tutorial")), Dialog (115, 116, Answer (114, "Tutorial")), Dialog (117, 118, Answer (119, "TutorialEnd")) };

		// Entries with nextSelect 1 list a submenu, and the others carry a message directly. In
		// the third entry, the BuyProduct numbers run 0 to 8 like pu.products and skip 4. That
		// slot holds a GetProduct action sent to the Purchaser's object.
		cont.menuButtons = new[] {
			new MenuAction { nameNum = 31, nextSelect = 1, submenu = new[] {
				Submenu (40, "Sound"), Submenu (41, "SelectName"), Submenu (42, "GetLanguages", 0, new Action[0]), Submenu (43, "AutoMode"),
				Submenu (266, "", 0, Act (267, "Sync", 1), Act (268, "Sync", 2), Act (47, "Sync", 3), Act (48, "Sync", 5)),
				Submenu (44, "", 0, Act (45, "ActivePush"), Act (0, "ChangeGraphics"), Act (0, "ChangeOrientation", 1)) } },
			new MenuAction { nameNum = 32, message = "Stat" },
			new MenuAction { nameNum = 33, nextSelect = 1, eventsNum = 7, submenu = new[] {
				Submenu (49, "BuyProduct", 0), Submenu (50, "BuyProduct", 1), Submenu (51, "BuyProduct", 2), Submenu (52, "BuyProduct", 3),
				Act<SubmenuAction> (53, "GetProduct", 0, pu.gameObject), Submenu (54, "BuyProduct", 5), Submenu (55, "BuyProduct", 6), Submenu (56, "BuyProduct", 7), Submenu (57, "BuyProduct", 8) } },
			new MenuAction { nameNum = 34, message = "About", eventsNum = 1 },
			new MenuAction { nameNum = 35, nextSelect = 1, submenu = new[] {
				Submenu (59, "MoneyCheat"), Submenu (60, "PlusDayCheat"), Submenu (62, "ChangeDay"), Submenu (63, "Kill"), Submenu (263, "TimeMachine") } },
			new MenuAction { nameNum = 36, nextSelect = 1, submenu = new[] { Submenu (64, "OpenSite", 1), Submenu (66, "OpenSite", 3), Submenu (83, "OpenSite", 4) } },
			new MenuAction { nameNum = 37, message = "OpenSite", messageNum = 2 },
			new MenuAction { nameNum = 38, message = "Reset" },
			new MenuAction { nameNum = 39, message = "Quit" } };
		// Patched after construction. GetLanguages gets nextSelect 1 despite its empty list, the
		// entry with the Sync actions is hidden, SelectName starts event 2 and AutoMode starts
		// event 13.
		cont.menuButtons [0].submenu [2].nextSelect = 1;
		cont.menuButtons [0].submenu [4].hide = true;
		cont.menuButtons [0].submenu [1].eventsNum = 2;
		cont.menuButtons [0].submenu [3].eventsNum = 13;

		// These three entries are the ones whose answers include BuyProduct. The loop below gives
		// them bigButton and windowSize 6.
		var big = new[] { 4, 5, 9 };
		// Several entries share a name id with the menu entry that carries their number. Entry 1
		// shares 34 with About (eventsNum 1), entry 7 shares 33 with the donate menu (eventsNum
		// 7), and entries 2 and 13 share ids with SelectName and AutoMode.
		var events = new[] {
			Dialog (0, 0, Answer (85, "EatYes"), Answer (86, "ResetText")),
			new MainEvent { nameNum = 34, text = "Your Life Simulator{0}Version {1}", textNewLine = true, answer = new[] { Answer (81, "ResetText"), Answer (266, "SynchronizationMenu") } },
			Dialog (41, 87, Ok), Dialog (180, 88, Answer (188, "Coffee"), Answer (81, "ResetText")),
			Dialog (181, 89, Answer (49, "BuyProduct", 0), Answer (50, "BuyProduct", 1), Answer (0, "UseNootrop")),
			Dialog (91, 92, Answer (0, "ShowAd", 9), Answer (56, "BuyProduct", 7), Answer (57, "BuyProduct", 8)),
			new MainEvent (), Dialog (33, 0, Ok),
			new MainEvent { nameNum = 93, blockButton = true, answer = new[] { Answer (94, "Revil"), Answer (38, "Reset") } },
			Dialog (206, 95, Answer (58, "BuyProduct", 4), Answer (55, "BuyProduct", 6), Answer (0, "RevilWithNootrop")),
			Dialog (103, 105, Answer (91, "EventStart", 5), Answer (81, "ResetText")), Dialog (54, 107, Ok), new MainEvent (), Dialog (43, 0, Ok), Dialog (266, 0) };
		foreach (var i in big) {
			events [i].bigButton = true;
			events [i].windowSize = 6;
		}
		events [4].backButton = events [5].backButton = true;
		// The count must equal events.Length, which is 15. A larger count would throw
		// IndexOutOfRangeException, and a smaller one would drop entries.
		cont.actionEvents = Make (15, i => new ActionEvents { @event = events [i] });

		// Loan option i matches the LoanYes answer with messageNum i in daily events 0 and 1,
		// which carry the same money amounts, 500 and 2000.
		ev.loans = new[] { new LoanOption { money = 500, win = 700, timer = 259200, coof = 80 }, new LoanOption { money = 2000, win = 3000, timer = 432000, coof = 60 } };
		// Each answer carries a money change, minusMoodPercent and an answer number. An EndEvent
		// messageNum equals the event's own index, so index 9 ends with EndEvent 9.
		ev.events = new[] {
			DailyEvent (120, 121, 500, 86400, 0, true, Answer (85, "LoanYes", 0, 500, 0, 4), Answer (86, "LoanNo", 0, 0, 0, 5)),
			DailyEvent (120, 122, 2000, 172800, 0, true, Answer (85, "LoanYes", 1, 2000, 0, 4), Answer (86, "LoanNo", 1, 0, 0, 5)),
			DailyEvent (120, 123, 0, 86400, 0, false, Answer (124, "EndEvent", 2, 0, -20, 6), Answer (86, "EndEvent", 2, 0, 0, 7)),
			DailyEvent (125, 126, 0, 3600, 1, false, Answer (127, "OpenWindow"), Answer (86, "EndEvent", 3, 0, 10, 8)),
			DailyEvent (128, 130, 0, 3600, 0, false, Answer (3, "EndEvent", 4, 0, 10, 9)),
			DailyEvent (131, 132, 0, 3600, 0, false, Answer (3, "EndEvent", 5, -100, 0, 173)),
			DailyEvent (133, 134, 0, 7200, 3, true, Answer (135, "Spice", 0, 0, 0, 10), Answer (86, "EndEvent", 6, 0, 0, 11)),
			DailyEvent (136, 137, 0, 7200, 0, false, Answer (3, "EndEvent", 7, 0, 15, 9)),
			DailyEvent (138, 139, 0, 3600, 2, true, Answer (135, "RollGift", 0, 0, 0, 12)),
			DailyEvent (140, 141, 100, 7200, 0, false, Answer (85, "EndEvent", 9, 100, 0, 13), Answer (86, "EndEvent", 9, 0, 0, 17)),
			DailyEvent (142, 143, 0, 14400, 0, false, Answer (3, "EndEvent", 10, 0, -15, 18)),
			DailyEvent (144, 145, 0, 14400, 0, false, Answer (3, "EndEvent", 11, -200, 0, 173)),
			DailyEvent (189, 190, 300, 43200, 0, false, Answer (3, "EndEvent", 12, 300, 0, 19)),
			DailyEvent (191, 194, 0, 86400, 0, true, Answer (135, "CoffeeShop", 0, 0, 0, 20), Answer (86, "EndEvent", 13, 0, 0, 17)),
			DailyEvent (195, 196, 0, 172800, 0, false, Answer (3, "EndEvent", 14, -500, -20, 18)),
			DailyEvent (197, 198, 0, 3600, 0, true, Answer (82, "Candy", 0, 0, 0, 21)) };
		ev.events [1].previousEventCheck = new[] { new Vector3 (0, 1, 1) };
		ev.events [2].previousEventCheck = new[] { new Vector3 (0, 0, 0) };
		ev.events [0].loan = ev.events [1].loan = true;
		ev.events [8].timeLimit = new Vector2 (8, 12);

		// Every state starts at 259200, the value of State.GetLimit, so each bar begins at 100% in
		// Player.OnGUI.
		cont.data = new GameData { money = 500, nootrop = 1, revives = 1, states = new float[] { 259200, 259200, 259200 } };
	}
}

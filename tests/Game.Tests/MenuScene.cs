/*
 * Builds the menu level's objects in code for the menu tests. Start passes LayOut to Fresh.Start
 * as the level callback, and LayOut acts only for level 1. Every object comes from Part, or from
 * Button on top of it. The "Menu" root stays inactive while its children are made and wired, and
 * is activated last. LayOut sets the static camera and charSelectPrefab fields, which Tap and Play
 * read later, so Tap needs a started menu. Store and Row read the live CharSelectScreen instance,
 * so they only work once that screen exists.
 */
using System;
using System.Linq;
using UnityEngine;

// Level 1 as the menu scene holds it, laid out when the start loads that level: the GUI camera (mouseDown,
// Waypoints, MMGlobalState), the menu's buttons with box colliders in front of it, each at its own spot, the
// character select screen prefab that CharSelectScreen.Open instantiates (carousel, ride and back buttons, the
// store), options, stats, the garage with the story map, and the start-up objects. Only what the menu tests reach.
static class MenuScene
{
	/// <summary>
	/// Layer of the store list's scrolled content. The menu camera's mouseDown mask leaves out this
	/// layer, and it is the only layer in the scroll view's mask.
	/// </summary>
	public const int StoreRowLayer = 8;
	/// <summary>
	/// The menu GUI camera, set by LayOut; Tap projects through it when no other camera is given.
	/// </summary>
	public static Camera camera;
	/// <summary>
	/// Built once per layout by CharSelect and handed to both play buttons through Play.
	/// </summary>
	public static CharSelectScreen charSelectPrefab;

	// A fresh program start to the menu level, laid out as above.
	public static Loader Start(bool withServer = false)
	{
		// withServer passes straight through; LayOut receives each loaded level's number.
		return Fresh.Start(withServer, LayOut);
	}

	// A tap as a finger makes it: down on the object's screen point, up on the next frame.
	public static void Tap(Component target, Camera through = null) { Tap(target.gameObject, through); }
	public static void Tap(string name) { Tap(GameObject.Find(name)); }
	public static void Tap(GameObject target, Camera through = null)
	{
		// Projects the object's world position through the given camera or the menu camera; only x
		// and y become the touch point.
		Vector3 p = (through ?? camera).WorldToScreenPoint(target.transform.position);
		// Finger 0 goes down and one Step runs before the up, then a second Step runs, so a tap
		// takes two frames.
		Host.Touch(0, new Vector2(p.x, p.y), TouchPhase.Began);
		Host.Step();
		Host.Touch(0, new Vector2(p.x, p.y), TouchPhase.Ended);
		Host.Step();
	}

	public static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Reads the handler from the current screen instance, not from charSelectPrefab, so it
	/// reflects the opened copy.
	/// </summary>
	public static StoreItemHandler Store { get { return CharSelectScreen.GetInstance().storeItemHandler; } }
	/// <summary>
	/// First throws when no parsed entry has that id, and the string comparison is case-sensitive.
	/// </summary>
	public static StoreItemPrefab Row(string itemId) { return Store.parsedItems.First(i => i.itemId == itemId).itemPrefab; }

	static void LayOut(int level)
	{
		// Any other level is left as loaded.
		if (level != 1) return;
		// Each image is an empty TextAsset under "Images/". The hero images match the carousel's
		// jpgImageName values, and Jake.jpg and Street.jpg match the garage bikes' bikeJpegName
		// values.
		foreach (string image in new[] { "Menu960x640.jpg", "Menu1024x768.jpg", "Jake.jpg", "Cafe.jpg", "Scooter.jpg", "Street.jpg" })
			Host.Resource("Images/" + image, new TextAsset());
		GameObject menu = new GameObject("Menu");
		// Keeps every child inactive in the hierarchy until the whole menu is wired at the end of
		// LayOut.
		menu.SetActive(false);
		Transform m = menu.transform;

		// The GUI camera: the menu's panels are in its view, and a tap reaches the collider under it.
		GameObject cam = Part("Main Camera", m, 0, 0, -10, typeof(Camera), typeof(AudioSource), typeof(audioFade), typeof(Waypoints));
		cam.tag = "MainCamera";
		camera = Ortho(cam);
		// ~(1 << 8) clears only bit 8, so the camera's taps reach every layer but the store rows.
		cam.AddComponent<mouseDown>().layerMask = ~(1 << StoreRowLayer);
		cam.AddComponent<MMGlobalState>().tapjoyOffer = SceneObjects.Make<FeaturedTapjoyOfferPopup>("Offer", null, m);
		GameObject carCamera = Part("CarCamera", m, 0, 20, 0, typeof(Camera));
		carCamera.tag = "CarCamera";
		MenuBackground(m, carCamera.GetComponent<Camera>());
		MenuTraffic(m);
		Part("SellBack", m, 0, 20, 0).AddComponent<SellBackItems>();

		// Built before the play buttons because Play hands this prefab to both of them.
		charSelectPrefab = CharSelect();
		// Kept so FreeTrial can point its playDelegate at the play button's object.
		playTextMenu play = Button<playTextMenu>("PlayText", m, -6.5f, 4, p => Play(p, ButtonType.Play));
		Button<playTextMenu>("StoreText", m, -5, 4, p => Play(p, ButtonType.Store));
		Options(m);
		Stats(m);
		Garage(m);
		Button<FreeTrialButton>("FreeTrial", m, -0.5f, 1, b => {
			b.visuals = Part("Visuals", b.transform, 0, 0, 0).AddComponent<TransitionFX>();
			b.charIconObj = Part("Icon", b.transform, 0, 0, 0, typeof(MeshRenderer));
			b.trialText = b.GetComponent<TextMesh>();
			b.timeRemainingText = Part("TimeLeft", b.transform, 0, 0, 0, typeof(TextMesh)).GetComponent<TextMesh>();
			b.waypointFollower = camera.GetComponent<Waypoints>();
			b.playDelegate = play.gameObject;
		});
		Button<ConnectFacebook>("FacebookConnect", m, -2, 4);
		// The back key's handler, with the achievements button and the friends tabs that it trims on this platform.
		AndroidMenuFixups fixups = Part("AndroidMenuFixups", m, 0, 20, 0).AddComponent<AndroidMenuFixups>();
		fixups.achievementsButton = Part("Achievements", m, 0, 20, 0);
		Transform friends = Part("FriendsTabs", m, 0, 20, 0).transform;
		fixups.friendsRBController = friends.gameObject.AddComponent<RadioButtonController>();
		// Two tabs 1.5 apart under FriendsTabs, which the fixups' radio controller switches
		// between.
		fixups.friendsRBController.buttons = new[] { Button<Button>("GameCenterFriends", friends, 0, 0), Button<Button>("FacebookFriends", friends, 1.5f, 0) };
		Button<StoreFBConnectButton>("StoreFacebookConnect", m, -0.5f, 4);
		// Activating the root last wakes the whole menu with every field already set.
		menu.SetActive(true);
	}

	/// <summary>
	/// PlayText and StoreText share the same fade, prefab and kind of Loading child; only
	/// buttonType differs.
	/// </summary>
	static void Play(playTextMenu p, ButtonType type)
	{
		p.buttonType = type;
		p.audFade = camera.GetComponent<audioFade>();
		p.loadingText = Part("Loading", p.transform, 0, 0, 0);
		p.charSelectScreenPrefab = charSelectPrefab;
	}

	// The character select screen: its own UI camera at the menu camera's place, the carousel of heroes, the
	// ride and back buttons, and the store list in a scroll view on the right of the screen.
	static CharSelectScreen CharSelect()
	{
		GameObject root = Host.Prefab(new GameObject("CharSelectScreen", typeof(AudioSource)));
		Transform r = root.transform;
		GameObject ui = Part("UI", r, 0, 0, -10, typeof(Camera));
		Ortho(ui);
		Waypoints waypoints = ui.AddComponent<Waypoints>();
		// Range(0, 8) gives Waypoint0 to Waypoint7, all at the same local spot as the UI camera.
		waypoints.waypoints = Enumerable.Range(0, 8).Select(i => Part("Waypoint" + i, r, 0, 0, -10).transform).ToArray();
		UIScrollingElement selectScroller = Part("SelectScreen", r, 0, 30, 0).AddComponent<UIScrollingElement>();
		UIScrollingElement bgScroller = Part("Background", r, 0, 31, 0).AddComponent<UIScrollingElement>();

		CharIconSelector carousel = SceneObjects.Make<CharIconSelector>("Carousel", c => {
			c.charSelectScreen = root;
			c.guiCamera = ui.GetComponent<Camera>();
			c.charImage = Part("CharImage", c.transform, 0, 0, 0, typeof(MeshRenderer)).AddComponent<JPGImage>();
		}, r);
		carousel.transform.localPosition = new Vector3(4, 4.5f, 0);
		// Icon0 to Icon2 in carousel order; the first is scaled 0.2, the other two 0.12.
		Hero(carousel, 0, "default", "Jake", "Jake.jpg", 0.2f);
		Hero(carousel, 1, "CafeRacer", "Cafe Racer", "Cafe.jpg", 0.12f);
		Hero(carousel, 2, "scooter", "Scooter", "Scooter.jpg", 0.12f);
		// On finger up, NextHero sends "SelectNext" and PrevHero sends "SelectPrev" to the
		// carousel object.
		Button<SendMessage>("NextHero", r, 6.5f, 3.5f, s => { s.targetObject = carousel.gameObject; s.fingerUpMessage = "SelectNext"; });
		Button<SendMessage>("PrevHero", r, 6.5f, 2.2f, s => { s.targetObject = carousel.gameObject; s.fingerUpMessage = "SelectPrev"; });

		// The store's scroll view uses the screen's own UI camera, not the menu camera.
		StoreItemHandler store = StoreList(r, ui.GetComponent<Camera>());
		CharSelectScreen screen = root.AddComponent<CharSelectScreen>();
		screen.iconSelector = carousel;
		screen.uiWaypoints = waypoints;
		screen.storeItemHandler = store;
		screen.rideButton = Button<RideButton>("Ride", r, 1.5f, 3.5f, b => {
			b.bgScroller = bgScroller; b.selectScreenScroller = selectScroller;
			b.charSelectScreen = screen; b.charSelector = carousel; b.storeItemHandler = store;
		});
		// Back and StoreBack get the same wiring, but only Back also carries a Button flagged as
		// the back button.
		screen.backButton = Back("Back", r, 3, screen, bgScroller, selectScroller, waypoints);
		screen.backButton.gameObject.AddComponent<Button>().isBackButton = true;
		screen.storeBackButton = Back("StoreBack", r, 4.5f, screen, bgScroller, selectScroller, waypoints);
		return screen;
	}

	/// <summary>
	/// The description is the name plus " rides.", for example "Cafe Racer rides.".
	/// </summary>
	static void Hero(CharIconSelector carousel, int i, string bike, string name, string jpg, float scale)
	{
		GameObject icon = Part("Icon" + i, carousel.transform, 0, 0, 0, typeof(MeshRenderer));
		icon.transform.localScale = Vector3.one * scale;
		CharDescription d = icon.AddComponent<CharDescription>();
		d.bikeSettingsName = bike;
		d.characterName = name;
		d.textDescription = name + " rides.";
		d.jpgImageName = jpg;
	}

	/// <summary>
	/// Every back button sits at y 3.5; only x differs.
	/// </summary>
	static CharSelectBackButton Back(string name, Transform r, float x, CharSelectScreen screen, UIScrollingElement bg, UIScrollingElement select, Waypoints waypoints)
	{
		return Button<CharSelectBackButton>(name, r, x, 3.5f, b => {
			b.charSelectScreen = screen; b.charSelector = screen.iconSelector;
			b.bgScroller = bg; b.selectScreenScroller = select; b.waypointFollower = waypoints;
		});
	}

	// The store: StoreItem entries, category and item row prefabs, the scroll view they are built into.
	static StoreItemHandler StoreList(Transform r, Camera ui)
	{
		// Each category entry comes before its items. UpMult1 and UpMult2 are hidden upgrades that
		// name "UpMult" as their root. Entry kinds are a coin price, an unlockable, a Facebook
		// like and an in-app price.
		StoreItem[] items = {
			new StoreItem { isCategory = true, itemName = "Upgrades", itemId = "Upgrades" },
			new StoreItem { itemName = "Helmet", itemId = "Helm01", itemPrice = 500, itemDescription = "Saves you once." },
			new StoreItem { itemName = "Multiplier", itemId = "UpMult", isUpgradeRoot = true, itemDescription = "More points." },
			new StoreItem { itemName = "Multiplier 1", itemId = "UpMult1", isUpgrade = true, upgradeRootId = "UpMult", itemPrice = 1000, hidden = true },
			new StoreItem { itemName = "Multiplier 2", itemId = "UpMult2", isUpgrade = true, upgradeRootId = "UpMult", itemPrice = 3000, hidden = true },
			new StoreItem { isCategory = true, itemName = "Heroes", itemId = "Heroes" },
			new StoreItem { itemName = "Scooter", itemId = "scooter", unlockable = true, itemPrice = 20000, itemDescription = "Fast." },
			new StoreItem { itemName = "Like Bike", itemId = "LikeBike", fbLikeToUnlock = true, itemDescription = "Liked." },
			new StoreItem { isCategory = true, itemName = "Coins", itemId = "Coins" },
			new StoreItem { itemName = "5000 Coins", itemId = "coins.5000", inAppPurchase = true, inAppPrice = "$0.99" },
		};
		GameObject view = Part("ScrollView", r, 0.5f, -4.5f, 0);
		// The view is on layer 9 and its content on layer 8; the mask 1 << 8 (256) selects only
		// the content.
		view.layer = 9;
		GameObject content = Part("Content", view.transform, 0, 0, 0);
		content.layer = StoreRowLayer;
		ScrollView scrollView = view.AddComponent<ScrollView>();
		scrollView.guiCamera = ui;
		scrollView.objToScroll = content;
		scrollView.scrollViewMask = 1 << StoreRowLayer;
		scrollView.viewSize = new Vector2(6.5f, 4.5f);

		StoreItemHandler store = Part("Store", r, 0, 20, 0).AddComponent<StoreItemHandler>();
		store.items = items;
		store.scrollView = scrollView;
		store.storeItemPrefab = ItemRow();
		// The category row prefab sits under its own "Rows" prefab object, and its setup scales
		// the background to 6 by 0.6.
		store.storeCategoryPrefab = SceneObjects.Make<StoreCategoryPrefab>("CategoryRow", c => c.background.transform.localScale = new Vector3(6, 0.6f, 1),
			Host.Prefab(new GameObject("Rows")).transform);
		return store;
	}

	// An item row: name, price and buy text, the owned amount, the upgrade pips, and the part that opens on a tap
	// with the description and the buy, Facebook connect and like buttons.
	static StoreItemPrefab ItemRow()
	{
		Transform t = Host.Prefab(new GameObject("ItemRow")).transform;
		StoreItemPrefab row = t.gameObject.AddComponent<StoreItemPrefab>();
		row._transform = t;
		row.itemBackground = Part("Background", t, 3.25f, 0, 0, typeof(MeshRenderer)).GetComponent<Renderer>();
		// The background is centred at x 3.25, half the scroll view's 6.5 width, and is 6 wide by
		// 0.8 high.
		row.itemBackground.transform.localScale = new Vector3(6, 0.8f, 1);
		row.itemIcon = Part("Icon", t, 0.5f, 0, 0, typeof(MeshRenderer)).GetComponent<Renderer>();
		foreach (string text in new[] { "BuyText", "Name", "Price" })
			Part(text, t, 0, 0, 0, typeof(TextMesh));
		// Transform.Find searches only direct children, which is where the three text parts were
		// just made.
		row.buyButtonText = t.Find("BuyText").GetComponent<TextMesh>();
		row.itemDescription = t.Find("Name").GetComponent<TextMesh>();
		row.itemPrice = t.Find("Price").GetComponent<TextMesh>();
		row.coin = Part("Coin", t, 0, 0, 0);
		row.likeIcon = Part("LikeIcon", t, 0, 0, 0);
		row.upgradeBG = Part("UpgradeBG", t, 0, 0, 0).transform;
		// Five "on" pips (On0 to On4) and five "off" pips for the upgrade level display.
		row.upgradeOnLevels = Enumerable.Range(0, 5).Select(i => Part("On" + i, t, 0, 0, 0)).ToArray();
		row.upgradeOffLevels = Enumerable.Range(0, 5).Select(i => Part("Off" + i, t, 0, 0, 0)).ToArray();
		row.itemAmount = Part("Amount", t, 0, 0, 0);
		row.itemAmountText = Part("AmountText", row.itemAmount.transform, 0, 0, 0, typeof(TextMesh)).AddComponent<DisplayStoreItemAmount>();
		ItemOpen open = Part("Open", t, 3.25f, 0, 0, typeof(BoxCollider), typeof(MeshRenderer)).AddComponent<ItemOpen>();
		// The tap area matches the background's centre and 6 width but is 0.7 high against the
		// background's 0.8.
		open.GetComponent<BoxCollider>().size = new Vector3(6, 0.7f, 1);
		open.backgroundScaler = row.itemBackground.transform;
		open.contentScaler = Part("Content", t, 0, 0, 0).transform;
		open.descriptionText = Part("Description", open.contentScaler, 0, 0, 0, typeof(TextMesh)).GetComponent<TextMesh>();
		// The buy button scales itself, being its own itemScaler.
		row.storeBuyButton = Button<StoreBuyButton>("Buy", open.contentScaler, 5, -0.6f, b => b.itemScaler = b.transform);
		open.buyButton = row.storeBuyButton.gameObject;
		open.fbConnectButton = Button<StoreFBConnectButton>("FacebookConnect", open.contentScaler, 3, -0.6f).gameObject;
		open.fbLikeButton = Part("Like", open.contentScaler, 1, -0.6f, 0);
		return row;
	}

	// Options: a panel whose RestoreDefaults button reaches every option beside it.
	static void Options(Transform m)
	{
		Transform o = Part("Options", m, 0, 0, 0).transform;
		Button<VolumeSlider>("Volume", o, -6.5f, 2.5f, v => {
			v.leftSide = Part("Left", v.transform, -0.5f, 0, 0).transform;
			v.rightSide = Part("Right", v.transform, 0.5f, 0, 0).transform;
			v.marker = Part("Marker", v.transform, 0, 0, 0, typeof(MeshRenderer)).transform;
			v.markerOnMaterial = new Material();
			v.markerOffMaterial = new Material();
		});
		Part("Audio", o, 0, 20, 0).AddComponent<AudioOnOff>();
		// Sound toggles the "SoundOn" pref; Controls cycles three labels under "ControlScheme".
		Button<OptionToggle>("Sound", o, -5, 2.5f, t => t.playerPref = "SoundOn").gameObject.AddComponent<SoundOptionOnOff>();
		Button<OptionArray>("Controls", o, -3.5f, 2.5f, a => { a.playerPref = "ControlScheme"; a.displayStrings = new[] { "Tilt", "Touch", "Swipe" }; });
		Button<RestoreDefaults>("RestoreDefaults", o, -2, 2.5f);
		Button<NameField>("Name", o, -6.5f, 1).GetComponent<TextMesh>().font = new Font();
		Button<ClearPlayerPrefsOnFingerUp>("ClearPrefs", o, -0.5f, 2.5f);
	}

	// Stats: the window that draws the lists, a tab per list (a radio button whose child asks the window for that
	// list when it is shown), the score type toggle, and the buttons that show the window and reset local scores.
	static void Stats(Transform m)
	{
		// The window's corners fix its drawing area from (-7, -1) to (-1, -3.5).
		StatWindow window = SceneObjects.Make<StatWindow>("StatWindow", w => w.gameObject.AddComponent<ScrollTextUiStats>(), m);
		window.windowTopLeft.position = new Vector3(-7, -1, 0);
		window.windowBtmRight.position = new Vector3(-1, -3.5f, 0);
		Button<ActivateScoreUI>("ShowStats", m, -5, 1);
		Button<ScoreTypeToggle>("ScoreType", m, -3.5f, 1);
		Button<ResetLocalScores>("ResetScores", m, -2, 1, b => b.statWindow = window);
		Transform tabs = Part("ScoreTabs", m, 0, 0, 0).transform;
		// Five tabs with Local listed twice; the fifth, StatsTab, asks for range "stats" and the
		// rest ask for "all".
		ScoreNetwork[] networks = { ScoreNetwork.Local, ScoreNetwork.Global, ScoreNetwork.GameCenter, ScoreNetwork.Facebook, ScoreNetwork.Local };
		string[] names = { "LocalTab", "GlobalTab", "GameCenterTab", "FacebookTab", "StatsTab" };
		// Tab x positions are -6.5 + 1.5·i, which gives -6.5, -5, -3.5, -2 and -0.5.
		Button[] buttons = networks.Select((n, i) => Button<Button>(names[i], tabs, -6.5f + 1.5f * i, -0.5f, b => {
			DisplayScores d = Part("Scores", b.transform, 0, 0, 0).AddComponent<DisplayScores>();
			// Each tab's Scores child starts inactive, so it only asks the window for its list
			// once shown.
			d.gameObject.SetActive(false);
			d.statWindow = window;
			d.scoreNetwork = n;
			d.scoreRange = i == 4 ? "stats" : "all";
		})).ToArray();
		tabs.gameObject.AddComponent<RadioButtonController>().buttons = buttons;
	}

	// The garage pages through bikes bought with cash; its story map lists the levels of the bike chosen.
	static void Garage(Transform m)
	{
		GarageObject garage = Part("Garage", m, 20, 0, 0).AddComponent<GarageObject>();
		garage.tag = "Garage";
		// The row prefab's parts are named children; six carry text meshes, and the two picture
		// parts carry renderers.
		GameObject row = Host.Prefab(new GameObject("BikeRow"));
		foreach (string part in new[] { "Name", "Description", "DescriptionBackground", "Class", "Buy", "Price" })
			Part(part, row.transform, 0, 0, 0, typeof(TextMesh));
		Part("BikePicture", row.transform, 0, 0, 0, typeof(MeshRenderer));
		Part("BikeJpeg", row.transform, 0, 0, 0, typeof(MeshRenderer)).AddComponent<JPGImage>();
		Part("LockIcon", row.transform, 0, 0, 0);
		GameObject inventory = Part("BikeInventory", garage.transform, 0, 0, 0, typeof(AudioSource));
		inventory.tag = "BikeInventory";
		BikeInventoryController bikes = inventory.AddComponent<BikeInventoryController>();
		bikes.prefab = row;
		bikes.prefabSpacing = -1;
		// The default bike has no price; "street" costs 3000 and its prefabName matches the
		// resource registered at the end of Garage.
		bikes.bikes = new[] {
			new BikePrefab { id = "default", name = "Red Sport", prefabName = "default", bikeJpegName = "Jake.jpg", description = "Yours." },
			new BikePrefab { id = "street", name = "Street", prefabName = "StreetBike", bikeJpegName = "Street.jpg", price = 3000, description = "A quick bike for city riders and more." },
		};
		// GarageNext sends "NextLeft" and GaragePrev sends "NextRight" to the inventory object.
		bikes.nextArrow = Button<SendMessage>("GarageNext", m, -5, -3.5f, s => { s.targetObject = inventory; s.fingerUpMessage = "NextLeft"; }).gameObject;
		bikes.prevArrow = Button<SendMessage>("GaragePrev", m, -6.5f, -3.5f, s => { s.targetObject = inventory; s.fingerUpMessage = "NextRight"; }).gameObject;
		Button<GarageButton>("GarageButton", m, -3.5f, 4, b => b.garageObject = garage).gameObject.AddComponent<AudioSource>();
		// The arrow that closes the garage scrolls it back down by the distance the garage button raised it.
		Button<ArrowButton>("GarageArrowClose", m, -0.5f, -3.5f, a => { a.useTag = true; a.tagNames = new[] { "Garage" };
			// The scroll distance is read from the garage when this button is set up.
			a.functionName = new[] { "ScrollDown" }; a.functionValue = new[] { garage.scrollUpDistance }; a.gameObjectToCallFunction = new GameObject[0]; });
		Button<BuyRideSelectButton>("BuyRide", m, -3.5f, -3.5f).gameObject.AddComponent<AudioSource>();
		Button<StoryPlayButton>("StoryPlay", m, -2, -3.5f).tag = "StoryPlayButton";
		Part("MapBackground", m, 0, 0, 0).tag = "MapBackground";
		// The map's levels are radio buttons; their controller is itself a radio button of the garage.
		GameObject levels = Part("MapLevels", m, 0, 20, 0, typeof(RadioButtonController));
		levels.AddComponent<Button>().radioButton = true;
		levels.tag = "MapRadioButtonController";
		StoryMap map = Part("StoryMap", m, 0, 0, 0).AddComponent<StoryMap>();
		map.levelPassedMaterial = new Material { name = "passed" };
		map.levelNotPassedMaterial = new Material { name = "not passed" };
		map.activeStarMaterial = new Material { name = "star" };
		map.unactiveStarMaterial = new Material { name = "no star" };
		bikes.storyMap = map;
		// Registered under the path that ends in the street bike's prefabName, "StreetBike".
		Host.Resource("Prefabs/Bikes/StreetBike", StreetBikeSettings());
	}

	// The bike settings of a story bike: its model, and a map of three levels each with a button and three stars.
	static GameObject StreetBikeSettings()
	{
		// The map prefab gets three LevelObject buttons at x -6.5, -5 and -3.5, each with three
		// AwardObject renderers for its stars.
		GameObject map = Host.Prefab(new GameObject("StreetMap"));
		map.tag = "MapPrefabParent";
		for (int i = 0; i < 3; i++)
		{
			MapButton level = Button<MapButton>("LevelObject" + i, map.transform, -6.5f + 1.5f * i, -2);
			level.gameObject.AddComponent<Button>();
			for (int j = 0; j < 3; j++)
				Part("AwardObject" + j, level.transform, 0, 0, 0, typeof(MeshRenderer));
		}
		GameObject bike = Host.Prefab(new GameObject("StreetBike"));
		BikeSettings settings = bike.AddComponent<BikeSettings>();
		settings.bikeModel = Part("StreetBikeModel", bike.transform, 0, 0, 0);
		settings.storyModeSettings.storyMap = map;
		// Story indexes 0 to 2 each pair with one level setting holding a single difficulty named
		// Level0 to Level2.
		settings.storyModeSettings.storyIndexes = new[] { 0, 1, 2 };
		settings.storyModeSettings.storyLevelSettings = Enumerable.Range(0, 3).Select(i =>
			new StoryLevelSettings { difficultyLevels = new[] { new DifficultyLevel("Level" + i, new Vector2(60, 90), 10, 1, 1, 0, 0) } }).ToArray();
		return bike;
	}

	static void MenuBackground(Transform m, Camera carCamera)
	{
		GameObject bg = Part("MenuBackground", m, 0, 20, 0, typeof(Camera));
		MainMenuBG menuBG = bg.AddComponent<MainMenuBG>();
		menuBG.jpgCard = Part("Card", bg.transform, 0, 0, 0, typeof(MeshRenderer)).AddComponent<JPGImage>();
		menuBG.backgroundImageBaseName = "Menu";
		menuBG.backgroundImageType = "jpg";
		menuBG.carCam = carCamera;
		// Two portrait sizes (width less than height), both flagged droid, each with its own scene
		// field of view.
		menuBG.supportedResolutions = new[] {
			new SupportedResolution { w = 768, h = 1024, sceneFov = 40, droid = true },
			new SupportedResolution { w = 640, h = 960, sceneFov = 50, droid = true },
		};
	}

	static void MenuTraffic(Transform m)
	{
		GameObject car = Host.Prefab(new GameObject("MenuCar", typeof(MeshRenderer), typeof(AudioSource)));
		moveCar horns = car.AddComponent<moveCar>();
		(horns.honkhorn1, horns.honkhorn2, horns.honkhorn3, horns.honkhorn4) = (Horn(1), Horn(2), Horn(3), Horn(4));
		trafficDirectorMenu traffic = Part("Traffic", m, 0, 20, 0).AddComponent<trafficDirectorMenu>();
		traffic.cars = new[] { horns };
		// One car type with chance 1, spawned at intervals drawn from 1 to 2, at z 100.
		traffic.carFrequencyRange = new Vector2(1f, 2f);
		traffic.carChances = new[] { 1f };
		traffic.carSpawnZ = 100;
	}

	/// <summary>
	/// Clips named "horn1" to "horn4", each 1 long.
	/// </summary>
	static AudioClip Horn(int i) { return new AudioClip { name = "horn" + i, length = 1f }; }

	static Camera Ortho(GameObject go)
	{
		Camera c = go.GetComponent<Camera>();
		c.orthographic = true;
		return c;
	}

	// A button as the scene holds it: a box collider, a renderer and a text mesh, and its script.
	static T Button<T>(string name, Transform parent, float x, float y, Action<T> setup = null) where T : Component
	{
		// Every button is placed at z 0 with a collider, renderer and text mesh before its script
		// is added, and setup runs after the script is attached.
		T c = Part(name, parent, x, y, 0, typeof(BoxCollider), typeof(MeshRenderer), typeof(TextMesh)).AddComponent<T>();
		setup?.Invoke(c);
		return c;
	}

	static GameObject Part(string name, Transform parent, float x, float y, float z, params Type[] types)
	{
		GameObject go = new GameObject(name);
		// The object stays inactive while it is parented, placed and given its components, and is
		// then activated in one step.
		go.SetActive(false);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		foreach (Type t in types) go.AddComponent(t);
		go.SetActive(true);
		return go;
	}
}

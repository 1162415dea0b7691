/*
 * Builds the game's scenes in code: Register ties Splash, MainMenu and every name in LevelNames to
 * a builder that runs when the SceneManager loads that scene. Each builder first creates the
 * persistent Blackboard object, then makes cameras and objects with the SceneKit helpers and sets
 * their inspector values. The menu and level scenes give a HUD camera an InputManager masked to
 * the UI layer and call StartHud before making any touchable button, so those buttons get slots
 * inside that camera's view. Fields are wired by hand first and Fill runs last, so it only adds
 * placeholder children for references still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

// The game's scenes, built in code as the engine would load them from its scene files.
public static class Scenes
{
	/// <summary>
	/// The same names go to Blackboard.levelNames, and each is registered to the single Level
	/// builder, so the levels differ only by name.
	/// </summary>
	public static readonly string[] LevelNames = { "Level1", "Level2" };

	public static void Register()
	{
		SceneManager.RegisterScene("Splash", Splash);
		SceneManager.RegisterScene("MainMenu", MainMenu);
		foreach (string level in LevelNames)
			SceneManager.RegisterScene(level, Level);
	}

	// The persistent object every scene carries; the first one loaded stays, later copies remove themselves.
	static void Persistent()
	{
		GameObject go = Obj("Blackboard");
		ExperienceModule xp = go.AddComponent<ExperienceModule>();
		// The curve runs from (0,0) with slope 2 to (1,1) with slope 0.5, rising fast at first and
		// flattening near the top; the inverted curve starts with no keys.
		xp.experienceCurve = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f, 0.5f, 0.5f));
		xp.invertedExperienceCurve = new AnimationCurve();
		xp.minLevelReturnsOne = true;
		Blackboard b = go.AddComponent<Blackboard>();
		b.levelNames = LevelNames;
		b.bundleVersionNumber = 1;
		string url = Environment.GetEnvironmentVariable("BUNDLE_URL");
		// An empty or missing BUNDLE_URL falls back to a file URL for a bundles folder in the
		// program's base directory.
		b.assetBundleUrl = string.IsNullOrEmpty(url) ? "file://" + AppContext.BaseDirectory + "bundles/" : url;
		b.assetBundleName = "skins.bundle";
		go.AddComponent<AudioSource>();
		go.AddComponent<SoundManager>();
		go.AddComponent<SkinsManager>();
		go.AddComponent<BravoMissionManager>();
		go.AddComponent<BravoFacebookManager>();
	}

	static void Splash()
	{
		Persistent();
		// Tagged MainCamera so Camera.main returns it in this scene.
		MakeCamera("SplashCamera", new Vector3(0f, 0f, -10f), "MainCamera");
		MenuSplash splash = Make<MenuSplash>("Splash");
		// Both splash renderers start from white materials; targetColor is the same white at zero
		// alpha.
		splash.bravoSplashElements = new Renderer[] { Visual("Logo", splash.transform, Mat("Logo", Color.white)), Visual("Studio", splash.transform, Mat("Studio", Color.white)) };
		splash.fadeSpeed = 1f;
		splash.targetColor = new Color(1f, 1f, 1f, 0f);
		Make<LocalNotificationWraper>("LocalNotifications");
	}

	static void MainMenu()
	{
		Persistent();
		Camera cam3D = MakeCamera("MainCamera", new Vector3(0f, 1f, -10f), "MainCamera");
		// The 3D camera carries a 0.5 second ShakeExplosion clip it can play by that name.
		cam3D.gameObject.AddComponent<Animation>().AddClip(Clip("ShakeExplosion", 0.5f), "ShakeExplosion");
		// The HUD camera sits at x 1000, away from the 3D scene; its InputManager mask 1 << 5 = 32
		// takes touches only on the UI layer.
		Camera hud = MakeCamera("HudCamera", new Vector3(1000f, 0f, -10f));
		hud.gameObject.AddComponent<InputManager>().layerMask = 1 << UiLayer;
		// Must come before the first touchable button: it sets the origin at the HUD camera's x
		// and restarts the slot count, so slotted buttons land in that camera's view.
		StartHud(new Vector3(1000f, 0f, 0f));

		GameObject robot = Obj("Robot");
		robot.tag = "Player";
		// Layer 8 is the only one matched by the viewer's checkRayCollisionAgainst mask 1 << 8 =
		// 256, and the 2 by 3 by 2 box collider gives the ray something to hit.
		robot.layer = RobotLayer;
		robot.AddComponent<Animator>();
		robot.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
		robot.AddComponent<MeshRenderer>().sharedMaterial = Mat("RobotSkin", Color.white);
		RotateObject viewer = Make<RotateObject>("RobotViewer");
		viewer.cameraViewer = cam3D;
		viewer.checkRayCollisionAgainst = 1 << RobotLayer;
		viewer.objectsToRotate = new Transform[] { robot.transform };
		viewer.rotationSpeed = 10f;

		GameObject canvasGo = Obj("MainMenuCanvas");
		canvasGo.AddComponent<Canvas>();
		canvasGo.AddComponent<AudioSource>().clip = new AudioClip("MenuAmbience");
		MainMenuCanvas menu = canvasGo.AddComponent<MainMenuCanvas>();
		Transform objects = Obj("MenuObjects", canvasGo.transform).transform;
		menu.enableObjects = objects.gameObject;
		// The downloading popup starts inactive, its label showing 000.
		menu.downloadingPopUp = Obj("DownloadingPopUp", canvasGo.transform, false);
		menu.downloadingText = Label("DownloadingText", menu.downloadingPopUp.transform, "000");
		menu.camera3D = cam3D.gameObject;
		// These effect objects sit under the robot and start inactive.
		menu.particleAtractor = Obj("ParticleAtractor", robot.transform, false);
		menu.robotGetEnergy = Obj("RobotGetEnergy", robot.transform, false);
		menu.robotParticleCrounch = Obj("RobotParticleCrounch", robot.transform, false);
		menu.particlesOnStart = new GameObject[] { Obj("StartParticles", robot.transform, false) };
		menu.arms = new GameObject[] { Arm("ArmLeft", -3f), Arm("ArmRight", 3f) };
		menu.flares = new LensFlare[] { Make<LensFlare>("Flare0"), Make<LensFlare>("Flare1") };
		menu.cellingLight = Make<Light>("CeilingLight");
		menu.coins = Label("Coins", objects);
		menu.powerItemsToAddFirstTime = 500;
		menu.musicManager = Make<MusicManager>("Music");
		menu.musicManager.gameObject.AddComponent<AudioSource>().clip = new AudioClip("MenuMusic");
		menu.soundToggle = Make<Toggle>("SoundToggle", objects);
		// Each toggle change calls the menu handler and then swaps the icon; the toggle's Image
		// starts on image1.
		menu.soundToggle.onValueChanged.AddListener(menu.Sound);
		ButtonEffects soundIcon = menu.soundToggle.gameObject.AddComponent<ButtonEffects>();
		soundIcon.image1 = new Sprite("SoundOn");
		soundIcon.image2 = new Sprite("SoundOff");
		menu.soundToggle.GetComponent<Image>().sprite = soundIcon.image1;
		menu.soundToggle.onValueChanged.AddListener(_on => soundIcon.ChangeButtonImage());
		menu.musicToggle = Make<Toggle>("MusicToggle", objects);
		menu.musicToggle.onValueChanged.AddListener(menu.Music);
		ButtonEffects musicIcon = menu.musicToggle.gameObject.AddComponent<ButtonEffects>();
		musicIcon.image1 = new Sprite("MusicOn");
		menu.musicToggle.GetComponent<Image>().sprite = musicIcon.image1;
		menu.musicToggle.onValueChanged.AddListener(_on => musicIcon.ChangeButtonImage());
		ButtonTo("PlayButton", objects, menu.PlayButton);
		// Runs after every explicit assignment, so only references still null get placeholder
		// children, two levels deep by default.
		Fill(menu);

		// With the controller on the content, store.transform is the Content child, so the close
		// button made under it shows only while the popup is open; the back flag is true only for
		// the store.
		PopUpController store = PopUp("StorePopUp", canvasGo.transform, "StoreIn", "StoreOut", true, true);
		ButtonTo("StoreButton", objects, store.Open);
		ButtonTo("StoreCloseButton", store.transform, store.Close);
		PopUpController settings = PopUp("SettingsPopUp", canvasGo.transform, "SettingsIn", "SettingsOut", false, true);
		ButtonTo("SettingsButton", objects, settings.Open);
		ButtonTo("SettingsCloseButton", settings.transform, settings.Close);

		Make<InterstitialManager>("Interstitials");
		// The recharge popup starts inactive and gets all its references from Fill.
		Fill(Make<RechargeItemPopUp>("RechargeKitPopUp", canvasGo.transform, false));
		// The login reward pays 200 once; the share reward pays 50 and is not one-time.
		Reward("FacebookLoginReward", FacebookReward.ACTION_TO_REWARD.LOGIN, 200, true);
		Reward("FacebookShareReward", FacebookReward.ACTION_TO_REWARD.DIALOG, 50, false);
		// Each press sets ignoreInput on the HUD's InputManager before activating a newly built
		// credits object.
		ButtonTo("CreditsButton", objects, () => { hud.GetComponent<InputManager>().ignoreInput = true; Credits(hud).SetActive(true); });

		ExperienceBar bar = Make<ExperienceBar>("ExperienceBar", objects);
		// The bar's fill is an exSpriteBorder 200 wide; Make adds the MeshRenderer it needs.
		bar.spriteBorder = Make<exSpriteBorder>("Fill", bar.transform);
		bar.spriteBorder.width = 200f;
		bar.particleEffect = Make<ParticleSystem>("Particles", bar.transform).transform;
		bar.LevelUp = Obj("LevelUp", bar.transform).transform;

		CustomSoftClip clip = Make<CustomSoftClip>("StoreClip", objects);
		// The soft clip sits at (2, 1, 0), and its only clipped object is the StoreItems group.
		clip.transform.position = new Vector3(2f, 1f, 0f);
		Transform items = Obj("StoreItems", clip.transform).transform;
		Material card = Mat("Card", Color.white, "Sprites/Default");
		// Item0 and Item1 share one Card material, while Item2 has its own yellow Badge material.
		Visual("Item0", items, card);
		Visual("Item1", items, card);
		Visual("Item2", items, Mat("Badge", Color.yellow, "Sprites/Default"));
		Make<TextMesh>("Price", items);
		// Make<TextMesh> added a MeshRenderer beside the TextMesh; that is the Renderer found here
		// to take the text shader material.
		items.Find("Price").GetComponent<Renderer>().sharedMaterial = Mat("PriceFont", Color.white, "GUI/Text Shader");
		clip.objectsToClip = new GameObject[] { items.gameObject };
	}

	static GameObject Arm(string _name, float _x)
	{
		GameObject arm = Obj(_name);
		// Arms stand at y 2, left or right of centre by _x.
		arm.transform.position = new Vector3(_x, 2f, 0f);
		Animation anim = arm.AddComponent<Animation>();
		// A 2 second looping idle clip plays from the start; the kinematic rigidbody is not moved
		// by physics.
		anim.AddClip(Clip("ArmIdle", 2f, WrapMode.Loop), "ArmIdle");
		anim.Play("ArmIdle");
		arm.AddComponent<Rigidbody>().isKinematic = true;
		arm.AddComponent<AudioSource>();
		MehcanicalArms arms = arm.AddComponent<MehcanicalArms>();
		arms.sparks = Make<ParticleSystem>("Sparks", arm.transform);
		arms.sparkLight = Obj("SparkLight", arm.transform);
		// The spark light's 0.3 second flash clip becomes its default clip.
		arms.sparkLight.AddComponent<Animation>().clip = Clip("SparkFlash", 0.3f);
		// Fill returns the arm script, and its object is what the menu's arms array holds.
		return Fill(arms).gameObject;
	}

	static void Reward(string _name, FacebookReward.ACTION_TO_REWARD _action, int _quantity, bool _oneTime)
	{
		FacebookReward reward = Make<FacebookReward>(_name);
		reward.rewardType = _action;
		reward.quantity = _quantity;
		reward.oneTime = _oneTime;
		// The reward id is the object's name, and both rewards pay in soft coins.
		reward.rewardId = _name;
		reward.coinType = RunbotSaveGame.COIN_TYPES.Soft;
		Fill(reward);
	}

	// The credits prefab: each press makes a fresh copy, which its back button destroys.
	static GameObject Credits(Camera _hud)
	{
		// Made inactive so every field is set before it turns on; x 1000 puts it in the HUD
		// camera's view.
		CreditsGenerator credits = Make<CreditsGenerator>("Credits", null, false);
		credits.transform.position = new Vector3(1000f, 0f, 0f);
		// The credits take the touches on their own layer through their own camera (same view) while the HUD camera ignores input.
		credits.cameraRender = MakeCamera("CreditsCamera", _hud.transform.position);
		// Keeping world position leaves the camera at the HUD camera's spot after parenting, and
		// it goes away with the credits copy it belongs to.
		credits.cameraRender.transform.SetParent(credits.transform, true);
		// Mask 1 << 9 = 512 matches only the credits layer.
		credits.cameraRender.gameObject.AddComponent<InputManager>().layerMask = 1 << CreditsLayer;
		credits.generateInExecution = true;
		credits.scrollElements = Obj("ScrollElements", credits.transform).transform;
		credits.defaultFont = new Font("CreditsFont");
		credits.defaultFont.material = Mat("CreditsFont", Color.white, "GUI/Text Shader");
		credits.defaultColor = Color.white;
		// The background is black at 80 percent opacity.
		credits.backgroundRenderer = Visual("Background", credits.transform, Mat("CreditsBackground", new Color(0f, 0f, 0f, 0.8f)));
		// The title is size 60, the second line alone overrides the default colour, the third has
		// scale 30 and 20 extra units down, and the last has its own font.
		credits.content = new CreditsGenerator.CreditsLineContent[] {
			Line("CREDITS", 60, 0f, null, false, Vector3.zero),
			Line("Game design", 0, 0f, null, true, Vector3.zero),
			Line("Programming", 0, 30f, null, false, new Vector3(0f, -20f, 0f)),
			Line("Thanks for playing", 0, 0f, new Font("TitleFont"), false, Vector3.zero) };
		// Only the last line has its own font, so only it needs a text material here.
		credits.content[3].fontTTF.material = Mat("TitleFont", Color.white, "GUI/Text Shader");
		credits.initialListElement = Visual("ListTop", credits.scrollElements, null);
		credits.lastListElement = Visual("ListEnd", credits.scrollElements, null);
		// The list ends 440 units below its top; neither marker has a material.
		credits.lastListElement.transform.localPosition = new Vector3(0f, -440f, 0f);
		Fill(credits);
		// Set after Fill, so the back button is on the layer the credits camera's mask matches and
		// the HUD camera's does not.
		credits.backButton.gameObject.layer = CreditsLayer;
		return credits.gameObject;
	}

	static CreditsGenerator.CreditsLineContent Line(string _text, int _size, float _scale, Font _font, bool _colored, Vector3 _extra)
	{
		CreditsGenerator.CreditsLineContent line = new CreditsGenerator.CreditsLineContent();
		line.text = _text;
		line.fontSize = _size;
		line.fontScale = _scale;
		line.fontTTF = _font;
		line.overrideDefaultColor = _colored;
		// Every line carries the same orange (1, 0.5, 0), whether or not it sets
		// overrideDefaultColor.
		line.color = new Color(1f, 0.5f, 0f);
		line.extraLineSpacing = _extra;
		return line;
	}

	static void Level()
	{
		Persistent();
		// The level camera stands 3 up and 10 back and is tagged MainCamera.
		Camera cam = MakeCamera("MainCamera", new Vector3(0f, 3f, -10f), "MainCamera");
		GameObject player = Obj("Player");
		player.tag = "Player";
		player.AddComponent<MeshRenderer>().sharedMaterial = Mat("RobotSkin", Color.white);
		player.AddComponent<LifeModule>();
		RunbotPlayer runbot = player.AddComponent<RunbotPlayer>();
		// Starting charges are armor 1 of 2, shield 2 of 2 and shoot 1 of 3; the shield has a 5
		// second cooldown and a 3 second active time.
		runbot.robotSpecs = new RunbotPlayer.RobotSpecs { maxAutoArmorCharges = 2, currentAutoArmorCharges = 1, maxAutoShieldCharges = 2, currentAutoShieldCharges = 2, maxAutoShootCharges = 3, currentAutoShootCharges = 1, shieldCooldown = 5f, shieldActiveTime = 3f };
		// SetKeys is called on the gradient RunbotPlayer already holds: red at 0, green at 1, one
		// alpha key of 1.
		runbot.lifeColors.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.green, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f) });
		GameMode mode = Make<GameMode>("GameMode");
		mode.runbotPlayer = runbot;

		Camera hud = MakeCamera("HudCamera", new Vector3(1000f, 0f, -10f));
		hud.gameObject.AddComponent<InputManager>().layerMask = 1 << UiLayer;
		StartHud(new Vector3(1000f, 0f, 0f));
		// Every HUD element hangs under the HUD camera's transform, so it sits in that camera's
		// view at x 1000.
		Transform root = hud.transform;
		GameHudCanvas canvas = hud.gameObject.AddComponent<GameHudCanvas>();
		canvas.hudGamePlay = Make<HUDPlayerGamePlay>("HudGamePlay", root);
		// Depth 0 fills the pause panel's own fields without recursing into the children it
		// creates.
		canvas.popUpPause = Fill(Make<PanelPauseCanvas>("PausePanel", root, false), 0);
		canvas.hudMoneyPause = Make<MoneyPauseGamePlay>("HudMoneyPause", root);
		// Set before Fill, so the money pause shares this panel instead of getting a placeholder.
		canvas.hudMoneyPause.popUpPause = canvas.popUpPause;
		Fill(canvas.hudMoneyPause, 0);
		canvas.contain = Obj("Contain", root, false);
		canvas.loadingVideoPupUp = Obj("LoadingVideo", root, false);
		// The level store has no back flag, and its controller sits on the animator object.
		canvas.store = PopUp("Store", root, "StoreIn", "StoreOut");
		canvas.preGameOver = RevivePopUp(canvas, mode);
		// The coin label lives inside the revive popup's Content, so it shows only with that
		// popup.
		canvas.coins = Label("Coins", canvas.preGameOver.transform.Find("Content"));
		canvas.robotRenderPanel = Make<RotatoryElement>("RobotRenderPanel", root);
		canvas.robotRenderPanel.rotationSpeed = new Vector3(0f, 30f, 0f);
		canvas.overdriveSeconds = Make<BravoText>("OverdriveSeconds", root, false);

		Transform hudBase = Obj("HudBase", root).transform;
		canvas.consumablePropertiesParent = Obj("Consumables", hudBase);
		// Three charge rows of four slots each under the consumables parent.
		canvas.armorCharges = Charges("ArmorCharges", canvas.consumablePropertiesParent.transform);
		canvas.shieldCharges = Charges("ShieldCharges", canvas.consumablePropertiesParent.transform);
		canvas.shootsCharges = Charges("ShootCharges", canvas.consumablePropertiesParent.transform);
		canvas.shield = Make<SpriteButton>("Shield", hudBase);
		// HudShield goes straight onto the shield's object with AddComponent rather than
		// SceneKit.Add, so it takes no second HUD slot.
		Fill(canvas.shield.gameObject.AddComponent<HudShield>());
		canvas.pauseButton = Make<SpriteBorderButton>("PauseButton", root);
		// Touching pause calls ActiveResumeGame on the money pause HUD.
		canvas.pauseButton.onTouch += _touch => canvas.hudMoneyPause.ActiveResumeGame();
		canvas.upperBar = Obj("UpperBar", root, false).transform;
		// The top and bottom bars start inactive, 4.5 units above and below the HUD centre.
		canvas.upperBar.localPosition = new Vector3(0f, 4.5f, 0f);
		canvas.lowerBar = Obj("LowerBar", root, false).transform;
		canvas.lowerBar.localPosition = new Vector3(0f, -4.5f, 0f);
		canvas.lifeBar = Make<exSpriteBorder>("LifeBar", hudBase);
		canvas.lifeBar.height = 100f;
		canvas.lifeBar.width = 20f;
		GameObject bottom = Obj("BottomPanel", root);
		bottom.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 1f);
		// The bottom panel is the one element moved with the banner, with quantity 1.
		bottom.AddComponent<NoBannerMoveHelper>().quantity = 1f;
		canvas.elementsToMoveWithBanner = new Transform[] { bottom.transform };
		canvas.animatedTexts = new Transform[] { Obj("DistanceLabel", hudBase).transform, Obj("CoinsLabel", hudBase).transform };
		// Two HUD frame sprites, HudFrame0 and HudFrame1, pair with a damage gradient from white
		// at 0 to red at 1.
		canvas.affectOnDamage = Children<exSprite>(hudBase, "HudFrame", 2);
		canvas.damageGradient = new Gradient();
		canvas.damageGradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.red, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f) });
		canvas.damageFlash = Visual("DamageFlash", root, Mat("DamageFlash", Color.red));
		Animation flash = canvas.damageFlash.gameObject.AddComponent<Animation>();
		flash.AddClip(Clip("FlashWarning", 0.5f, WrapMode.Loop), "FlashWarning");
		// The 0.5 second looping FlashWarning clip becomes the default clip.
		flash.clip = flash.GetClip("FlashWarning");
		canvas.damageFlashColor = new Color(1f, 0f, 0f, 1f);
		canvas.damageShieldFlashColor = new Color(0f, 1f, 1f, 1f);
		canvas.metersColor = Color.white;
		canvas.pasiveLeftArrow = Obj("PasiveLeftArrow", root, false);
		canvas.pasiveRightArrow = Obj("PasiveRightArrow", root, false);
		canvas.pasiveUpArrow = Obj("PasiveUpArrow", root, false);
		canvas.pasiveDownArrow = Obj("PasiveDownArrow", root, false);
		// Built before Fill(canvas), so gameOver is already set and Fill leaves it alone.
		canvas.gameOver = GameOver(canvas, hud);
		Fill(canvas);
		GameHud gameHud = Make<GameHud>("GameHud", root);
		// GameHud shares the canvas's shield and arrow objects rather than getting its own.
		gameHud.shield = canvas.shield;
		gameHud.pasiveLeftArrow = canvas.pasiveLeftArrow;
		gameHud.pasiveRightArrow = canvas.pasiveRightArrow;
		gameHud.pasiveUpArrow = canvas.pasiveUpArrow;
		gameHud.pasiveDownArrow = canvas.pasiveDownArrow;
		MetersToNextRecord meters = Fill(Make<MetersToNextRecord>("MetersToRecord", hudBase));
		meters.textColor = Color.white;
		meters.newRecordColor = Color.yellow;
		meters.movableNode = meters.transform;

		CameraUIPositioner marker = Make<CameraUIPositioner>("PlayerMarker");
		marker.transformToFollow = player.transform;
		marker.offset = new Vector3(0f, 2f, 0f);
		// This quaternion is a 30 degree turn about x: sin 15° ≈ 0.2588 and cos 15° ≈ 0.9659.
		marker.offsetRotation = new Vector4(0.258819f, 0f, 0f, 0.9659258f);
		Visual("ShieldFlash", player.transform, Mat("ShieldFlash", Color.cyan)).gameObject.AddComponent<FlashFeedback>();
		Make<AimReticle>("AimReticle");
		GameObject enemy = Obj("Enemy");
		// A target 30 units ahead, with its own LifeModule.
		enemy.transform.position = new Vector3(3f, 0f, 30f);
		enemy.AddComponent<LifeModule>();
	}

	static HudFillableElements Charges(string _name, Transform _parent)
	{
		HudFillableElements charges = Make<HudFillableElements>(_name, _parent);
		// Slots are named Charge0 to Charge3; enabledColor is green, disabledColor gray and
		// notAvailibleColor black.
		charges.charges = Children<exSprite>(charges.transform, "Charge", 4);
		charges.enabledColor = Color.green;
		charges.disabledColor = Color.gray;
		charges.notAvailibleColor = Color.black;
		charges.showNotAvailibles = true;
		return charges;
	}

	// The revive popup: watch a video (then pay 1000 coins) to go on, or give up.
	static PopUpController RevivePopUp(GameHudCanvas _canvas, GameMode _mode)
	{
		PopUpController popUp = PopUp("PreGameOver", _canvas.transform, "PreGameOverIn", "PreGameOverOut");
		// PopUp always creates the Content child, so this lookup by name finds it.
		GameObject panel = popUp.transform.Find("Content").gameObject;
		Label("WatchVideo", panel.transform, "WATCH VIDEO");
		ButtonTo("WatchVideoButton", panel.transform, () => _canvas.WatchVideo(panel));
		// Giving up closes the popup, sends the close analytics and then ends the game, in that
		// order.
		ButtonTo("GiveUpButton", panel.transform, () => { popUp.Close(); _canvas.OnCloseAnalytics(); _mode.GameOver(); });
		ReviveReward reward = Make<ReviveReward>("ReviveReward", popUp.transform);
		// The reward's image and text start disabled.
		reward.gameObject.AddComponent<Image>().enabled = false;
		Label("RewardText", reward.transform).enabled = false;
		// Two power-up rewards: jetpack with value 3 and magnetic with value 5.
		reward.rewards = new List<PowReward> { Pow(PowType.JETPACK, 3f), Pow(PowType.MAGNETIC, 5f) };
		return popUp;
	}

	static PowReward Pow(PowType _type, float _value)
	{
		PowReward pow = new PowReward(_type);
		pow.value = _value;
		// Each power-up reward is named after its type, e.g. JETPACK.
		pow.name = _type.ToString();
		return pow;
	}

	static GameObject GameOver(GameHudCanvas _canvas, Camera _hud)
	{
		// The whole game over screen starts inactive under the HUD canvas.
		GameObject gameOver = Obj("GameOver", _canvas.transform, false);
		GameOverCanvas over = gameOver.AddComponent<GameOverCanvas>();
		over.Cards = PopUp("CardsPopUp", gameOver.transform, "CardsIn", "CardsOut");
		GameOverGifts gifts = over.Cards.transform.Find("Content").gameObject.AddComponent<GameOverGifts>();
		// Cards are Card0 to Card2 for money, skin and power-up, in that order, under the gifts
		// panel on the cards' Content.
		RewardType[] cards = { RewardType.MONEY, RewardType.SKIN, RewardType.POWERUP };
		for (int i = 0; i < cards.Length; i++)
			Make<Reward>("Card" + i, gifts.transform).type = cards[i];
		// The gift info popup starts inactive and points at the gifts panel.
		PopUpInfo info = Make<PopUpInfo>("GiftInfo", over.Cards.transform, false);
		info.panelGift = gifts;
		Fill(info);

		over.LevelUp = PopUp("LevelUpRoot", gameOver.transform, "LevelUpIn", "LevelUpOut", false, true);
		// With the controller on the content, LevelUp's object is the Content child; it is renamed
		// LevelUpPanel, and its parent, the animator object LevelUpRoot, is kept as levelUpRoot.
		GameObject panel = over.LevelUp.gameObject;
		panel.name = "LevelUpPanel";
		Transform levelUpRoot = panel.transform.parent;
		GameOverLevelUpCanvas levelUp = panel.AddComponent<GameOverLevelUpCanvas>();
		levelUp.levelUp = ButtonTo("LevelUpButton", panel.transform, levelUp.PressButtonNextLevel);
		levelUp.unlockButtonAnimator = levelUp.levelUp.gameObject.AddComponent<Animator>();
		levelUp.activeButton = Color.white;
		levelUp.inactiveColor = Color.gray;
		levelUp.textLevelUp = Label("LevelUpText", levelUp.levelUp.transform);
		levelUp.storePopUp = _canvas.store;
		levelUp.levelBar = Make<Image>("LevelBar", panel.transform);
		// Make goes through SceneKit.Add, which puts an Animator on the informer before the
		// component itself.
		ArmorInformer armor = Make<ArmorInformer>("ArmorInformer", panel.transform);
		armor.ExperienceBar = levelUp.levelBar;
		armor.armors = new List<Sprite> { new Sprite("Armor1"), new Sprite("Armor2"), new Sprite("Armor3"), new Sprite("Armor4"), new Sprite("Armor5") };
		// Depth 0 fills only the informer's own null fields.
		levelUp.armorInformer = Fill(armor, 0);
		levelUp.levelUpInformer = Obj("LevelUpInformer", panel.transform, false);
		// The informer's animator gets a 1 second LevelUp_Particles state.
		levelUp.levelUpInformer.AddComponent<Animator>().AddState("LevelUp_Particles", 1f);
		Label("LevelText", levelUp.levelUpInformer.transform);
		levelUp.levelUpInformerScript = levelUp.levelUpInformer.AddComponent<LevelUpInformer>();
		levelUp.ButtonUnlockSound = Make<FXSoundPlayer>("UnlockSound", panel.transform);
		levelUp.ButtonUnlockSound.clips = new AudioClip[] { new AudioClip("Unlock"), new AudioClip("Locked") };
		levelUp.cameraRender = Obj("GameOverCamera", gameOver.transform, false);
		levelUp.block = Obj("Block", panel.transform, false);
		levelUp.buttonHome = ButtonTo("HomeButton", panel.transform, _canvas.GoToMainMenuScene).gameObject;
		levelUp.buttonRun = ButtonTo("RunButton", panel.transform, _canvas.RestryGame).gameObject;
		levelUp.particleCoin = Make<ParticleSystem>("CoinParticles", panel.transform).gameObject.AddComponent<ParticleForceEditor>();
		levelUp.loadingVideoPupUp = Obj("LoadingVideo", levelUpRoot, false);
		// Declared first so the click handler can capture the variable; it is read only on click,
		// after ButtonTo has returned and set it.
		Button doubleCoins = null;
		doubleCoins = ButtonTo("DoubleCoinsButton", panel.transform, () => levelUp.WatchVideoLevelUp(doubleCoins.gameObject));
		Fill(levelUp, 0);

		// The box reward sits beside the game over root under the HUD canvas.
		BoxReward box = Make<BoxReward>("BoxReward", gameOver.transform.parent);
		box.rewardBoxConfig = new RewardBoxConfig { moneyRewardBase = 50, skinsCanBeUnlockedPerRange = 1, specialSkinsStartLevel = 10, specialSkinsCanBeUnlockedPerRange = 1, levelsRangeForArmorReward = 5 };
		// 21 rewards for i from 0 to 20: the type cycles power-up, money, skin by i % 3, and the
		// experience needed is 100 + 50i, e.g. 100 for i 0 and 1100 for i 20.
		for (int i = 0; i <= 20; i++)
		{
			RewardData data = new RewardData();
			data.type = i % 3 == 0 ? RewardType.POWERUP : (i % 3 == 1 ? RewardType.MONEY : RewardType.SKIN);
			data.SetExperienceRequired(100f + 50f * i);
			// Every reward carries a jetpack of value 2.
			data.powReward = new List<PowReward> { Pow(PowType.JETPACK, 2f) };
			box.rewards.Add(data);
		}
		// One sprite per PowType value, named after it, in enum order.
		foreach (PowType pow in Enum.GetValues(typeof(PowType)))
			box.powerUpSprites.Add(new Sprite(pow.ToString()));
		box.customizationChanger = Changer(gameOver.transform.parent);
		box.boxRewardPopUp = BoxRewardPopUp(_canvas);
		Fill(box, 0);
		return gameOver;
	}

	static GameObject Changer(Transform _parent)
	{
		CustomizerChangerEffects changer = Make<CustomizerChangerEffects>("CustomizerChanger", _parent);
		AnimationClip outClip = Clip("CustomizerChangerOut", 1f);
		// The out clip moves the changer's local y from 0 down to -2 over 1 second.
		outClip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, -2f)));
		changer.gameObject.AddComponent<Animation>().AddClip(outClip, "CustomizerChangerOut");
		changer.hitFloor = Make<ParticleSystem>("HitFloor", changer.transform).gameObject;
		changer.enableCustomizer = Make<ParticleSystem>("EnableCustomizer", changer.transform).gameObject;
		changer.upParticles = Make<ParticleSystem>("UpParticles", changer.transform).gameObject;
		changer.sparks = Make<ParticleSystem>("Sparks", changer.transform);
		changer.sparksSpawnPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			changer.sparksSpawnPoints[i] = Obj("SparksPoint" + i, changer.transform).transform;
			// Spark points sit at local x -1, 0 and 1.
			changer.sparksSpawnPoints[i].localPosition = new Vector3(i - 1f, 0f, 0f);
		}
		return Fill(changer).gameObject;
	}

	static PopUpInfoBoxReward BoxRewardPopUp(GameHudCanvas _canvas)
	{
		GameObject rewardCanvas = Obj("RewardCanvas", _canvas.transform);
		// The reward popup lives on its own ScreenSpaceCamera canvas under the HUD canvas.
		rewardCanvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		// Starts inactive, with an Animator and an FXSoundPlayer beside it.
		PopUpInfoBoxReward popUp = Make<PopUpInfoBoxReward>("BoxRewardPopUp", rewardCanvas.transform, false);
		popUp.gameObject.AddComponent<Animator>();
		popUp.gameObject.AddComponent<FXSoundPlayer>();
		popUp.sounds = new AudioClip[] { new AudioClip("ArmorReward"), new AudioClip("SkinReward") };
		popUp.armorSprites = new List<Sprite> { new Sprite("Armor1"), new Sprite("Armor2") };
		popUp.takeButton = ButtonTo("TakeButton", popUp.transform, popUp.TakeHandler);
		popUp.sellButton = ButtonTo("SellButton", popUp.transform, popUp.SellHandler).gameObject;
		popUp.okButton = ButtonTo("OkButton", popUp.transform, popUp.Close);
		// Shares the level store popup with the level-up panel.
		popUp.store = _canvas.store;
		popUp.panelGift = Obj("Gifts", rewardCanvas.transform);
		// Depth 0 fills only the popup's own remaining null fields.
		return Fill(popUp, 0);
	}
}

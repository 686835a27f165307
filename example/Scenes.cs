/*
 * Builds every scene in code. register maps scene names to builder methods, and each builder
 * creates GameObjects through a few helpers that build on one another: make, then sprite, then
 * button or popup. It then assigns the resulting components to the fields of the scripts that use
 * them. buildGame makes the camera first, because the HUD, menus and popups are children of the
 * camera's transform, and it makes the prefabs last, because buildPrefabs stores them in fields of
 * the GameController it has just created. Every placeholder asset is named after its object, plus
 * a frame index for sequences, so its name shows where it belongs.
 */
using UnityEngine;
using GAF.Core;

/// <summary>
/// What the engine's scene files would hold: the objects of each scene with their scripts and the fields the scripts
/// use, and the prefabs. The art is missing, so every sprite, texture and material is a blank placeholder. The example
/// program and the tests build their scenes here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The layer of the menu's no-click area.
	/// </summary>
	public const int NO_CLICK_LAYER = 8;

	/// <summary>
	/// Maps the names that Engine.loadScene takes to the methods that build them. Program loads
	/// intro first.
	/// </summary>
	public static void register()
	{
		Engine.registerScene("intro", buildIntro);
		// The title screen is the game scene with its title overlay.
		Engine.registerScene("TitleScreen", buildGame);
		Engine.registerScene("game", buildGame);
		Engine.registerScene("ending", buildEnding);
	}

	/// <summary>
	/// The movie clip is a child of the intro object, so it moves with it; the transition object
	/// sits at the root.
	/// </summary>
	private static void buildIntro()
	{
		camera();
		RalnozoIntro intro = make("intro", null, Vector3.zero).AddComponent<RalnozoIntro>();
		intro.anim = make("intro animation", intro.transform, Vector3.zero).AddComponent<GAFMovieClip>();
		make("transition", null, Vector3.zero).AddComponent<Transition>();
	}

	private static void buildEnding()
	{
		camera();
		Ending ending = make("ending", null, Vector3.zero).AddComponent<Ending>();
		ending.cutScene = sprite("ending cut scene", ending.transform, Vector3.zero);
		ending.theEnd = sprite("the end", ending.transform, new Vector3(0f, 0f, 0f));
		// Built inactive, so of the ending's pictures only the cut scene and the question mark
		// show at first.
		ending.theEnd.SetActive(false);
		ending.questionMark = sprite("question mark", ending.transform, new Vector3(30f, -6f, 0f));
	}

	private static void buildGame()
	{
		// The camera comes first, because most of what follows is parented to cam.
		Transform cam = camera().transform;

		Particles particles = make("particles", null, Vector3.zero).AddComponent<Particles>();
		particles.borderMaterial = new Material { name = "border" };
		GameObject dust = prefab(sprite("dust particle", null, Vector3.zero));
		particles.dustParticles = new GameObject[] { dust };
		// bodySprite gives each dispenser piece a Rigidbody2D; prefab returns its argument, so the
		// calls nest.
		particles.gemDispenserParticles = new GameObject[] { prefab(bodySprite("dispenser piece left")), prefab(bodySprite("dispenser piece right")) };

		// The name must stay AdsManager, since the video ad plugin messages the object by that
		// name.
		make("AdsManager", null, Vector3.zero).AddComponent<AdsManager>();
		make("fps counter", null, Vector3.zero).AddComponent<FpsCounter>();

		GameObject characterObject = make("character", null, new Vector3(0f, -5f, 0f));
		characterObject.tag = "Player";
		// The body starts kinematic, so the character hangs at y -5 inside the cage, which is
		// built at the same spot. Cage turns isKinematic off and shows the hidden sprite on the
		// first hold; only then does the gravity scale of 5 act.
		Rigidbody2D body = characterObject.AddComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.gravityScale = 5f;
		characterObject.AddComponent<CircleCollider2D>().radius = 1f;
		Character character = characterObject.AddComponent<Character>();
		character.sprite_go = sprite("character sprite", characterObject.transform, Vector3.zero);
		character.sprite_go.GetComponent<SpriteRenderer>().enabled = false;

		GameObject cage = sprite("cage", null, new Vector3(0f, -5f, 0f));
		GameObject cutScene = sprite("cut scene", null, new Vector3(43f, 0f, 0f));

		GameController gc = make("game controller", null, Vector3.zero).AddComponent<GameController>();
		gc.character = character;
		// The Cage script goes on the cage sprite itself, so hiding the cage object at release
		// also stops its swing.
		gc.cage = cage.AddComponent<Cage>();
		gc.cutScene = cutScene;
		gc.particles = particles;
		gc.shapeMaterial = new Material { name = "wall" };
		gc.wallTextures = textures("wall");
		gc.stoneBorderTextures = textures("stone border");
		gc.normalTopBorderTextures = textures("top border");
		gc.sideBorderTextures = textures("side border");
		gc.bottomBorderTextures = textures("bottom border");
		gc.dustParticleSprites = sprites("dust", 34);

		// The HUD and the popups move with the camera.
		gc.background = sprite("background", cam, new Vector3(0f, 0f, 20f)).AddComponent<Background>();
		gc.background.sprites = sprites("background", 4);
		gc.cogButton = button("cog", cam, Vector3.zero, new Vector2(3f, 3f));
		gc.gemCounter = sprite("gem counter", cam, Vector3.zero);
		gc.gemText = text("gem text", gc.gemCounter.transform, new Vector3(2f, 0f, 0f));
		gc.scoreContainer = make("score", cam, Vector3.zero);
		gc.scoreText = text("score text", gc.scoreContainer.transform, Vector3.zero);
		gc.best = sprite("best", gc.scoreContainer.transform, Vector3.zero);
		gc.bestText = text("best text", gc.best.transform, new Vector3(0f, -1.5f, 0f));
		gc.shareButton = button("share", gc.scoreContainer.transform, Vector3.zero, new Vector2(3f, 3f));
		gc.bestInGame = sprite("best in game", cam, new Vector3(0f, 12f, 4f));
		gc.bestInGameFrames = sprites("best in game", 40);
		gc.levelTitle = sprite("level title", cam, new Vector3(0f, 6f, 4f));
		gc.levelTitleSprites = sprites("level title", 4);
		gc.darkOverlay = sprite("dark overlay", cam, new Vector3(0f, 0f, 3f));
		gc.darkOverlay.SetActive(false);

		// The menu and its popups hang from the camera, so they keep their place on screen as the
		// level scrolls.
		gc.mainMenu = make("menu", cam, Vector3.zero).AddComponent<MainMenu>();
		buildMenu(gc.mainMenu);
		// The unlock popup is a child of the camera, not of the menu, and holds a link back to it.
		// Program.state reports it open only while its object is active in the hierarchy.
		gc.mainMenu.unlockPopup = popup<UnlockPopup>("unlock popup", cam);
		gc.mainMenu.unlockPopup.mainMenu = gc.mainMenu;
		gc.mainMenu.unlockPopup.price = text("unlock price", gc.mainMenu.unlockPopup.transform, new Vector3(0f, 3f, 0f));
		gc.mainMenu.unlockPopup.payButton = button("unlock pay", gc.mainMenu.unlockPopup.transform, new Vector3(0f, -3f, 0f), new Vector2(8f, 3f));
		gc.mainMenu.unlockPopup.closeButton = button("unlock close", gc.mainMenu.unlockPopup.transform, new Vector3(0f, -9f, 0f), new Vector2(8f, 3f));

		gc.pauseMenu = make("pause menu", cam, new Vector3(0f, 0f, 2f)).AddComponent<PauseMenu>();
		gc.pauseMenu.continueButton = button("pause continue", gc.pauseMenu.transform, new Vector3(0f, 4f, 0f), new Vector2(8f, 3f));
		gc.pauseMenu.restartButton = button("pause restart", gc.pauseMenu.transform, new Vector3(0f, 0f, 0f), new Vector2(8f, 3f));
		gc.pauseMenu.exitButton = button("pause exit", gc.pauseMenu.transform, new Vector3(0f, -4f, 0f), new Vector2(8f, 3f));
		// Built inactive; Program.state asks the pause menu itself whether it is open.
		gc.pauseMenu.gameObject.SetActive(false);

		ContinuePopup continuePopup = popup<ContinuePopup>("continue popup", cam);
		gc.continuePopup = continuePopup;
		continuePopup.cost = text("continue cost", continuePopup.transform, new Vector3(0f, 3f, 0f));
		continuePopup.payButton = button("continue pay", continuePopup.transform, new Vector3(-5f, -3f, 0f), new Vector2(8f, 3f));
		continuePopup.watchButton = button("watch ad", continuePopup.transform, new Vector3(5f, -3f, 0f), new Vector2(8f, 3f));
		// The watch and free continue buttons share the place (5, -3). The two unavailable sprites
		// sit at that place too, one unit nearer the camera, so whichever is active covers the
		// button behind it.
		continuePopup.freeContinueButton = button("free continue", continuePopup.transform, new Vector3(5f, -3f, 0f), new Vector2(8f, 3f));
		continuePopup.freeContinueSprites = sprites("free continue", 20);
		continuePopup.closeButton = button("continue close", continuePopup.transform, new Vector3(0f, -9f, 0f), new Vector2(8f, 3f));
		continuePopup.adUnavailable = sprite("ad unavailable", continuePopup.transform, new Vector3(5f, -3f, -1f));
		continuePopup.freeContinueUnavailable = sprite("free continue unavailable", continuePopup.transform, new Vector3(5f, -3f, -1f));

		gc.storePopup = popup<StorePopup>("store popup", cam);
		gc.storePopup.buyButton = button("store buy", gc.storePopup.transform, new Vector3(0f, -3f, 0f), new Vector2(8f, 3f));
		gc.storePopup.closeButton = button("store close", gc.storePopup.transform, new Vector3(0f, -9f, 0f), new Vector2(8f, 3f));

		// Called last, because buildPrefabs writes into gc's prefab fields.
		buildPrefabs(gc);
	}

	private static void buildMenu(MainMenu menu)
	{
		Transform t = menu.transform;
		menu.centerFrame = sprite("center frame", t, new Vector3(0f, 0f, 0f));
		menu.centerFrameSprites = sprites("center frame", 7);
		menu.finger = sprite("finger", t, new Vector3(0f, -2f, -1f));
		menu.fingerSprites = sprites("finger", 12);
		menu.tapAndHold = sprite("tap and hold", t, new Vector3(0f, 2f, -1f));
		menu.levelSelectButton = button("level select", t, new Vector3(0f, -12f, 0f), new Vector2(5f, 3f));
		menu.lock_go = sprite("lock", menu.levelSelectButton.transform, new Vector3(0f, 0f, -1f));
		menu.lockSprites = sprites("lock", 8);
		menu.availableLevelSprites = sprites("level", 4);
		menu.availableLevelDownSprites = sprites("level down", 4);
		menu.greyedLevelSprites = sprites("greyed level", 4);
		menu.leftButton = button("left", t, new Vector3(-7f, -12f, 0f), new Vector2(3f, 3f));
		menu.rightButton = button("right", t, new Vector3(7f, -12f, 0f), new Vector2(3f, 3f));
		menu.achievementButton = button("achievements", t, new Vector3(-7f, -17f, 0f), new Vector2(4f, 3f));
		menu.highscoreButton = button("leaderboard", t, new Vector3(7f, -17f, 0f), new Vector2(4f, 3f));
		// These two share a place at the bottom of the screen; their art sits either side of it.
		menu.removeAdsButton = button("remove ads", t, Vector3.zero, new Vector2(6f, 3f));
		// Both buttons sit at the menu's origin; only their collider offsets of -4 and 4 split the
		// shared strip into a left half and a right half.
		menu.removeAdsButton.GetComponent<BoxCollider2D>().offset = new Vector2(-4f, 2f);
		menu.moreRalnozoButton = button("more games", t, Vector3.zero, new Vector2(6f, 3f));
		menu.moreRalnozoButton.GetComponent<BoxCollider2D>().offset = new Vector2(4f, 2f);
		menu.googleButton = button("sign in", t, Vector3.zero, new Vector2(4f, 3f));
		menu.unlockFlash = sprite("unlock flash", t, new Vector3(0f, -12f, -2f));
		menu.unlockFlashSprites = sprites("unlock flash", 11);
		menu.exclamationMark = sprite("exclamation mark", t, new Vector3(2f, -10f, -2f));
		menu.exclamationSprites = sprites("exclamation mark", 16);
		menu.exclamationMark.SetActive(false);
		menu.halo = sprite("halo", t, new Vector3(0f, -12f, 1f));
		// Taps on the buttons below the frame and along the top work the menu and do not start a run.
		menu.noClickArea = make("no click area", t, new Vector3(0f, -16f, 0f));
		menu.noClickArea.layer = NO_CLICK_LAYER;
		// Two trigger boxes on one object. top 0 gives a 23 by 14 box centred on the area, which
		// is 16 below the menu's origin; top 30 gives a 23 by 6 box 30 above the area, which is 14
		// above the menu's origin.
		foreach (float top in new float[] { 0f, 30f })
		{
			BoxCollider2D area = menu.noClickArea.AddComponent<BoxCollider2D>();
			area.size = new Vector2(23f, (top == 0f) ? 14f : 6f);
			area.offset = new Vector2(0f, top);
			area.isTrigger = true;
		}
		// 1 << 8 is 256, a layer mask that matches only the no-click layer set above.
		menu.noClickMask = 1 << NO_CLICK_LAYER;
	}

	private static void buildPrefabs(GameController gc)
	{
		GameObject gem = sprite("gem", null, Vector3.zero);
		// A trigger, so the character passes through the gem instead of bouncing off it.
		CircleCollider2D gemCollider = gem.AddComponent<CircleCollider2D>();
		gemCollider.radius = 1f;
		gemCollider.isTrigger = true;
		Gem gemScript = gem.AddComponent<Gem>();
		gemScript.sprites = sprites("gem", 63);
		gemScript.collectSprites = sprites("gem collect", 12);
		gc.gem_pref = prefab(gem);

		GameObject dispenser = sprite("gem dispenser", null, Vector3.zero);
		// Not a trigger, so the 6 by 6 dispenser is solid.
		dispenser.AddComponent<BoxCollider2D>().size = new Vector2(6f, 6f);
		GemDispenser dispenserScript = dispenser.AddComponent<GemDispenser>();
		dispenserScript.flashSprites = sprites("dispenser flash", 10);
		dispenserScript.gemSprites = sprites("dispenser gem", 36);
		gc.gemDispenser_pref = prefab(dispenser);

		// The solid pad, and in front of it the trigger that tells the pad the player is in front.
		GameObject jumppad = sprite("jumppad", null, Vector3.zero);
		jumppad.AddComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
		BoxCollider2D front = jumppad.AddComponent<BoxCollider2D>();
		front.size = new Vector2(3f, 2f);
		// The trigger covers local y 0.5 to 2.5, which starts at the solid pad's top edge: 1.5 ±
		// 2/2 against 1/2.
		front.offset = new Vector2(0f, 1.5f);
		front.isTrigger = true;
		jumppad.AddComponent<Jumppad>().sprites = sprites("jumppad", 8);
		gc.jumppad_pref = prefab(jumppad);

		GameObject gate = make("gate", null, Vector3.zero);
		// The gate object has no sprite of its own; the one 18 wide collider spans its three parts
		// at x -6, 0 and 6. Chunk links each button item to the gate built before it.
		gate.AddComponent<BoxCollider2D>().size = new Vector2(18f, 1.5f);
		Gate gateScript = gate.AddComponent<Gate>();
		gateScript.parts = new GameObject[] { sprite("gate tip", gate.transform, new Vector3(-6f, 0f, 0f)), sprite("gate body", gate.transform, Vector3.zero), sprite("gate body", gate.transform, new Vector3(6f, 0f, 0f)) };
		gateScript.tipDeactivateSprites = sprites("gate tip off", 8);
		gateScript.bodyDeactivateSprites = sprites("gate body off", 8);
		gateScript.tipRotateSprites = sprites("gate tip turn", 24);
		gateScript.bodyRotateSprites = sprites("gate body turn", 24);
		gc.gate_pref = prefab(gate);

		// Wide enough that a character the jumppad's launch drifted off the centre line still meets it.
		GameObject gateButton = sprite("gate button", null, Vector3.zero);
		gateButton.AddComponent<BoxCollider2D>().size = new Vector2(8f, 1f);
		gateButton.AddComponent<GateButton>();
		gc.gateButton_pref = prefab(gateButton);

		// The sheath's body takes the messages of the spike's collider, which moves with the spike.
		GameObject sheath = sprite("spike sheath", null, Vector3.zero);
		// The kinematic body holds the sheath in place, and it is the body that receives the spike
		// child's collider messages.
		sheath.AddComponent<Rigidbody2D>().isKinematic = true;
		HiddenSpike spike = sheath.AddComponent<HiddenSpike>();
		spike.spike = sprite("spike", sheath.transform, new Vector3(0f, 0.84f, 5f));
		spike.spike.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1.5f);
		gc.spike_sheath_pref = prefab(sheath);

		GameObject goop = make("goop", null, Vector3.zero);
		GoopDrip drip = goop.AddComponent<GoopDrip>();
		drip.goopDrips = new LinkedChain[] { sprite("goop drip", goop.transform, new Vector3(-1f, 0f, 0f)).AddComponent<LinkedChain>(), sprite("goop drip", goop.transform, new Vector3(1f, 0f, 0f)).AddComponent<LinkedChain>() };
		// A one-element array; Chunk clones element 0 for each goop item.
		gc.goop_front_pref = new GameObject[] { prefab(goop) };

		GameObject funnel = sprite("funnel", null, Vector3.zero);
		funnel.AddComponent<Funnel>();
		gc.funnel_middle_pref = prefab(funnel);
	}

	private static GameObject camera()
	{
		GameObject go = make("Main Camera", null, new Vector3(0f, 0f, -10f));
		// The MainCamera tag is what Camera.main looks for; Program.press uses it to turn world
		// positions into screen points.
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		// Added after the Camera, because CameraScaleController's Awake reads the Camera component
		// to set its orthographic size.
		go.AddComponent<CameraScaleController>();
		return go;
	}

	private static T popup<T>(string name, Transform cam) where T : PopupWindow, new()
	{
		// Every popup is a sprite 2 units in front of the camera's plane, under cam, and starts
		// inactive until it is opened.
		GameObject go = sprite(name, cam, new Vector3(0f, 0f, 2f));
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	private static GameObject make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the local position, so the position is measured from the
		// parent. With a null parent, local and world positions are the same.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	private static GameObject sprite(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = make(name, parent, localPosition);
		// The placeholder sprite takes the object's name, so the button helper can reuse it as the
		// button's up sprite.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return go;
	}

	private static GameObject bodySprite(string name)
	{
		GameObject go = sprite(name, null, Vector3.zero);
		// Unlike the character and the spike sheath, the kinematic flag is left as it is.
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	/// <summary>
	/// A button whose collider is a trigger, so that it works the menus and is no wall for the character.
	/// </summary>
	private static SimpleButton button(string name, Transform parent, Vector3 localPosition, Vector2 size)
	{
		GameObject go = sprite(name, parent, localPosition);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = true;
		SimpleButton b = go.AddComponent<SimpleButton>();
		// The up sprite is the renderer's own placeholder; the down sprite is a new one named with
		// " down" added.
		b.spriteUp = go.GetComponent<SpriteRenderer>().sprite;
		b.spriteDown = new Sprite { name = name + " down" };
		return b;
	}

	private static TextComponent text(string name, Transform parent, Vector3 localPosition)
	{
		// A bare object without a sprite renderer, carrying a TextMesh and then the TextComponent.
		GameObject go = make(name, parent, localPosition);
		go.AddComponent<TextMesh>();
		return go.AddComponent<TextComponent>();
	}

	private static GameObject prefab(GameObject go)
	{
		// Registers the object with the engine and hands back the same object, so the result can
		// be stored or nested in another call.
		Engine.makePrefab(go);
		return go;
	}

	private static Sprite[] sprites(string name, int count)
	{
		Sprite[] result = new Sprite[count];
		// sprites("lock", 8) gives "lock 0" through "lock 7"; a count of 0 gives an empty array.
		for (int i = 0; i < count; i++)
		{
			result[i] = new Sprite { name = name + " " + i };
		}
		return result;
	}

	private static Texture[] textures(string name)
	{
		// Always four textures, named with the indices 0 to 3.
		Texture[] result = new Texture[4];
		for (int i = 0; i < 4; i++)
		{
			result[i] = new Texture { name = name + " " + i };
		}
		return result;
	}
}

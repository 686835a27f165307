/*
 * Runs the game scene: it builds a vertical stream of level chunks, moves the camera, animates the
 * HUD, and sends taps and keys to pausing, menus and the held-input flag. Awake registers the
 * chunk templates, reads the chosen level and any carried-over run state from GlobalSettings, and
 * lays out a first chunk plus three picked ones. As the character falls, Update adds chunks below
 * it through chooseNextChunk, which sets a target difficulty and hands the random search to
 * loopThroughChunks. FixedUpdate steps the frame-counted timers. Most timers follow one pattern: 0
 * means idle, setting 1 starts them, and they count up each step until a fixed end value resets
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	public const float DEPTH_SHAPE = -2f;
	public const float DEPTH_CHARACTER = 0f;
	/// <summary>
	/// updateCamera subtracts this from the character's y, so the camera centre sits 10 units below
	/// the character.
	/// </summary>
	public const float DEPTH_BACKGROUND = 10f;

	public GameObject character_pref;
	public GameObject cage_pref;
	public GameObject beard_pref;
	public GameObject mine_pref;
	public GameObject spike_pref;
	public GameObject appearing_spike_pref;
	public GameObject spike_sheath_pref;
	public GameObject gem_pref;

	public Sprite[] tileSprites_new;
	public GameObject[] tilePrefabs;

	public GameObject funnel_left_start_pref;
	public GameObject funnel_right_start_pref;
	public GameObject funnel_middle_pref;
	public GameObject funnel_left_end_pref;
	public GameObject funnel_right_end_pref;
	public GameObject pipe_entry_pref;
	public GameObject pipe_middle_pref;
	public GameObject pipe_exit_pref;
	public GameObject crusherLeft_pref;
	public GameObject crusherRight_pref;
	public GameObject crusherVentLeft_pref;
	public GameObject crusherVentRight_pref;
	public GameObject deadlyCrusherLeft_pref;
	public GameObject deadlyCrusherRight_pref;
	public GameObject gemDispenser_pref;
	public GameObject bouncingSpike_pref;
	public GameObject torque_pref;
	public GameObject shaft_pref;
	public GameObject linkedChain_pref;
	public GameObject jumppad_pref;
	public GameObject gate_pref;
	public GameObject gateOpening_pref;
	public GameObject gateButton_pref;
	public GameObject pot_pref;
	public GameObject chest_pref;
	public GameObject chest_base_pref;
	public GameObject lamp_pref;

	public GameObject scorePlate_pref;
	public GameObject scoreChain_short_pref;
	public GameObject scoreChain_long_pref;
	public GameObject shackleWallPin_pref;
	public GameObject ropeWallPin_pref;

	public GameObject drain_pref;
	public GameObject[] chain_big_pref;
	public GameObject[] shackle_pref;

	public GameObject[] rope_front_pref;
	public GameObject[] rope_back_pref;
	public GameObject[] goop_front_pref;
	public GameObject[] goop_back_pref;
	public GameObject[] bone_pref;
	public GameObject spikeBall1_pref;


	public Material shapeMaterial;

	public Texture[] wallTextures;
	public Texture[] stoneBorderTextures;
	public Texture[] normalTopBorderTextures;
	public Texture[] sideBorderTextures;
	public Texture[] bottomBorderTextures;

	public Material customSprite;


	public GameObject pushCollider_pref;

	public Sprite[] dustParticleSprites;

	public GameObject debug_point_pref;

    /// <summary>
    /// These are indexed by theme 0 to 3. Each is the chunkBuildScoreInLevel at which
    /// chooseNextChunk ends that theme and wraps on to the next. Each is also the scale for target
    /// difficulty: in theme 0, a build score of 7 gives 7 / (15 - 1) = 0.5.
    /// </summary>
    public int[] chunkscores = new int[] { 15, 20, 25, 30 };

	public SimpleButton cogButton;
	public GameObject gemCounter;
	public TextComponent gemText;
	/// <summary>
	/// While above 0, Update runs a flash on the gem counter and advances this once per frame. The
	/// flash returns it to 0 when it ends.
	/// </summary>
	public int gemCounterFlashTimer = 0;
	public GameObject scoreContainer;
	public TextComponent scoreText;
	public GameObject best;
	public TextComponent bestText;
	public GameObject bestInGame;
	public Sprite[] bestInGameFrames;
	public GameObject levelTitle;
	public Sprite[] levelTitleSprites;
	public SimpleButton shareButton;
	public MainMenu mainMenu;
	public PauseMenu pauseMenu;
	public GameObject darkOverlay;
	public ContinuePopup continuePopup;

	public StorePopup storePopup;


	public Background background;

	public Character character;

	public Cage cage;

	public Particles particles;

	public GameObject cutScene;

	public float screenRatio;


	/// <summary>
	/// Update sets this back to true on every mouse-up.
	/// </summary>
	public bool canJumpAgain = true;

	/// <summary>
	/// There is one entry per theme. THEME_TEMPLATES is a struct, but indexing the array reaches
	/// the stored element itself, so Awake can assign its lists in place.
	/// </summary>
	public GameController.THEME_TEMPLATES[] chunkTemplates = new GameController.THEME_TEMPLATES[4];
	public List<Chunk> chunks = new List<Chunk>();

	public static GameController instance;

	public bool holding = false;

	private float xCamera;
	private float yCamera;

	protected float screenShakeXValue;
	protected float screenShakeYValue;

	/// <summary>
	/// Every Chunk.create call in this class is passed this value. Nothing in this class changes
	/// it.
	/// </summary>
	public float currentChunkPos;
	public ChunkTemplate chunkTemplateEndThemeMiddle;
	public ChunkTemplate chunkTemplateEndThemeLeft;
	public ChunkTemplate chunkTemplateStart;
	/// <summary>
	/// Index into chunks of the chunk the character is in. Update moves it by one at a time as the
	/// character's y crosses chunkYPos boundaries.
	/// </summary>
	public int currentChunk = 0;

	public int timer;
	public int screenShakeTimer = 0;

	/// <summary>
	/// Starts at 1 so the cut scene runs from the first step. Any value above 0 means the cut scene
	/// is running, and endCutScene sets it to 0.
	/// </summary>
	private int cutSceneTimer = 1;
	private float cutSceneCagePos;
	private float cutSceneCageVel = 1f;


	/// <summary>
	/// Counts FixedUpdate steps since the last dust particle was spawned, for the throttle in
	/// generateDustParticle.
	/// </summary>
	public int lastDustTimer;
	public List<GameController.PARTICLE> dustParticles = new List<GameController.PARTICLE>();

	/// <summary>
	/// theme is the look currently shown and is set through changeTheme. buildingTheme is the theme
	/// of the chunks being generated. nextBuildingTheme goes up when a theme-end chunk is chosen,
	/// wraps from 3 to 0, and buildingTheme takes its value on the next chooseNextChunk call.
	/// </summary>
	public int theme = 0;
	public int buildingTheme = 0;
	public int nextBuildingTheme = 0;

	public int chunkBuiltScore = 0;
	/// <summary>
	/// chooseNextChunk resets this to 0 each time it returns a theme-end chunk, and it drives that
	/// method's target difficulty.
	/// </summary>
	public int chunkBuildScoreInLevel = 0;
	public int score = 0;
	public int scoreInLevel = 0;
	private int scoreChangeTimer = 0;
	public int telephoneTimer = 0;

	/// <summary>
	/// With this set, Awake creates every registered template in one list instead of building a
	/// playable sequence.
	/// </summary>
	public bool SAVE_MODE;
	public bool TEST_MODE;

	public int usedContinues;

	/// <summary>
	/// Each of these two runs from 1 up to 59 in Update and then returns to 0. Starting the
	/// move-out also cancels any move-in that is still running.
	/// </summary>
	public int moveScoreInTimer = 0;
	public int moveScoreOutTimer = 0;
	private int bestScoreTimer = 0;
	/// <summary>
	/// Counts repeats of the middle section of the best-score animation, from 1 up to 5.
	/// </summary>
	private int bestScoreLoops = 1;
	public int levelTitleTimer = 0;

	/// <summary>
	/// Once started, this counts up to 5 in FixedUpdate and then resets to 0.
	/// </summary>
	public int hitPotTimer = 0;
	public Pot lastHitPot;

	public int totalBrokenPots;
	public int totalBrokenGemDispensers;
	public int totalGemCollectedInRun;
	private bool hasSeenBest = false;

	public bool hasSeenHiddenSpikes = false;
	/// <summary>
	/// These hold positions in theme 0's side and middle template lists, recorded while Awake
	/// registers the templates.
	/// </summary>
	public int indexFirstHiddenSpikesChunk = 0;
	public int indexPotsOnlyChunk = 0;
	/// <summary>
	/// Any value above 0 raises the target difficulty in chooseNextChunk to at least 3.
	/// </summary>
	public int totalLoops = 0;

	public GameObject screenCapture;
	public Camera cameraRT;

	private bool hasPaused = false;
	private int squeakTimer = 0;

	/// <summary>
	/// The instance is assigned first, so code that runs during the rest of Awake can already reach
	/// this object through it.
	/// </summary>
	void Awake()
	{
		instance = this;

		Application.targetFrameRate = 60;

		Time.timeScale = 1f;

		// x = 43 is the cut-scene camera position. updateCamera holds the camera there for as long
		// as cutSceneTimer is above 0.
		Camera.main.transform.position = new Vector3(43f, 0, Camera.main.transform.position.z);

		// The per-theme lists are created before the registrations below, which read their counts.
		for (int i = 0; i < 4; i++)
		{
			chunkTemplates[i].chunkTemplatesMiddle = new List<ChunkTemplate>();
			chunkTemplates[i].chunkTemplatesSide = new List<ChunkTemplate>();
		}

		// Editor builds register only this short fixed set of templates, so the full list below is
		// skipped.
		if(GlobalSettings.getSharedInstance().isEditorBuild())
		{
			ChunkTemplate.create("test", ChunkTemplate.JUNCTION.START, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MR_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_RL_3", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);

			ChunkTemplate.create("ch_t2_ML_start", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_t2_MM_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t2_RL_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);

			ChunkTemplate.create("ch_t3_MM_start", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t3_LM_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t3_LM_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t3_LL_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
		}
		else
		{
			// THEME 1
			if(TEST_MODE)
			{
				ChunkTemplate.create("test", ChunkTemplate.JUNCTION.START, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			}
			else
			{
				ChunkTemplate.create("ch_start", ChunkTemplate.JUNCTION.START, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			}

			ChunkTemplate.create("ch_MM_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_2", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_3", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_4", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_4_2", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_5", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_6", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_7", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_8", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			// Records Count - 1 of theme 0's middle list at this point in registration.
			// loopThroughChunks compares against it to keep one particular middle chunk from
			// following itself.
			indexPotsOnlyChunk = chunkTemplates[0].chunkTemplatesMiddle.Count -1;
			ChunkTemplate.create("ch_MM_9", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_10", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_11", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_12", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_13", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_MM_the_grinder", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_MR_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_MR_2", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_j_MR_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, 0, true, 3);

			ChunkTemplate.create("ch_ML_chicken_mines", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_ML_playing_chicken", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_ML_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);

			ChunkTemplate.create("ch_e_M_1", ChunkTemplate.JUNCTION.END_THEME_MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_e_L_1", ChunkTemplate.JUNCTION.END_THEME_LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_LL_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_1_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_2_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_3", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_3_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_4", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_4_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_4_3", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_5", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_5_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_6", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_LL_7", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);

			ChunkTemplate.create("ch_LM_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_LM_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_LM_3", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_LM_4", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_LM_dont_do_nothin", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_LM_tap_stop_tap", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_LR_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_3", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_4", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_5", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_6", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);
			ChunkTemplate.create("ch_LR_7", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);

			ChunkTemplate.create("ch_RM_choice_time", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_RM_choice_time_2", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_j_RM_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.MIDDLE, 0, true, 3);

			ChunkTemplate.create("ch_RL_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_RL_2", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_RL_3", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_RL_4", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_RL_5", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			// Records Count - 1 of theme 0's side list at this point. Until hidden spikes have
			// been seen, loopThroughChunks forces this index whenever it draws a hidden-spikes
			// side template.
			indexFirstHiddenSpikesChunk = chunkTemplates[0].chunkTemplatesSide.Count -1;
			ChunkTemplate.create("ch_RL_6", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);


			ChunkTemplate.create("ch_RR_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);

			// THEME 2
			ChunkTemplate.create("ch_t2_ML_start", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);

			ChunkTemplate.create("ch_t2_RL_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_t2_RM_bouncing_spike_01", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_t2_MM_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t2_MM_2_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t2_MM_jumpy_mine", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_t2_MR_crusher_twice", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, -1, false, 1);

			ChunkTemplate.create("ch_t2_LM_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);
			ChunkTemplate.create("ch_t2_LM_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, -1, false, 1);

			ChunkTemplate.create("ch_t2_LL_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_t2_LL_1_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_t2_LL_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);
			ChunkTemplate.create("ch_t2_LL_risky_bouncey", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, -1, false, 1);


			// THEME 3
			ChunkTemplate.create("ch_t3_MM_start", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, 2, false, 1);

			ChunkTemplate.create("ch_t3_MR_sacred_geometry", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.RIGHT, 2, false, 1);

			ChunkTemplate.create("ch_t3_ML_slopey_run", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, 2, false, 1);

			ChunkTemplate.create("ch_t3_LM_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, 2, false, 1);
			ChunkTemplate.create("ch_t3_LM_2", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, 2, false, 1);
			ChunkTemplate.create("ch_t3_LM_deceptive_gate", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, 2, false, 1);
			ChunkTemplate.create("ch_t3_LM_harder_gate", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, 2, false, 1);

			ChunkTemplate.create("ch_t3_LL_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, 2, false, 1);

			ChunkTemplate.create("ch_t3_LR_internal_organs", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, 2, false, 1);

			// THEME 4
			ChunkTemplate.create("ch_t4_ML_chest_pockets", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, 3, false, 1);

			ChunkTemplate.create("ch_t4_MM_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, 3, false, 1);

			ChunkTemplate.create("ch_t4_RR_1", ChunkTemplate.JUNCTION.RIGHT, ChunkTemplate.JUNCTION.RIGHT, 3, false, 1);

			ChunkTemplate.create("ch_t4_LL_1", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.LEFT, 3, false, 1);
			ChunkTemplate.create("ch_t4_ML_1", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.LEFT, 3, false, 1);
			ChunkTemplate.create("ch_t4_MM_delayed_chest", ChunkTemplate.JUNCTION.MIDDLE, ChunkTemplate.JUNCTION.MIDDLE, 3, false, 1);
			ChunkTemplate.create("ch_t4_LM_chests_pots", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.MIDDLE, 3, false, 1);
			ChunkTemplate.create("ch_t4_LR_chests_choice", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, 3, false, 1);
			ChunkTemplate.create("ch_t4_LR_chests_pinball", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, 3, false, 1);
			ChunkTemplate.create("ch_t4_LR_chests_quick", ChunkTemplate.JUNCTION.LEFT, ChunkTemplate.JUNCTION.RIGHT, 3, false, 1);
		}


		// The start theme comes from the level the player selected. A run that continues after the
		// ending replaces it with theme 0 below.
		theme = GlobalSettings.getSharedInstance().selectedLevel;


		buildingTheme = theme;
		nextBuildingTheme = theme;
		// A run that continues from the ending goes back to theme 0. It carries over the ending
		// score, the continues used and the watched-ad flag, and sets totalLoops so difficulty
		// stays at 3 or more.
		if (GlobalSettings.getSharedInstance().firstGameFromEnding)
		{
			theme = 0;
			buildingTheme = 0;
			nextBuildingTheme = 0;

			chunkBuiltScore = GlobalSettings.getSharedInstance().scoreAtEnding;
			score = chunkBuiltScore;
			scoreInLevel = score;
			scoreText.setStringValue(score.ToString());

			totalLoops = 1;

			usedContinues = GlobalSettings.getSharedInstance().usedContinuesBeforeEnding;
			continuePopup.hasWatchedAd = GlobalSettings.getSharedInstance().hasWatchedAdBeforeEnding;
		}
		manageActiveChains(theme, theme);

		// Every template is created at the same currentChunkPos, with no flip, and with 1 as the
		// last argument.
		if (SAVE_MODE)
		{
			chunks.Add(Chunk.create(chunkTemplateStart, currentChunkPos, false, true, false, 1));
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < chunkTemplates[i].chunkTemplatesMiddle.Count; j++)
				{
					chunks.Add(Chunk.create(chunkTemplates[i].chunkTemplatesMiddle[j], currentChunkPos, false, true, false, 1));
				}

				for (int k = 0; k < chunkTemplates[i].chunkTemplatesSide.Count; k++)
				{
					chunks.Add(Chunk.create(chunkTemplates[i].chunkTemplatesSide[k], currentChunkPos, false, true, false, 1));
				}
			}
			chunks.Add(Chunk.create(chunkTemplateEndThemeMiddle, currentChunkPos, false, true, false, 1));
			chunks.Add(Chunk.create(chunkTemplateEndThemeLeft, currentChunkPos, false, true, false, 1));
		}
		else
		{
			// The first chunk of a continued run is the theme-end middle chunk. Because its top
			// junction is END_THEME_MIDDLE, the next chooseNextChunk call returns the first middle
			// template of buildingTheme. This branch also hides the cage, makes the character's
			// body dynamic, and hides the main menu.
			if (GlobalSettings.getSharedInstance().firstGameFromEnding)
			{
				chunks.Add(Chunk.create(chunkTemplateEndThemeMiddle, currentChunkPos, false, true, false, 1));
				cage.gameObject.SetActive(false);
				character.GetComponent<Rigidbody2D>().isKinematic = false;
				mainMenu.gameObject.SetActive(false);
			}
			else
			{
				chunks.Add(Chunk.create(chunkTemplateStart, currentChunkPos, false, true, false, 1));
			}

			// Each pick uses the chunk added just before it as its previous chunk, so the
			// junctions link up in order.
			for (int i = 0; i < 3; i++)
			{
				bool flipped = false;
				bool hard = false;
				float target = 1;
				ChunkTemplate template = chooseNextChunk(chunks[chunks.Count - 1], ref flipped, ref hard, ref target);
				chunks.Add(Chunk.create(template, currentChunkPos, flipped, true, hard, target));
			}

			// Only chunks 0 to 2 stay active. Update turns the later ones on as the character
			// falls toward them.
			for (int i = 3; i < chunks.Count; i++)
			{
				chunks[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Places the HUD relative to the orthographic size and screen ratio. For example, with size 20
	/// and ratio 1.6, the cog button sits at x = 20 / 1.6 - 2.5 = 10 and y = 17.5.
	/// </summary>
	void Start()
	{
		cogButton.transform.localPosition = new Vector3(Camera.main.orthographicSize / CameraScaleController.instance.screenRatio - 2.5f, Camera.main.orthographicSize - 2.5f, 3.5f);
		gemCounter.transform.localPosition = new Vector3(Camera.main.orthographicSize / -CameraScaleController.instance.screenRatio + 2.2f, Camera.main.orthographicSize - 2.2f, 4.5f);
		if (GlobalSettings.getSharedInstance().firstGameFromEnding)
		{
			scoreContainer.transform.localPosition = new Vector3(0, Camera.main.orthographicSize - 4.5f, 4.5f);
		}
		else
		{
			// On a normal start the score container is placed 4.5 above orthographicSize, not 4.5
			// below it. Update's move-out animation eases it down to the lower offset.
			scoreContainer.transform.localPosition = new Vector3(0, (Camera.main.orthographicSize + 4.5f), 4.5f);
		}
		// best and the share button start at x = -35 and x = 35. Update's move-in and move-out
		// animations slide them between there and the centre.
		best.transform.localPosition = new Vector3(-35, -4.5f, 0);
		shareButton.transform.localPosition = new Vector3(35, 0, 0);

		gemText.setStringValue(GlobalSettings.getSharedInstance().totalGems.ToString());
		gemText.setTintIntensity(0);

		scoreText.setStringValue(score.ToString());
		bestText.setStringValue(GlobalSettings.getSharedInstance().bestScore.ToString());
		best.SetActive(false);
		shareButton.gameObject.SetActive(false);
		levelTitle.SetActive(false);

		mainMenu.transform.localPosition = new Vector3(0f, -Camera.main.orthographicSize + 24, 0);

		SoundManager.getInstance().playMusic("game", 0.8f, 0f);

		// The cut scene is skipped, and the cage placed at once, only for the first game after the
		// title screen or after the ending. Any other start plays the cut scene and fades the
		// music.
		if (GlobalSettings.getSharedInstance().firstGameFromTitleScreen ||
			GlobalSettings.getSharedInstance().firstGameFromEnding)
		{
			endCutScene();
			cutScene.SetActive(false);

			if (GlobalSettings.getSharedInstance().firstGameFromTitleScreen)
			{
				Transition.getSharedInstance().playOut();
			}
			if (GlobalSettings.getSharedInstance().firstGameFromEnding)
			{
				Transition.getSharedInstance().skipOut();
			}
		}
		else
		{
			Transition.getSharedInstance().skipOut();

			SoundManager.getInstance().fadeOutMusic(0.2f, 0.15f);
		}

		// Both flags are cleared here, so the next time Start runs it takes the cut-scene branch
		// unless something sets them again.
		GlobalSettings.getSharedInstance().firstGameFromTitleScreen = false;
		GlobalSettings.getSharedInstance().firstGameFromEnding = false;

		AdsManager.instance.LoadAd();

		GameServices.TrackScreenView("game");
	}

	/// <summary>
	/// Draws random templates from one theme's middle or side list, up to 80 tries. It sets flipped
	/// and hard by reference and returns the last template it drew. A draw is kept when it is not a
	/// second junction in a row and its difficulty suits the target. A template that never passes
	/// is still returned after the 80th try.
	/// </summary>
	private ChunkTemplate loopThroughChunks(int chosenTheme, bool pickFromThisTheme, float targetDifficulty, ChunkTemplate previousTemplate, bool previousExitIsLeft, bool middleList, ref bool flipped, ref bool hard)
	{
		List<ChunkTemplate> chunkTemplatesList;
		if (middleList)
		{
			chunkTemplatesList = chunkTemplates[chosenTheme].chunkTemplatesMiddle;
		}
		else
		{
			chunkTemplatesList = chunkTemplates[chosenTheme].chunkTemplatesSide;
		}

		int chosenIndex = 0;
		int tryCounter = 0;

		bool junctionTest = false;
		bool difficultyTest = false;
		do
		{
			tryCounter++;

			chosenIndex = Random.Range(0, chunkTemplatesList.Count); // Random.Range(min, max) for ints excludes max because its sort of a for loop. that compiles to i++ instead of ++i : https://forum.unity3d.com/threads/question-about-random-range.318870/

			// On the 20th try the search switches to theme 0. continue skips straight to the loop
			// test; because the previous try failed, that test still holds, and the next try draws
			// from the new list.
			if (pickFromThisTheme && tryCounter == 20) // if we couldnt find a valid template, bail on the current theme, and use the first one. we want to pick from the next batch instead of the current one!
			{
				pickFromThisTheme = false;
				chosenTheme = 0;
				if (middleList)
				{
					chunkTemplatesList = chunkTemplates[chosenTheme].chunkTemplatesMiddle;
				}
				else
				{
					chunkTemplatesList = chunkTemplates[chosenTheme].chunkTemplatesSide;
				}

				Debug.Log("give up theme");
				continue;
			}

			// Before any hidden-spikes chunk has been used, drawing one in theme 0 is redirected.
			// On the side list the draw is replaced by the recorded first hidden-spikes template;
			// on the middle list the draw is thrown away. chooseNextChunk never picks from the
			// current theme when buildingTheme is 0, so chosenTheme is 0 here and the recorded
			// index fits this list.
			if (buildingTheme == 0)
			{
				if (chunkTemplatesList[chosenIndex].hasHiddenSpikes && !hasSeenHiddenSpikes)
				{
					if (!middleList)
					{
						chosenIndex = indexFirstHiddenSpikesChunk;
					}
					else
					{
						continue;
					}
				}
			}

			// Rejects the recorded middle template when the previous chunk was that same template.
			// IndexOf returns -1 when previousTemplate is not in this list, so the check then
			// passes.
			if (middleList && chosenTheme == 0 && chunkTemplatesList.IndexOf(chunkTemplatesList[chosenIndex]) == indexPotsOnlyChunk &&
				chunkTemplatesList.IndexOf(previousTemplate) == indexPotsOnlyChunk)
			{
				continue;
			}

			// FLIPPED
			if(middleList)
			{
				// 50% chance of being flipped
				int rng = Random.Range(0, 2);
				flipped = rng == 0 ? true : false;
			}
			else
			{
				flipped = false;

				// A side chunk is mirrored when its top junction is on the opposite side from
				// where the previous chunk exits. For example, if the previous chunk exits left
				// and the drawn template enters RIGHT, flipped becomes true.
				if(previousExitIsLeft)
				{
					if(chunkTemplates[chosenTheme].chunkTemplatesSide[chosenIndex].topJunction == ChunkTemplate.JUNCTION.RIGHT)
					{
						flipped = true;
					}
				}
				else
				{
					if(chunkTemplates[chosenTheme].chunkTemplatesSide[chosenIndex].topJunction == ChunkTemplate.JUNCTION.LEFT)
					{
						flipped = true;
					}
				}
			}

			if(tryCounter == 80)
			{
				Debug.Log("*** chooseNextChunk: EXIT LOOP ***");
			}

			// HARD
			// 50% chance of being hard path
			hard = Random.Range(0, 2) == 1 ? true : false;

			// DIFFICULTY
			float chunkDifficulty;
			if (hard)
			{
				chunkDifficulty = chunkTemplatesList[chosenIndex].difficulty2;
			}
			else
			{
				chunkDifficulty = chunkTemplatesList[chosenIndex].difficulty1;
			}

			// If the randomly chosen path fails the check, the other path (difficulty1 or
			// difficulty2) is tried once before the next draw.
			difficultyTest = checkIfDifficultyIsSuitable(targetDifficulty, chunkDifficulty, pickFromThisTheme);

			if(!difficultyTest)
			{
				hard = !hard;
				if (hard)
				{
					chunkDifficulty = chunkTemplatesList[chosenIndex].difficulty2;
				}
				else
				{
					chunkDifficulty = chunkTemplatesList[chosenIndex].difficulty1;
				}
				difficultyTest = checkIfDifficultyIsSuitable(targetDifficulty, chunkDifficulty, pickFromThisTheme);
			}

			// JUNCTION
			// cannot have 2 junctions next to eachother
			junctionTest = previousTemplate.isJunction && chunkTemplatesList[chosenIndex].isJunction;

			if(chunkTemplatesList[chosenIndex].isJunction) // let through all junctions, because there is a specific system handling them they need to appear sometimes.
			{
				difficultyTest = true;
			}

		} while (tryCounter < 80 && (junctionTest || !difficultyTest));

		return chunkTemplatesList[chosenIndex];
	}

	/// <summary>
	/// Returns the template for the chunk after previous. First it turns progress within the
	/// building theme into a target difficulty. It then either ends the theme, when
	/// chunkBuildScoreInLevel has reached chunkscores, or searches a theme's middle or side list
	/// that matches previous's bottom junction. Only its Awake and Update callers pass in fresh
	/// flipped and hard values.
	/// </summary>
	private ChunkTemplate chooseNextChunk(Chunk previous, ref bool flipped, ref bool hard, ref float debugTargetDifficulty)
	{
		// Takes over a theme change decided on an earlier call. From here on, chunks are built for
		// the new theme.
		buildingTheme = nextBuildingTheme;

		// Worked example for theme 3 (score 30): a build score of 0 gives 0 * 4 + 1 + 1.2 = 2.2,
		// which is raised to 3. A build score of 29 gives 1 * 4 + 1 + 1.2 = 6.2, which is capped
		// at 5. Theme 0 has no clamp here: a build score of 7 gives 7 / 14 * 2 + 1 = 2.
		float scorePercentInLevel = chunkBuildScoreInLevel / (chunkscores[buildingTheme] - 1f);

		float targetDifficulty = 0;

		if(buildingTheme == 0)
		{
			targetDifficulty = scorePercentInLevel * 2;
			targetDifficulty += 1;
		}
		else
		{
			targetDifficulty = scorePercentInLevel * 4;
			targetDifficulty += 1;
		}

		if(buildingTheme == 1)
		{
			if(targetDifficulty < 2.2f)
			{
				targetDifficulty = 2.2f;
			}
		}

		if (buildingTheme == 2)
		{
			if (targetDifficulty < 2.5f)
			{
				targetDifficulty = 2.5f;
			}
		}

		if (buildingTheme == 3)
		{
			targetDifficulty += 1.2f;
			if(targetDifficulty > 5)
			{
				targetDifficulty = 5;
			}
			if (targetDifficulty < 3)
			{
				targetDifficulty = 3;
			}
		}

		if (totalLoops > 0)
		{
			if (targetDifficulty < 3)
			{
				targetDifficulty = 3;
			}
		}
		// The target is only passed back for the caller to hand to Chunk.create. It has no effect
		// on the choice.
		debugTargetDifficulty = targetDifficulty;

		// flipped and hard are not changed here, so the new theme's first middle template keeps
		// whatever values the caller passed.
		if (previous.template.topJunction == ChunkTemplate.JUNCTION.END_THEME_MIDDLE || previous.template.topJunction == ChunkTemplate.JUNCTION.END_THEME_LEFT)
		{
			// there is only 1 start template, and its chunkBuildScoreInLevel always starts at 0
			return chunkTemplates[buildingTheme].chunkTemplatesMiddle[0];
		}

		// CHOOSE THEME LEVEL
		// 40% chance of picking from the current theme, otherwise from the first theme
		float chanceForLastPlayedTheme = Random.Range(0f, 1f);
		// In theme 0, the current theme and the first theme are the same list, so the 40% roll is
		// overridden.
		bool pickFromThisTheme = chanceForLastPlayedTheme <= 0.4f ? true : false;

		if (buildingTheme == 0)
		{
			pickFromThisTheme = false;
		}

		int chosenTheme;

		if (pickFromThisTheme)
		{
			chosenTheme = buildingTheme;
		}
		else
		{
			chosenTheme = 0;
		}

		// A middle exit needs a middle-entry template. Any other exit needs a side template lined
		// up with its side.
		bool nextTopIsMiddle = previous.template.bottomJunction == ChunkTemplate.JUNCTION.MIDDLE;

		// NEXT CHUNK TEMPLATE
		if (nextTopIsMiddle)
		{
			// Ends the current theme. nextBuildingTheme moves on and wraps 3 to 0, the build score
			// restarts at 0, and the theme-end chunk is returned. buildingTheme changes only on
			// the next call.
			if(chunkBuildScoreInLevel >= chunkscores[nextBuildingTheme])
			{
				nextBuildingTheme += 1;
				if (nextBuildingTheme == 4)
				{
					nextBuildingTheme = 0;
				}
				chunkBuildScoreInLevel = 0;
				return chunkTemplateEndThemeMiddle;
			}
			else
			{
				// The current chunk is exiting middle, so the next needs entrace middle
				ChunkTemplate chosenTemplate = loopThroughChunks(chosenTheme, pickFromThisTheme, targetDifficulty, previous.template, false, true, ref flipped, ref hard);

				// After the first hidden-spikes template is chosen, the gate in loopThroughChunks
				// stops applying for the rest of this object's life.
				if (chosenTemplate.hasHiddenSpikes)
				{
					hasSeenHiddenSpikes = true;
				}
				return chosenTemplate;
			}
		}
		else
		{
			// The current chunk is exiting left(true) or right(false), so the next one, needs to take that into account
			bool nextExitIsLeft = true;
			if(previous.template.bottomJunction == ChunkTemplate.JUNCTION.LEFT)
			{
				nextExitIsLeft = !previous.flipped; // exit left
			}
			else if (previous.template.bottomJunction == ChunkTemplate.JUNCTION.RIGHT)
			{
				nextExitIsLeft = previous.flipped; // exit right
			}

			if(chunkBuildScoreInLevel >= chunkscores[nextBuildingTheme])
			{
				nextBuildingTheme += 1;
				if (nextBuildingTheme == 4)
				{
					nextBuildingTheme = 0;
				}
				chunkBuildScoreInLevel = 0;
				// The left-entry theme-end chunk is mirrored when the previous chunk exits right.
				flipped = nextExitIsLeft == true ? false : true;
				return chunkTemplateEndThemeLeft;
			}
			else
			{
				ChunkTemplate chosenTemplate = loopThroughChunks(chosenTheme, pickFromThisTheme, targetDifficulty, previous.template, nextExitIsLeft, false, ref flipped, ref hard);
				if (chosenTemplate.hasHiddenSpikes)
				{
					hasSeenHiddenSpikes = true;
				}
				return chosenTemplate;
			}
		}
	}

	/// <summary>
	/// Accepts a chunk that is at most 0.9 harder than the target, and less than 2.2 easier (3 when
	/// drawn from the current theme). Example with target 4: a chunk of 1.5 gives a difference of
	/// 2.5, which fails for theme 0 picks and passes for current-theme picks. A chunk of 5 gives
	/// -1.0, which fails both.
	/// </summary>
	private bool checkIfDifficultyIsSuitable(float targetDifficulty, float chunkDifficulty, bool fromTheme)
	{
		float difficultyDiff = targetDifficulty - chunkDifficulty;

		if (!fromTheme)
		{
			if (difficultyDiff >= -0.9f && difficultyDiff < 2.2f)
			{
				return true;
			}
		}
		else
		{
			if (difficultyDiff >= -0.9f && difficultyDiff < 3f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs once per rendered frame. It handles the HUD slide animations, the gem flash, the move
	/// between chunks, menu and share buttons, the held-input flag, the time scale and, while the
	/// character is dead, the camera.
	/// </summary>
	void Update()
	{
		if (moveScoreInTimer > 0)
		{
			best.SetActive(true);
			bestInGame.SetActive(false);
			bestScoreTimer = 0;
			levelTitle.SetActive(false);
			levelTitleTimer = 0;
			shareButton.gameObject.SetActive(true);

			// Each frame the score container moves a fifth of the way toward 17 above the continue
			// popup. best and the share button only start sliding in once it is within 0.2.
			float scorePos = (continuePopup.transform.position.y + 17f);

			scoreText.setScale2(1.3f);

			scoreContainer.transform.position += new Vector3(0, (scorePos - scoreContainer.transform.position.y) / 5f, 0);
			if (Mathf.Abs(scorePos - scoreContainer.transform.position.y) < 0.2f)
			{
				best.transform.localPosition += new Vector3(-best.transform.localPosition.x / 3f, 0, 0);

				float scoreOffset = scoreText.getTotalSize() * 1.3f;
				// The share button eases toward a point 1.5 past half of the score text's scaled
				// width, closing a third of the distance each frame.
				shareButton.transform.localPosition += new Vector3((scoreOffset/2f + 1.5f - shareButton.transform.localPosition.x) / 3f, 0, 0);
			}

			// Only the first frame of the move-in reports an achievement, at most one, with the
			// score 10 check taking priority over 5.
			if(moveScoreInTimer == 1)
			{
				// GA event
				if (score >= 10)
				{
					Achievements.report(Achievements.ACHIEVEMENTS.SCORE_10);
				}
				else if( score>= 5)
				{
					Achievements.report(Achievements.ACHIEVEMENTS.SCORE_5);
				}
			}

			moveScoreInTimer++;
			if (moveScoreInTimer == 60)
			{
				moveScoreInTimer = 0;
			}
		}

		if (moveScoreOutTimer > 0)
		{
			moveScoreInTimer = 0;

			if (best.transform.localPosition.x >= -35)
			{
				best.transform.localPosition += new Vector3(-1.5f, 0, 0);
			}

			if (shareButton.transform.localPosition.x <= 35)
			{
				shareButton.transform.localPosition += new Vector3(1.5f, 0, 0);
			}

			// Once best has moved past -35 it is hidden. The score container then eases back to
			// 4.5 below the top of the view, dropped 3 more when there are at least 1000 gems or
			// when the gem and score texts together are wider than 12.
			if (best.transform.localPosition.x < -35)
			{
				best.SetActive(false);
				shareButton.gameObject.SetActive(false);
				float offset = Camera.main.orthographicSize - 4.5f;
				if (GlobalSettings.getSharedInstance().totalGems >= 1000 || ((instance.gemText.getTotalSize() + instance.scoreText.getTotalSize()) > 12))
				{
					offset -= 3;
				}
				scoreContainer.transform.localPosition += new Vector3(0, (offset - scoreContainer.transform.localPosition.y) / 5f, 0);
				scoreText.setScale2(1f);
			}

			moveScoreOutTimer++;
			if (moveScoreOutTimer == 60)
			{
				moveScoreOutTimer = 0;
			}
		}

		// The tint goes up by 0.25 per frame and reaches 1 at frame 4. It holds through frame 6,
		// then drops by 1/6 per frame. At frame 12 it reaches 0; the timer is set to -1 and the
		// increment below returns it to 0, which makes it idle.
		if(gemCounterFlashTimer > 0)
		{
			float intensity = 0;
			if (gemCounterFlashTimer <= 6)
			{
				intensity = gemCounterFlashTimer / 4f;
				if(intensity > 1)
				{
					intensity = 1;
				}
			}
			else
			{
				intensity = 1f - ((gemCounterFlashTimer - 6) / 6f);
				if(intensity <= 0)
				{
					gemCounterFlashTimer = -1;
				}
			}
			gemText.setTintIntensity(intensity);
			gemCounter.GetComponent<SpriteRenderer>().material.SetFloat("_Intensity", intensity);
			gemCounterFlashTimer++;
		}

		// Y decreases as the character falls. When the character passes below the next chunk's
		// chunkYPos, it moves into that chunk. Chunks after it are then turned on, and new ones
		// created when the list runs out, until their summed template heights reach at least 50.
		if (chunks.Count > 1 && character.transform.position.y < chunks[currentChunk + 1].chunkYPos)
		{
			currentChunk++;

			int chunkoffset = 1;
			float totalheight = 0;

			do
			{
				if (chunks.Count > currentChunk + chunkoffset)
				{
					chunks[currentChunk + chunkoffset].gameObject.SetActive(true); // containter of (level geometry)
					totalheight += chunks[currentChunk + chunkoffset].template.top;  // the level geometry
				}
				else
				{
					bool flipped = false;
					bool hard = false;
					float target = 1;
					ChunkTemplate template = chooseNextChunk(chunks[chunks.Count - 1], ref flipped, ref hard, ref target);

					chunks.Add(Chunk.create(template, currentChunkPos, flipped, false, hard, target));

					totalheight += template.top;
				}
				chunkoffset++;
			} while (totalheight < 50);

			// The chunk two behind the new current one is switched off, so only the recent chunks
			// stay live.
			if (currentChunk >= 2)
			{
				chunks[currentChunk - 2].switchOff();
			}
		}
		else
		{
			// If the character rises back above the current chunk's top, the index steps back by
			// one chunk. It never goes below 0.
			if (character.transform.position.y > chunks[currentChunk].chunkYPos)
			{
				if (currentChunk > 0)
				{
					currentChunk--;
				}
			}
		}

		// The cog or Escape does nothing while the character is dead, a transition is playing, or
		// the store is open. Otherwise it leaves for the title screen from the main menu, or
		// toggles the pause menu.
		if (cogButton.isPressed() || Input.GetKeyDown(KeyCode.Escape))
		{
			if (character.deadTimer == 0 && !(Transition.getSharedInstance().isPlaying()) && !(storePopup.gameObject.activeInHierarchy))
			{
				if (mainMenu.gameObject.activeInHierarchy)
				{
					Transition.getSharedInstance().fadeIn("TitleScreen", Transition.TYPE.TILES);
				}
				else if (pauseMenu.isOpen())
				{
					pauseMenu.close();
				}
				else
				{
					pauseMenu.open();
				}
			}
		}

		if(shareButton.isPressed())
		{
			// One of two share messages, each with the current score, is picked at random.
			int rng = Random.Range(0, 2);
			if(rng == 0)
			{
				GameServices.SocialShareWithScreenshot("generic", "Can anyone beat " + score + " at Stretch Dungeon? www.games-studio.example #Ralnozo #StretchDungeon");
			}
			if (rng == 1)
			{
				GameServices.SocialShareWithScreenshot("generic", "Just got " + score + " at Stretch Dungeon! www.games-studio.example #Ralnozo #StretchDungeon");
			}
		}


		// A tap during the first 15 steps of the cut scene is ignored. Later in the cut scene, a
		// tap ends it. After the cut scene a tap sets holding, unless it lands on a main-menu
		// no-click collider or the unlock popup is open.
		if (Input.GetMouseButtonDown(0))
		{
			if (cutSceneTimer > 15)
			{
				endCutScene();
			}
			else if (cutSceneTimer == 0)
			{
				float x = GlobalSettings.getScreenX();
				float y = GlobalSettings.getScreenY();

				holding = true;

				if (mainMenu.gameObject.activeInHierarchy)
				{
					// The screen point is shifted by the camera position into world space and
					// tested with a circle of radius 0.5 against the menu's no-click layer mask.
					Collider2D col = Physics2D.OverlapCircle(new Vector2(x + Camera.main.transform.position.x, y + Camera.main.transform.position.y), 0.5f, mainMenu.noClickMask);
					if (col)
					{
						holding = false;
					}

					if (mainMenu.unlockPopup.gameObject.activeInHierarchy)
					{
						holding = false;
					}

				}
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (!hasPaused)
			{
				holding = false;
			}

			canJumpAgain = true;
		}

		// Debug keys: P pauses the editor, and K toggles whether the character's body is
		// kinematic.
		if (Input.GetKeyDown(KeyCode.P))
		{
			Debug.Break();
		}

		if (Input.GetKeyDown(KeyCode.K))
		{
			character.GetComponent<Rigidbody2D>().isKinematic = !character.GetComponent<Rigidbody2D>().isKinematic;
		}

		// Unity does not call FixedUpdate while timeScale is 0. That freezes the timers, dust and
		// camera during menus, popups and death.
		if (pauseMenu.gameObject.activeInHierarchy || mainMenu.unlockPopup.gameObject.activeInHierarchy || storePopup.gameObject.activeInHierarchy || character.deadTimer > 0)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1;
		}

		// Death sets timeScale to 0 above, which stops FixedUpdate, so the camera is stepped from
		// here instead.
		if (character.deadTimer > 0)
		{
			updateCamera();
		}
	}

	/// <summary>
	/// When the app is sent to the background during live play, the pause menu opens, using the
	/// same checks as the cog button plus a closed main menu.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && character.deadTimer == 0 && !(Transition.getSharedInstance().isPlaying()) && !(storePopup.gameObject.activeInHierarchy) && !(mainMenu.gameObject.activeInHierarchy) && !(pauseMenu.isOpen()))
		{
			pauseMenu.open();
		}
	}

	/// <summary>
	/// Runs the cut scene while cutSceneTimer is above 0 and returns early. Once the cut scene is
	/// over, it destroys the cut-scene object once and then follows the character with optional
	/// shake.
	/// </summary>
	private void updateCamera()
	{
		if (cutSceneTimer > 0)
		{
			// A squeak plays when the timer modulo 72 equals 40, which happens at steps 40, 112
			// and 184.
			squeakTimer = cutSceneTimer % 72;
			if (cutSceneTimer < 250)
			{
				if (squeakTimer == 40)
				{
					SoundManager.getInstance().playSound("squeak1", 0.3f);
				}
			}

			if (cutSceneTimer == 76)
			{
				int painSound = Random.Range(0, 3);
				if (painSound == 0)
				{
					SoundManager.instance.playVoice("pain 1", 0.9f, 30);
				}
				if (painSound == 1)
				{
					SoundManager.instance.playVoice("pain 2", 0.9f, 30);
				}
				if (painSound == 2)
				{
					SoundManager.instance.playVoice("pain 3", 0.7f, 30);
				}
			}

			Camera.main.transform.position = new Vector3(43f, 0, Camera.main.transform.position.z);
			cutSceneTimer++;
			// The cage phase has a 140-step period: sin(t / 70 * pi). Cos of the same angle is
			// kept alongside it so endCutScene can hand both to the cage. At step 210 the cut
			// scene ends on its own.
			cutSceneCagePos = Mathf.Sin((cutSceneTimer / 70f) * Mathf.PI);
			cutSceneCageVel = Mathf.Cos((cutSceneTimer / 70f) * Mathf.PI);
			if (cutSceneTimer == 210)
			{
				endCutScene();
			}
			return;
		}
		else
		{
			if (cutScene != null)
			{
				Destroy(cutScene);
				cutScene = null;
			}
		}

		screenShakeTimer++;

		yCamera = character.transform.position.y - DEPTH_BACKGROUND;

		xCamera = 0;

		Camera.main.transform.position = new Vector3(xCamera, yCamera, Camera.main.transform.position.z);

		// SCREEN_SHAKE
		if (screenShakeXValue > 0 || screenShakeYValue > 0)
		{
			Vector3 screenShakeDiff = new Vector3(0, 0, 0);

			screenShakeDiff.x = Mathf.Sin((screenShakeTimer * 3.14f) / (2.5f)) * screenShakeXValue;
			screenShakeDiff.y = Mathf.Sin((screenShakeTimer * 3.14f) / (2.5f)) * screenShakeYValue;
			Camera.main.transform.position += screenShakeDiff;

			screenShakeXValue -= 0.03f;
			if (screenShakeXValue < 0)
			{
				screenShakeXValue = 0;
			}

			screenShakeYValue -= 0.03f;
			if (screenShakeYValue < 0)
			{
				screenShakeYValue = 0;
			}
		}
	}

	/// <summary>
	/// Replaces any shake in progress instead of adding to it. updateCamera decays the values back
	/// to 0.
	/// </summary>
	public void screenShake(float xValue, float yValue)
	{
		screenShakeXValue = xValue;
		screenShakeYValue = yValue;
	}

	/// <summary>
	/// Takes the new total score, not an amount to add. scoreInLevel moves by the same difference:
	/// going from 12 to 13 adds 1. It also starts the score pop in FixedUpdate.
	/// </summary>
	public void changeScore(int s)
	{
		int changebyscore = (s - score);
		score = s;
		scoreInLevel = scoreInLevel + changebyscore;
		scoreText.setStringValue(score.ToString());
		scoreChangeTimer = 1;
		SoundManager.instance.playSound("score", 0.35f);
	}

	//////////////////// FIXED UPDATE ////////////////////

	public struct PARTICLE
	{
		public GameObject go;
		public int frame;
		public Vector3 speed;
	}


	/// <summary>
	/// Runs at the fixed physics rate and holds the frame-counted timers. Unity skips it while
	/// Update has set timeScale to 0.
	/// </summary>
	void FixedUpdate()
	{
		timer++;
		lastDustTimer++;

		updateCamera();

		updateDustParticles();

		if (hitPotTimer > 0)
		{
			hitPotTimer++;
			if (hitPotTimer == 5)
			{
				hitPotTimer = 0;
			}
		}

		// Once started, this plays one sound at step 60 and another at step 150, then returns to
		// idle.
		if(telephoneTimer > 0)
		{
			telephoneTimer++;
			if(telephoneTimer == 60)
			{
				// ping
				SoundManager.getInstance().playSound("telephone", 0.3f);
			}
			if (telephoneTimer == 150)
			{
				// prints out some text
				SoundManager.getInstance().playSound("printer1", 0.6f);
				telephoneTimer = 0;
			}
		}

		if (scoreChangeTimer > 0)
		{
			scoreChangeTimer++;
			// The score text shrinks from 1.45. At step 2 the scale is about 1.34, and at step 9
			// it would be 0.95, so it is held at 1 and the pop ends. The first pop that ends with
			// a new best of at least 2 starts the best animation. hasSeenBest makes sure that
			// happens only once for this object.
			float scale = 1.45f - (scoreChangeTimer / 18f);
			if (scale <= 1f)
			{
				scale = 1f;
				scoreChangeTimer = 0;

				if (!hasSeenBest)
				{
					if (score > GlobalSettings.getSharedInstance().bestScore && score >= 2)
					{
						bestScoreTimer = 1;
						SoundManager.instance.playSound("best score", 1);
						hasSeenBest = true;
					}
				}
			}

			scoreText.setScale2(scale);
		}

		if (bestScoreTimer > 0)
		{
			if (bestScoreTimer == 1)
			{
				bestInGame.SetActive(true);
				bestScoreLoops = 1;
			}

			// Traced: frames 0 to 23 play at two steps each. Hitting frame 23 raises the loop
			// count, and each raise shifts the index back by 15, so frames 8 to 23 repeat until
			// the count reaches 5. Frames 24 to 31 then play once, and the animation stops when
			// timer / 2 reaches 5 * 15 + 17 = 92. bestInGameFrames therefore needs at least 32
			// sprites.
			int spriteIndex = (bestScoreTimer / 2) - ((bestScoreLoops - 1) * 15);
			if (spriteIndex == 23 && bestScoreLoops <= 5)
			{
				// 2 frames early at end of loop so its seamless
				if (bestScoreLoops < 5)
				{
					bestScoreLoops++;
				}
			}
			else
			{
				if (spriteIndex > 8 + 15 * bestScoreLoops) // 8 = 23-15 ; 15 = 15*1
				{
					spriteIndex -= (15 * bestScoreLoops);
				}
			}


			bestInGame.GetComponent<SpriteRenderer>().sprite = bestInGameFrames[spriteIndex];

			bestScoreTimer++;
			if ((bestScoreTimer / 2) == (((bestScoreLoops * 15)) + 17))
			{
				bestScoreTimer = 0;
				bestInGame.SetActive(false);
			}
		}

		// The level title cancels the best animation. Its alpha rises by 1/15 per step, holds at 1
		// until step 100, then falls by 1/15 per step, and the title is hidden at step 115.
		if (levelTitleTimer > 0)
		{
			bestInGame.SetActive(false);
			bestScoreTimer = 0;

			levelTitle.SetActive(true);
			levelTitleTimer++;

			float alphaValue = 1;
			if (levelTitleTimer < 30)
			{
				alphaValue = levelTitleTimer / 15f;
				if (alphaValue > 1)
				{
					alphaValue = 1;
				}
			}
			else
			{
				if (levelTitleTimer >= 100)
				{
					alphaValue = 1 - ((levelTitleTimer - 100) / 15f);
					if (alphaValue <= 0)
					{
						levelTitleTimer = 0;
						levelTitle.SetActive(false);
					}
				}
			}
			levelTitle.GetComponent<SpriteRenderer>().sprite = levelTitleSprites[theme];
			levelTitle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alphaValue);
		}
	}

	/// <summary>
	/// Spawns a dust particle, tracks it in dustParticles, and returns it. In themes other than 2,
	/// a call within 10 steps of the last spawn returns an untracked particle with a null object.
	/// Callers should check go before using it.
	/// </summary>
	public PARTICLE generateDustParticle(Vector3 pos, Vector3 speed)
	{
		// to stop it from spawning too many at once - which lags, we generate 1 every X frames, -1 for each one in a object, so in a 10 frame if 2 objects try to create we only generate 1
		if (lastDustTimer > 0 && lastDustTimer <= 10 && instance.theme != 2)
		{
			PARTICLE empty;
			empty.go = null;
			empty.frame = 0;
			empty.speed = Vector3.zero;

			return empty;
		}
		else
		{
			lastDustTimer = 0;
		}

		if (theme != 2)
		{
			// because spawning in is 2d, and spikes are -3, we need to spawn the particles at -5
			pos.z = -5f;
		}

		// GO
		PARTICLE particle = new PARTICLE();
		particle.go = Particles.instance.addParticle(Particles.instance.dustParticles, 0, pos, null);

		// SPEED
		particle.speed = speed;

		// FRAME
		int rng = Random.Range(0, 3);
		if (rng <= 1)
		{
			particle.frame = Random.Range(0, 9); // 0 - 8
		}
		if (rng == 2)
		{
			particle.frame = Random.Range(9, 15); // 9 - 14
		}

		// If the particle system returned no object, the particle is returned without a colour or
		// tracking.
		if (particle.go == null)
		{
			return particle;
		}
		// COLOUR
		rng = Random.Range(0, 2);
		// Each particle gets one of two fixed tints, with a different pair for theme 2.
		if (theme == 2)
		{
			if (rng == 0)
			{
				particle.go.GetComponent<SpriteRenderer>().color = new Color(0.72f, 0.91f, 0.29f, 1);
			}
			if (rng == 1)
			{
				particle.go.GetComponent<SpriteRenderer>().color = new Color(0.61f, 0.75f, 0.25f, 1);
			}
		}
		else
		{
			if (rng == 0)
			{
                particle.go.GetComponent<SpriteRenderer>().color = new Color(0.69f, 0.57f, 0.86f, 1);
			}
			if (rng == 1)
			{
                particle.go.GetComponent<SpriteRenderer>().color = new Color(0.76f, 0.55f, 0.74f, 1);
			}
		}

		dustParticles.Add(particle);

		return particle;
	}

	/// <summary>
	/// Walks the list backwards so that removing an entry does not skip the next one. Each step it
	/// moves the particle by its speed, shows its current frame, and advances the frame. A particle
	/// is removed once frame 33 has been shown: one starting at 0 lasts 34 steps, and one starting
	/// at 14 lasts 20. dustParticleSprites needs at least 34 entries.
	/// </summary>
	private void updateDustParticles()
	{
		for (int i = dustParticles.Count - 1; i >= 0; i--)
		{
			dustParticles[i].go.transform.position += dustParticles[i].speed;

			SpriteRenderer sr = dustParticles[i].go.GetComponent<SpriteRenderer>();

			int frame = dustParticles[i].frame;

			sr.sprite = dustParticleSprites[dustParticles[i].frame];

			frame++;

			dustParticles[i] = new PARTICLE { go = dustParticles[i].go, frame = frame, speed = dustParticles[i].speed };

			if (frame == 34)
			{
				Particles.instance.removeParticle(dustParticles[i].go);
				dustParticles.Remove(dustParticles[i]);
			}
		}
	}

	/// <summary>
	/// Stops the cut scene. The active cage is given the sine position and cosine velocity of the
	/// step where the cut scene stopped, so ending early or at step 210 both carry on from the
	/// current phase.
	/// </summary>
	private void endCutScene()
	{
		cutSceneTimer = 0;
		if (cage.gameObject.activeInHierarchy)
		{
			cage.positionCage(cutSceneCagePos, cutSceneCageVel);
		}
	}

	/// <summary>
	/// Switches the shown theme. It swaps the wall texture and the border textures, resets
	/// scoreInLevel, updates the background, unlocks the level, and reports an achievement for
	/// themes 1 to 3.
	/// </summary>
	public void changeTheme(int newTheme)
	{
		theme = newTheme;
		shapeMaterial.SetTexture("_MainTex", wallTextures[theme]);
		scoreInLevel = 0;

		// The 240 borders are split into four bands of 60: 0 to 59 stone, 60 to 119 top, 120 to
		// 179 side, 180 to 239 bottom. Setting sharedMaterial changes every renderer that uses
		// that material.
		for (int i = 0; i < 240; i++)
		{
			if (i >= 240 - 60)
			{
				Particles.instance.borders[i].GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_MainTex", bottomBorderTextures[theme]);
			}
			else
			if (i >= 120)
			{
				Particles.instance.borders[i].GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_MainTex", sideBorderTextures[theme]);
			}
			else
			if (i >= 60)
			{
				Particles.instance.borders[i].GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_MainTex", normalTopBorderTextures[theme]);
			}
			else
			{
				Particles.instance.borders[i].GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_MainTex", stoneBorderTextures[theme]);
			}
		}

		background.change(theme);

		// Only the current chunk's shapes have their texture scale reset here.
		for (int i = 0; i < chunks[currentChunk].shapes.Count; i++)
		{
			chunks[currentChunk].shapes[i].setMainTextureScale();
		}

		if (!GlobalSettings.getSharedInstance().getLevelAvailable(theme))
		{
			GlobalSettings.getSharedInstance().setLevelAvailable(theme);
		}

		// GA EVENTS
		if (theme == 1)
		{
			Achievements.report(Achievements.ACHIEVEMENTS.CLOCK_TOWER);
		}
		else
		{
			if (theme == 2)
			{
				Achievements.report(Achievements.ACHIEVEMENTS.RUINED_AQUEDUCT);
			}
			else
			{
				if (theme == 3)
				{
					Achievements.report(Achievements.ACHIEVEMENTS.PRISON_VAULT);
				}
			}
		}
	}

	/// <summary>
	/// Holds one theme's templates, split into those entering in the middle and those entering from
	/// a side.
	/// </summary>
	public struct THEME_TEMPLATES
	{
		public List<ChunkTemplate> chunkTemplatesMiddle;
		public List<ChunkTemplate> chunkTemplatesSide;
	}

	public void manageActiveChains(int buildingTheme, int currentTheme)
	{
	}
}

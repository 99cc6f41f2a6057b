/*
 * Runs the in-game interface of a first-person shooter level: HUD bindings, the pause and upgrade
 * menus, the weapon, player-stat and rune shops, the options screen, the end-of-level and death
 * screens, the minimap and voice subtitles. One instance publishes itself as a static singleton.
 * Each frame, Update polls the Upgrades and Menu buttons and switches panels through
 * ActivatePanel; while a key is being rebound it captures that input instead. The shop handlers
 * read and change weapon and player state on PlayerScript.instance, and energy, cores and runes on
 * LevelManagerBase.instance, then call a Refresh method so the screen matches the new state.
 * Option edits stay in UI controls and buffers filled by LoadCurrentSettings, and reach
 * PlayerPrefs and the engine only through SaveAndReturn.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections;

public class InterfaceController : MonoBehaviour
{

	/// <summary>
	/// Static handle assigned in Awake so other scripts can reach the interface. If more than one
	/// instance exists, the last one to wake replaces the others.
	/// </summary>
	public static InterfaceController instance;

	/// <summary>
	/// The menu Update last opened: -1 for none, 1 for the upgrades screen, 2 for the pause menu.
	/// Pressing the open menu's button again closes it, and pressing the other menu's button
	/// switches straight across.
	/// </summary>
	int currentMenu = -1;

	public UILabel ammoLabel, healthLabel, armorLabel;
	public UISprite weaponSprite;
	public UISlider healthSlider, armorSlider, ammoSlider;
	
	public Transform[] crosshairParts;
	public TweenAlpha[] damageDirections;
	/// <summary>
	/// Top-level screens faded by ActivatePanel. In the calls shown, index 0 is restored when play
	/// resumes, 1 is the upgrades screen, 2 the pause menu, 3 the loading screen and 4 the death
	/// screen.
	/// </summary>
	public TweenAlpha[] panels;
	public HUDText textMessages;
	public HUDText BigMessages;
	public UILabel[] missions;
	public UISprite[] missionChecks;
	public GameObject[] missionsGos;
	
	public UISlider bossHealth;
	
	public TweenAlpha blackScreen;
	public TweenPosition endScreen;
	
	public UILabel secretsFoundLabel;
	public UILabel enemiesKilledLabel;
	public UILabel anotherLabel;
	
	/// <summary>
	/// Scene index cached in Start. MapControl switches on it to choose the floor-by-floor map
	/// pieces used in scenes 5 and 8.
	/// </summary>
	int loadedLevel;
	
	public GameObject[] crosshairsType;
	/// <summary>
	/// True while the upgrades or pause menu is open. OnGUI frees and shows the cursor whenever
	/// this flag or levelEnded is set.
	/// </summary>
	bool inMenus;
	/// <summary>
	/// Set by OpenDeathPanel and cleared by the Pause coroutine after OnEndReturn. While it is
	/// true, Update ignores both menu buttons.
	/// </summary>
	public bool levelEnded;
	
	//Cooldowns for Upgrades
	Coroutine currentCooldown;
	/// <summary>
	/// Radial sprite that the Cooldown coroutine fills from 0 toward 1 over the requested number of
	/// seconds.
	/// </summary>
	public UISprite cooldownSprite;
	
	//Pump Weapon
	public GameObject[] upgradesSubPanels;
	/// <summary>
	/// Tab highlights, indexed in step with upgradesSubPanels, so this array must be at least as
	/// long. The On*Panel handlers use slot 0 for the map, 1 for weapons, 2 for the player and 3
	/// for runes.
	/// </summary>
	public UISprite[] upgradeSubHighs;
	public UILabel typeOfSubpanel;
	
	/// <summary>
	/// Russian weapon names by weapon index, used when Localization.language is not "English".
	/// Index order 0–5 matches the weapon cases in RefreshChosenWeapon, whose component names run
	/// revolver, shotgun, dynamite, MP-40, grenade launcher, energy gun.
	/// </summary>
	private string[] weaponsRus = new string[] {"Револьвер", "Дробовик", "Динамит", "МП-40", "Гранатомет", "Энергопушка"};
	
	/// <summary>
	/// Weapon index shown on the weapons tab. It keeps its value between openings and indexes
	/// PlayerScript.instance.weapons and every per-weapon table in this class.
	/// </summary>
	int currentChosenWeapon;
	/// <summary>
	/// Energy cost of the next pump, indexed [weapon][current pumpLevel]. Each inner length is how
	/// often that weapon can be pumped: twice for revolver, shotgun and MP-40, once for the rest.
	/// This matches the pumpLevel &lt; 2 or &lt; 1 tests that decide whether the pump button shows.
	/// </summary>
	int[][] upgradesPrices = new int[][] { new int[] {45, 75}, new int[] {100, 175}, new int[] {200}, new int[] {100, 175}, new int[] {200}, new int[] {200}};
	public GameObject rageButton, hasteButton, subdualButton, pumpEnergy, nextWeapButton, prevWeapButton;
	
	public GameObject[] weaponsModels;
	public UILabel currentEnergyLabel, weaponNameLabel;
	
	//Secondary Weapons Upgrades
	public GameObject[] addSecondaryUpgradesSubPanels;
	/// <summary>
	/// Highlight tweens for the three secondary types. RefreshChosenWeapon sets their value
	/// directly to 0 or 1, and SecondaryAnimation plays them forward or in reverse.
	/// </summary>
	public TweenAlpha rageHighight, hasteHighlight, subdualHighlight;
	public UISprite mainHighlight;
	public ParticleSystem lightning, explosion, explParts;
	/// <summary>
	/// Preview models indexed by weapon. SecondaryAnimation switches the chosen weapon's model to
	/// the graphics mode of the newly picked secondary type.
	/// </summary>
	public WeaponModelGraphicsControl[] interfaceWeaponModels;
	
	/// <summary>
	/// One-time energy price for a weapon's first secondary type. It is charged only while
	/// secondaryType is below 0; after that, switching between types costs 0.
	/// </summary>
	int[] secondaryPrices = new int[] {30, 60, 100, 60, 100, 100};
	/// <summary>
	/// Sub-upgrade prices indexed [weapon][type], with column 0 for rage, 1 for haste and 2 for
	/// subdual. The shotgun row has two columns, and the shotgun has no subdual case in any
	/// handler.
	/// </summary>
	int[][] secondaryUpgradesPrices = new int[][] {new int[] {20, 20, 20}, new int[] {40, 60}, new int[] {50, 100, 100}, new int[] {60, 60, 60}, new int[] {60, 60, 60}, new int[] {60, 60, 60}};
	
	/// <summary>
	/// Rage descriptions by weapon index. The empty entry belongs to the grenade launcher, whose
	/// rage button RefreshChosenWeapon hides.
	/// </summary>
	private string[] rageDescriptions = {"Accumulates energy, while holding secondary fire, then shoots with increased damage, and burn target.", "Accumulates energy, while holding secondary fire, then shoots wall of fire", "Sets fire after explosion", "Doubles damage for a limited time after activation", "", "Shoots fire ray"};
	private string[] rageDescriptionsRus = {"При нажатии на дополнительный огонь, копит энергию, затем стреляет с увеличенным уроном и поджигает цель.", "При нажатии на дополнительный огонь, копит энергию, затем стреляет стеной огня.", "Поджигает землю после взрыва", "Удваивает урон на некоторое время после активации", "", "Стреляет огненным лучем"};
	
	/// <summary>
	/// Haste descriptions by weapon index. The empty entry is dynamite, the one weapon whose haste
	/// button is hidden.
	/// </summary>
	private string[] hasteDescriptions = {"Quickly makes multiple shots", "Quickly makes multiple shots", "", "Shoots group of energy projectiles", "Quickly makes multiple shots", "Shoots slow energy sphere that explodes on collision"};
	private string[] hasteDescriptionsRus = {"Быстро делает несколько выстрелов", "Быстро делает несколько выстрелов", "", "Стреляет несколькими энергетическими снарядами", "Быстро делает несколько выстрелов", "Стреляет медленно летящей сферой, которая взрывается при столкновении"};
	
	/// <summary>
	/// Subdual descriptions by weapon index. Shotgun and energy gun are empty because their subdual
	/// buttons are hidden.
	/// </summary>
	private string[] subdualDescriptions = {"When aimed on enemy, stuns him for a limited time", "", "Pulls all enemies around closer to dynamite before the explosion", "For a limited time every shot slows enemies down", "Creates a zone after explosion, that slows enemies down", ""};
	private string[] subdualDescriptionsRus = {"При ипользовании на врага, оглушает его на несколько секунд", "", "Притягивает всех врагов вокруг перед взрывом", "На определенное время снаряды замедляют врагов", "Создает зону после взрыва, которая замедляет всех врагов", ""};
	
	/// <summary>
	/// Damage set on each pump, indexed [weapon][pumpLevel before the pump]. OnPumpEnergyButton
	/// assigns it and OnPumpHighlight previews it; the revolver goes to 5.5 on its first pump and
	/// 6.5 on its second.
	/// </summary>
	public float[][] pumpDamages = new float[][] { new float[] {5.5f, 6.5f}, new float[] {3.5f, 4.2f}, new float[] {32f},new float[] {5.5f, 7f}, new float[] {58}, new float[] {80f}  };
	
	
	
	//Secondary Rage Names and Descriptions
	string[] secondaryRageNames = {"Reduce cooldown", "Faster charging", "Reduce cooldown", "Faster charging", "Fire radius", "Fire duration", "Reduce cooldown", "Rage duration", "", "", "Fuel spending", "Damage increase"};
	/// <summary>
	/// The twelve-entry name and description tables for secondary sub-upgrades hold two slots per
	/// weapon, read at index weapon * 2 + slot. For example, dynamite (2) slot 1 reads entry 5.
	/// </summary>
	string[] secondaryRageDescriptions = {"Reduces cooldown from 5 to 3 seconds", "Reduces time to charge from 1 second to 0.6 second", "Reduces cooldown from 8 to 5 seconds", "Reduces time to charge from 1.2 second to 0.7 second", "Increases radius of the fire", "Increases duration of the fire from 8 to 12 seconds", "Reduces cooldown from 10 to 7 seconds", "Increases rage duration from 6 to 9 seconds", "", "", "Decreases fuel price for firing", "Increasing damage in 1.5 times" };
	string[] secondaryRageNamesRus = {"Уменьшить перезарядку", "Быстрое накопление", "Уменьшить перезарядку", "Быстрое накопление", "Радиус огня", "Длительность огня", "Уменьшить перезарядку", "Длительность ярости", "", "", "Трата энергии", "Увеличить урон"};
	string[] secondaryRageDescriptionsRus = {"Уменьшить перезарядку с 5 до 3 секунд", "Уменьшает время накопления с 1 секунды до 0.6 секунд", "Уменьшить перезарядку с 8 до 5 секунд", "Уменьшает время накопления с 1.2 секунд до 0.7 секунд", "Увеличивает радиус огня", "Увеличивает длительность поджигания с 8 до 12 секунд", "Уменьшить перезарядку с 10 до 7 секунд", "Увеличивает длительность ярости с 6 до 9 секунд", "", "", "Уменьшает растрату горючего на использование луча", "Увеличивает урон на 150%"};

	
	//Secondary Haste Names and Descriptions
	string[] secondaryHasteNames = {"Reduce cooldown", "Additional shot", "Reduce cooldown", "Additional shot", "", "", "Reduce cooldown", "Additional shot", "Reduce cooldown", "Additional shot", "Reduce cooldown", "Reduce cooldown"};
	string[] secondaryHasteDescriptions = {"Reduces cooldown from 8 to 5 seconds", "Makes 7 shots instead of 6", "Reduces cooldown from 8 to 6 seconds", "Makes 4 shots instead of 3", "", "", "Reduces cooldown from 6 to 4 seconds", "Shoots 7 projectiles instead of 6", "Reduces cooldown from 10 to 7 seconds", "Makes 4 shots instead of 3", "Reduces cooldown on 2 seconds", "Reduces cooldown on 2 seconds"};
	string[] secondaryHasteNamesRus = {"Уменьшить перезарядку", "Дополнительный выстрел", "Уменьшить перезарядку", "Дополнительный выстрел", "", "", "Уменьшить перезарядку", "Дополнительный выстрел", "Уменьшить перезарядку", "Дополнительный выстрел", "Уменьшить перезарядку", "Уменьшить перезарядку"};
	string[] secondaryHasteDescriptionsRus = {"Уменьшить перезарядку с 8 до 5 секунд", "Делает 7 выстрелов вместо 6", "Уменьшить перезарядку с 8 до 6 секунд", "Делает 4 выстрела вместо 3", "", "", "Уменьшить перезарядку с 6 до 4 секунд", "Делает 7 выстрелов вместо 6", "Уменьшить перезарядку с 10 до 7 секунд", "Делает 4 выстрела вместо 3", "Снижает перезарядку на 2 секунды", "Снижает перезарядку на 2 секунды"};
	
	//Secondary Subdual Names and Descriptions
	string[] secondarySubdualNames = {"Reduce cooldown", "Subdual duration", "", "", "Pull radius", "Pull radius", "Reduce cooldown", "Slowing duration", "Slowing radius", "Slowing radius", "", ""};
	string[] secondarySubdualeDescriptions = {"Reduces cooldown from 6 to 4 seconds", "Increases duration of the stun from 5 to 8 seconds", "", "", "Increases radius of effect by 3", "Increases radius of effect by 3", "Reduces cooldown from 10 to 7 seconds", "Increases time of the effect from 6 to 9 seconds", "Increases radius of the effect by 2", "Increases radius of the effect by 2", "", ""};
	string[] secondarySubdualNamesRus = {"Уменьшить перезарядку", "Длительность подчинения", "", "", "Радиус притягивания", "Радиус притягивания", "Уменьшить перезарядку", "Длительность замедления", "Радиус замедления", "Радиус замедления", "", ""};
	string[] secondarySubdualeDescriptionsRus = {"Уменьшить перезарядку с 6 до 4 секунд", "Увеличивает длительность оглушения с 5 до 8 секунд", "", "", "Увеличивает радиус эффекта на 3", "Увеличивает радиус эффекта на 3", "Уменьшить перезарядку с 10 до 7 секунд", "Увеличивает время действия эффекта с 6 до 9 секунда", "Увеличивает радиус эффекта на 2", "Увеличивает радиус эффекта на 2", "", ""};
	
	
	
	
	
	/// <summary>
	/// Two sub-upgrade buttons per secondary type. Each button's GameObject name is parsed as slot
	/// 0 or 1 by the upgrade and hover handlers.
	/// </summary>
	public GameObject[] rageSecsButtons, hasteSecsButtons, subdualSecsButtons;
	/// <summary>
	/// Ticks for bought sub-upgrades, copied by RefreshChosenWeapon from each secondary component's
	/// secondaryUpgrades flags.
	/// </summary>
	public UISprite[] rageSecondaryHighs, hasteSecondaryHighs, subdualSecondaryHighs;
	
	//Highlight Panel
	public GameObject highlightPanel;
	public UILabel nameLabel, descriptionLabel, priceLabel;
	
	//Player Stats
	public UISlider[] statsSliders;
	/// <summary>
	/// coresLabel shows energy cores, the currency spent in OnStatsAdd. playerStatHighlight holds
	/// the hover text set by OnStatHighlight.
	/// </summary>
	public UILabel coresLabel, playerStatHighlight;
	
	//Runes
	public UISlider runeSlider;
	public UISprite runeActiveHighlight;
	public UISprite runeTypeSprite;
	
	public Color activeColor, nonActiveColor;
	public GameObject runeSlot, runeHighlightPanel;
	public UISprite[] runesHighlights;
	/// <summary>
	/// Rune clicked in the list but not yet confirmed, or -1 when none. OnRuneConfirm copies it to
	/// the level manager and resets it.
	/// </summary>
	int runePrePicked = -1;
	public UILabel runeNameLabel, runeDescriptionLabel;
	public GameObject[] runeAvailableButtons;
	
	/// <summary>
	/// Rune name, description and sprite tables all share the rune index kept in
	/// LevelManagerBase.instance.currentRunePicked.
	/// </summary>
	string[] runesNames = {"Dash back", "Energy shower", "Speed increase", "Energy stun", "Invincibility", "Double damage"};
	string[] runesDescriptions = {"Quickly dashes back and heals 25 damage. Needs 5 kills to charge.", "Next 3 enemies killed will drop huge amount of pickups. Needs 10 kills to charge.", "Increases your speed and slows time around you for 10 seconds. Needs 10 kills to charge.", "Stuns all enemies near you for 5 seconds.Needs 7 kills to charge.", "Makes you invincible to al damage for 8 seconds. Needs 10 kills to charge.", "Doubles all damage, dealth with weapons for 10 seconds. Needs 13 kills to charge."};
	string[] runeSpriteNames = {"Rune12", "Rune13", "Rune14", "Rune7", "Rune6", "Rune8"};
	
	
	//Loading Progress
	public UISlider loadingProgress;
	
	//Options Menu
	internal bool optionsChanged = false;
	
	//Control
	string[] controlsNames = {"Attack", "Secondary Attack", "Forward", "Backward", "Left", "Right", "Menu", "Upgrades", "Melee", "Jump", "SetPrevWeapon", "SetNextWeapon", "SetWeapon1", "SetWeapon2", "SetWeapon3", "SetWeapon4", "SetWeapon5", "SetWeapon6", "SetWeapon7"};
	/// <summary>
	/// Binding per action, parallel to controlsNames (19 entries) and stored in PlayerPrefs under
	/// the action's name. Each entry is either a KeyCode name or one of the labels LMB, RMB, MMB,
	/// MB4–MB6, WheelUp and WheelDown.
	/// </summary>
	string[] currentControls = {"LMB", "RMB", "W", "S", "A", "D", "Escape", "Tab", "F", "Space", "Q", "E", "Alpha1", "Alpha2", "Alpha3", "Alpha4", "Alpha5", "Alpha6", "Alpha7"};
	/// <summary>
	/// Index of the action waiting for a new key, or -1. While it is 0 or more, Update captures
	/// input for that action and both menu buttons are ignored.
	/// </summary>
	int catchKey = -1;
	public GameObject[] menuSubPanels;
	
	
	//Audio Mixers
	public AudioMixer mainAudio, drumsAudio, rockAudio;
	
	//Difficulty
	public GameObject difficultiesObject;
	/// <summary>
	/// Difficulty being edited in options; it reaches LevelManagerBase only in SaveAndReturn.
	/// bufferNewDiff holds a raised level that waits to apply, and it equals bufferDiff when no
	/// raise is pending.
	/// </summary>
	int bufferDiff, bufferNewDiff;
	
	//Video
	int currentResolution;
	public UILabel resolutionLabel;
	/// <summary>
	/// Quality level index edited in options. OnQualityPlus and OnQualityMinus keep it between 0
	/// and 5.
	/// </summary>
	int currentQuality;
	public UILabel currentQualityLabel;
	public UISprite fullscreenSprite;
	/// <summary>
	/// Slider range 0..1 maps to a field of view of 60..110 when saved and when shown by
	/// OnFOVChange.
	/// </summary>
	public UISlider fovSlider;
	public UILabel fovLabel;
	public UISlider musicSlider, soundSlider, voiceSlider;
	
	//Controls
	public UILabel[] keyBindingsLabels;
	public UISlider mouseSensitivity;
	public UISprite mouseInvertSprite;
	
	//Advanced Map
	public GameObject[] levelsMaps;
	public GameObject[] level5MapParts;
	public GameObject[] level8Parts;
	public Transform playerIcon;
	/// <summary>
	/// Divisor from world units to map units in MapControl. At 10, a player at world x = 250 sits
	/// 25 map units across.
	/// </summary>
	public float mapKoefficent = 10f;
	public Transform mapTransformDrag;
	
	//Voice Messages
	public TweenAlpha voiceAlpha;
	public UILabel voiceText;
	public GameObject hermitPortrait;
	public GameObject voidWalkerportrait;
	
	/// <summary>
	/// Difficulty labels indexed 0–3. LowerDifficulty clamps at 0 and RaiseDifficulty at 3.
	/// </summary>
	string[] diffsEng = {"Easy" , "Normal", "Hard", "Extreme"};
	string[] diffsRus = {"Легко" , "Нормально", "Сложно", "Экстремально"};
	public UILabel difficultyLabel;


	/// <summary>
	/// Assigns the singleton in Awake, so it is set before any Start that reads
	/// InterfaceController.instance.
	/// </summary>
	void Awake ()
	{	
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Shows or hides the rune slot from the level manager's rune state as the level begins.
		RefreshRuneCharge ();
		loadedLevel = Application.loadedLevel;

		// Outside the editor, a saved resolution index is restored so the resolution arrows start
		// from it.
		if(PlayerPrefs.HasKey("Resolution") && !Application.isEditor)
		{

						if (PlayerPrefs.HasKey ("Resolution")) {
								currentResolution = PlayerPrefs.GetInt ("Resolution");
						} else
								currentResolution = Screen.resolutions.Length - 1;
		}

	}

	// Update is called once per frame
	void Update ()
	{

		// Reads the keyboard binding through vp_Input unless the player uses a gamepad; in that
		// case it reads the "UpgradesJ" button from Unity's input manager. The Menu check below
		// follows the same pattern.
		if(!PlayerScript.instance.isGamePad && vp_Input.GetButtonDown("Upgrades") || PlayerScript.instance.isGamePad && Input.GetButtonDown("UpgradesJ"))
		{
			// Ignored after the level ends and while a key is being rebound, so the key pressed
			// for a new binding does not also toggle a menu.
			if(!levelEnded && catchKey < 0)
			{
				// Opens when no menu is up or when the pause menu is up. Only a second press while
				// upgrades is already open closes it.
				if(!inMenus || currentMenu != 1)
				{

					// Opens on the map tab and disables the player's first-person input while the
					// menu is up.
					ActivatePanel(1);
					ActivateUpgradeSubPanel(0);
					OnMapPanel();
					PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;
					inMenus = true;
					currentMenu = 1;
					// Time keeps running at normal speed on the upgrades screen. Setting it here
					// also lifts the zero time scale left by the pause menu when upgrades replaces
					// it.
					Time.timeScale = 1f;
					// Settings saved in options while the pause menu was open are pushed to the
					// player once, then the flag is cleared.
					if(optionsChanged)
					{
						PlayerScript.instance.ChangeSettings();
						optionsChanged = false;
					}

				}
				else
				{
					ActivatePanel(0);
					PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = true;
					inMenus = false;
					currentMenu = -1;
					Time.timeScale = 1f;
					// Hides every preview model, because RefreshChosenWeapon leaves one of them
					// active.
					for(int i = 0; i < weaponsModels.Length; i++)
						weaponsModels[i].SetActive(false);
				}
				
			}
		}

		if(!PlayerScript.instance.isGamePad && vp_Input.GetButtonDown("Menu") || PlayerScript.instance.isGamePad && Input.GetButtonDown("MenuJ"))
		{
			if(!levelEnded && catchKey < 0)
			{
				if(!inMenus || currentMenu != 2)
				{
					// The pause menu sets timeScale to 0, so anything waiting on scaled time, such
					// as WaitForSeconds, holds until the menu closes.
					ActivatePanel(2);
					PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;
					inMenus = true;
					currentMenu = 2;
					Time.timeScale = 0f;
					for(int i = 0; i < weaponsModels.Length; i++)
						weaponsModels[i].SetActive(false);
				}
				else
				{
					ActivatePanel(0);
					PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = true;
					inMenus = false;
					currentMenu = -1;
					Time.timeScale = 1f;
					for(int i = 0; i < weaponsModels.Length; i++)
						weaponsModels[i].SetActive(false);
					// Settings changed in options are applied when the pause menu closes, if
					// SaveAndReturn set the flag.
					if(optionsChanged)
					{
						PlayerScript.instance.ChangeSettings();
						optionsChanged = false;
					}
				}
				
			}
		}

		// Key capture started by OnPickKeyToChange. The wheel is checked first, then any pressed
		// key or mouse button.
		if(catchKey >= 0)
		{
			if(Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				// Indices 2–8 are Forward through Melee in controlsNames. Wheel input is refused
				// for them and capture stays open, so the next real key decides. The movement
				// entries later go through Enum.Parse in SaveAndReturnControls, which needs a
				// KeyCode name.
				if(catchKey >= 2 && catchKey <= 8)
				{
					return;
				}
				
				if(Input.GetAxis("Mouse ScrollWheel") > 0)
				{
					currentControls[catchKey] = "WheelUp";
					keyBindingsLabels[catchKey].text = "WheelUp";
				}
				else if(Input.GetAxis("Mouse ScrollWheel") < 0)
				{
					currentControls[catchKey] = "WheelDown";
					keyBindingsLabels[catchKey].text = "WheelDown";
				}

				// Turns the binding button's collider back on (OnPickKeyToChange turned it off),
				// then ends the capture.
				keyBindingsLabels[catchKey].transform.parent.GetComponent<Collider>().enabled = true;
				catchKey = -1;
				return;
			}
			else if (Input.anyKey)
			{




				// inputString is empty for mouse buttons and keys that type no character; those
				// are matched to mouse labels here. If none of the mouse buttons is held, the
				// label reverts to the old binding.
				switch(Input.inputString)
				{
					case "":
						if(Input.GetMouseButton(0))
						{
							currentControls[catchKey] = "LMB";
							keyBindingsLabels[catchKey].text = "LMB";
						}
						else if(Input.GetMouseButton(1))
						{
							currentControls[catchKey] = "RMB";
							keyBindingsLabels[catchKey].text = "RMB";
						}
						else if(Input.GetMouseButton(2))
						{
							currentControls[catchKey] = "MMB";
							keyBindingsLabels[catchKey].text = "MMB";
						}
						else if(Input.GetMouseButton(3))
						{
							currentControls[catchKey] = "MB4";
							keyBindingsLabels[catchKey].text = "MB4";
						}
						else if(Input.GetMouseButton(4))
						{
							currentControls[catchKey] = "MB5";
							keyBindingsLabels[catchKey].text = "MB5";
						}
						else if(Input.GetMouseButton(5))
						{
							currentControls[catchKey] = "MB6";
							keyBindingsLabels[catchKey].text = "MB6";
						}
					else
					{
							keyBindingsLabels[catchKey].text = currentControls[catchKey];
					}
						break;
					// A typed space arrives as " " and is stored as "Space", which is also its
					// KeyCode name.
					case " ":
						currentControls[catchKey] = "Space";
						keyBindingsLabels[catchKey].text = "Space";
						break;
				}





				// Every KeyCode that went down this frame then overwrites the binding with its
				// enum name, and the last match in enum order wins. Most keyboard keys get their
				// binding through this loop.
				foreach(KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
				{
					if(Input.GetKeyDown(k))
					{
						currentControls[catchKey] = k.ToString();
						keyBindingsLabels[catchKey].text = k.ToString();
						
					}
				}
				// Capture ends after one key press whether or not the binding changed.
				keyBindingsLabels[catchKey].transform.parent.GetComponent<Collider>().enabled = true;
				catchKey = -1;
			}
		}


		// The map icon is moved every frame, whether or not a menu is open.
		MapControl();
		
	}

	/// <summary>
	/// Fades out every panel except n and fades n in; n = -1 fades out all of them. The target is
	/// activated before PlayForward so its tween can run.
	/// </summary>
	public void ActivatePanel(int n)
	{
		for(int i = 0; i < panels.Length; i++)
		{
			if(i!= n)
				panels[i].PlayReverse();
		}
		
		if(n >= 0)
		{
			panels[n].gameObject.SetActive(true);
			panels[n].PlayForward();
		}
	}


	/// <summary>
	/// Cursor state is set on every GUI pass, so it follows inMenus and levelEnded without being
	/// set anywhere else.
	/// </summary>
	void OnGUI()
	{
		if(inMenus || levelEnded)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
		else
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}
	
	
	//COOLDOWNS
	
	public void StartCooldown(float seconds, Color color, bool disableAfterCompletion)
	{
		// Keeps the coroutine handle so StopCooldown can end this run.
		currentCooldown = StartCoroutine(Cooldown(seconds, color, disableAfterCompletion));
	}
	
	/// <summary>
	/// Shows and tints the sprite, then each frame adds deltaTime / seconds to the fill. For
	/// example, 4 s at 50 fps adds 0.005 per frame and ends near 1 after about 200 frames.
	/// </summary>
	IEnumerator Cooldown(float seconds, Color color, bool disableAfterCompletion)
	{
		cooldownSprite.enabled = true;
		cooldownSprite.fillAmount = 0f;
		cooldownSprite.color = color;
		
		float timer = 0f;
		while(timer < seconds)
		{
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
			cooldownSprite.fillAmount += Time.deltaTime / seconds;
		}

		// When disableAfterCompletion is false, the full sprite stays on screen until StopCooldown
		// or the next cooldown resets it.
		if(disableAfterCompletion)
			cooldownSprite.enabled = false;
	}
	
	public void StopCooldown()
	{
		// Does nothing if no cooldown has been started yet.
		if(currentCooldown == null)
			return;
		StopCoroutine(currentCooldown);
		cooldownSprite.enabled = false;
	}

	//PLAYER UPGRADES
	#region Player Upgrades Methods

	//Upgrades

	void ActivateUpgradeSubPanel(int n)
	{
		// Shows only sub-tab n and its tab highlight; a negative n hides every sub-tab.
		for (int i = 0; i < upgradesSubPanels.Length; i++) {
			upgradesSubPanels[i].SetActive(false);
			upgradeSubHighs[i].enabled = false;
		}
		
		
		// n must be a valid index in both arrays.
		if (n >= 0) {
			upgradesSubPanels [n].SetActive (true);
			upgradeSubHighs[n].enabled = true;
		}
	}
	
	public void OnMapPanel()
	{
		ActivateUpgradeSubPanel(0);
		// Sets the tab title for the current language, then recenters the draggable map on the
		// player icon.
		typeOfSubpanel.text = Localization.language == "English" ? "MAP" : "КАРТА";
		CenterOnPlayer();

	}
	
	public void OnWeaponsPanel()
	{
		ActivateUpgradeSubPanel(1);
		#region Weapons Initialize
					
			// Redraws whichever weapon was last chosen, since currentChosenWeapon keeps its value
			// between openings.
			RefreshChosenWeapon();		
		#endregion

		typeOfSubpanel.text = Localization.language == "English" ? "WEAPONS" : "ОРУЖИЕ";
	}

	public void OnPlayerPanel()
	{
		// Redraws the cores label and stat sliders before the tab is seen.
		ActivateUpgradeSubPanel(2);
		RefreshPlayerStats ();
		typeOfSubpanel.text = Localization.language == "English" ? "PLAYER" : "ИГРОК";
	}

	public void OnRunesPanel()
	{
		// Highlights only the rune now picked, closes any half-finished rune choice, and shows a
		// button only for runes the level manager marks open.
		ActivateUpgradeSubPanel(3);
		for(int i = 0; i < runesHighlights.Length; i++)
			runesHighlights[i].enabled = i == LevelManagerBase.instance.currentRunePicked;

		runeHighlightPanel.SetActive (false);

		// Fixed at six runes, so runeAvailableButtons and currentRunesOpen need at least six
		// entries.
		for (int i = 0; i < 6; i++) {
			runeAvailableButtons[i].SetActive(LevelManagerBase.instance.currentRunesOpen[i]);
		}
	}


	/// <summary>
	/// Rebuilds the weapons tab for currentChosenWeapon from live state: energy, weapon name, one
	/// preview model and this weapon's secondary sub-panel. It also sets which type buttons exist,
	/// how bought sub-upgrades look, the pump glow and the tint for the active type. Each shop
	/// action ends by calling this, so the screen matches the data.
	/// </summary>
	void RefreshChosenWeapon()
	{
		currentEnergyLabel.text = LevelManagerBase.instance.currentEnergy.ToString();
		// The English name comes from the weapon's own name field; the Russian name comes from
		// weaponsRus.
		weaponNameLabel.text = Localization.language == "English" ? PlayerScript.instance.weapons [currentChosenWeapon].name : weaponsRus[currentChosenWeapon];
		
		// Hides every preview model, then shows only the chosen one.
		for(int i = 0; i < weaponsModels.Length; i++)
			weaponsModels[i].SetActive(false);

		weaponsModels [currentChosenWeapon].SetActive (true);


		for (int i = 0; i < addSecondaryUpgradesSubPanels.Length; i++) {
			addSecondaryUpgradesSubPanels[i].SetActive(i == currentChosenWeapon);
		}

		addSecondaryUpgradesSubPanels [currentChosenWeapon].SetActive (true);

		// Each weapon case shows the type buttons it supports and reads secondaryUpgrades from
		// each of its secondary components on WeaponShooters. Revolver and MP-40 support all three
		// types, shotgun and energy gun rage and haste, dynamite rage and subdual, grenade
		// launcher haste and subdual.
		switch(currentChosenWeapon)
		{
		case 0:
			// The pump button stays while pumpLevel is below the number of pump prices, two for
			// this weapon.
			pumpEnergy.SetActive(PlayerScript.instance.weapons[0].pumpLevel < 2);
			rageButton.SetActive(true);
			hasteButton.SetActive(true);
			subdualButton.SetActive(true);
			
			rageSecsButtons[0].SetActive(true);
			rageSecsButtons[1].SetActive(true);
			
			hasteSecsButtons[0].SetActive(true);
			hasteSecsButtons[1].SetActive(true);
			
			subdualSecsButtons[0].SetActive(true);
			subdualSecsButtons[1].SetActive(true);
			
			//RevolverRage
			RevolverRage revRage =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverRage>();
			                                              
			rageSecondaryHighs[0].enabled = revRage.secondaryUpgrades[0];
			rageSecondaryHighs[1].enabled = revRage.secondaryUpgrades[1];
			
			// Bought sub-upgrades are drawn in full red and unbought ones at half alpha. Haste
			// uses yellow and subdual green the same way.
			rageSecsButtons[0].GetComponent<UIButton>().defaultColor = revRage.secondaryUpgrades[0] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			rageSecsButtons[1].GetComponent<UIButton>().defaultColor = revRage.secondaryUpgrades[1] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			
			//RevolverHaste
			RevolverHaste revHaste =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverHaste>();
			
			hasteSecondaryHighs[0].enabled = revHaste.secondaryUpgrades[0];
			hasteSecondaryHighs[1].enabled = revHaste.secondaryUpgrades[1];
			
			hasteSecsButtons[0].GetComponent<UIButton>().defaultColor = revHaste.secondaryUpgrades[0] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
			hasteSecsButtons[1].GetComponent<UIButton>().defaultColor = revHaste.secondaryUpgrades[1] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
			
			//RevolverSubdual
			RevolverSubdual revSubdual =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverSubdual>();
			
			subdualSecondaryHighs[0].enabled = revSubdual.secondaryUpgrades[0];
			subdualSecondaryHighs[1].enabled = revSubdual.secondaryUpgrades[1];
			
			subdualSecsButtons[0].GetComponent<UIButton>().defaultColor = revSubdual.secondaryUpgrades[0] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			subdualSecsButtons[1].GetComponent<UIButton>().defaultColor = revSubdual.secondaryUpgrades[1] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			break;
			
			
		case 1:
			pumpEnergy.SetActive(PlayerScript.instance.weapons[1].pumpLevel < 2);
			rageButton.SetActive(true);
			hasteButton.SetActive(true);
			subdualButton.SetActive(false);
			
			rageSecsButtons[0].SetActive(true);
			rageSecsButtons[1].SetActive(true);
			
			hasteSecsButtons[0].SetActive(true);
			hasteSecsButtons[1].SetActive(true);
			
			subdualSecsButtons[0].SetActive(false);
			subdualSecsButtons[1].SetActive(false);
			
			//ShotgunRage
			ShotgunRage ShoRage =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunRage>();
			                                             
			rageSecondaryHighs[0].enabled = ShoRage.secondaryUpgrades[0];
			rageSecondaryHighs[1].enabled = ShoRage.secondaryUpgrades[1];
			
			rageSecsButtons[0].GetComponent<UIButton>().defaultColor = ShoRage.secondaryUpgrades[0] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			rageSecsButtons[1].GetComponent<UIButton>().defaultColor = ShoRage.secondaryUpgrades[1] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			
			//ShotgunHaste
			ShotgunHaste ShoHaste =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunHaste>();
			
			hasteSecondaryHighs[0].enabled = ShoHaste.secondaryUpgrades[0];
			hasteSecondaryHighs[1].enabled = ShoHaste.secondaryUpgrades[1];
			
			hasteSecsButtons[0].GetComponent<UIButton>().defaultColor = ShoHaste.secondaryUpgrades[0] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
			hasteSecsButtons[1].GetComponent<UIButton>().defaultColor = ShoHaste.secondaryUpgrades[1] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
			
			break;
			
			
		case 2:
			pumpEnergy.SetActive(PlayerScript.instance.weapons[2].pumpLevel < 1);
			rageButton.SetActive(true);
			hasteButton.SetActive(false);
			subdualButton.SetActive(true);
			
			rageSecsButtons[0].SetActive(true);
			rageSecsButtons[1].SetActive(true);
			
			hasteSecsButtons[0].SetActive(false);
			hasteSecsButtons[1].SetActive(false);
			
			subdualSecsButtons[0].SetActive(true);
			subdualSecsButtons[1].SetActive(true);
			
			//DynamiteRage
			DynamiteRage dynRage =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteRage>();
			                                              
			rageSecondaryHighs[0].enabled = dynRage.secondaryUpgrades[0];
			rageSecondaryHighs[1].enabled = dynRage.secondaryUpgrades[1];
			
			rageSecsButtons[0].GetComponent<UIButton>().defaultColor = dynRage.secondaryUpgrades[0] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			rageSecsButtons[1].GetComponent<UIButton>().defaultColor = dynRage.secondaryUpgrades[1] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
			
			
			//DynamiteSubdual
			DynamiteSubdual dynSubdual =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteSubdual>();
			
			subdualSecondaryHighs[0].enabled = dynSubdual.secondaryUpgrades[0];
			subdualSecondaryHighs[1].enabled = dynSubdual.secondaryUpgrades[1];
			
			subdualSecsButtons[0].GetComponent<UIButton>().defaultColor = dynSubdual.secondaryUpgrades[0] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			subdualSecsButtons[1].GetComponent<UIButton>().defaultColor = dynSubdual.secondaryUpgrades[1] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			
			break;
			
			
		case 3:
			pumpEnergy.SetActive(PlayerScript.instance.weapons[3].pumpLevel < 2);
				rageButton.SetActive(true);
				hasteButton.SetActive(true);
				subdualButton.SetActive(true);
				
				rageSecsButtons[0].SetActive(true);
				rageSecsButtons[1].SetActive(true);
				
				hasteSecsButtons[0].SetActive(true);
				hasteSecsButtons[1].SetActive(true);
				
				subdualSecsButtons[0].SetActive(true);
				subdualSecsButtons[1].SetActive(true);
				
				//MP40Rage
				MP40Rage mpRage =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Rage>();
				
				rageSecondaryHighs[0].enabled = mpRage.secondaryUpgrades[0];
				rageSecondaryHighs[1].enabled = mpRage.secondaryUpgrades[1];
				
				rageSecsButtons[0].GetComponent<UIButton>().defaultColor = mpRage.secondaryUpgrades[0] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
				rageSecsButtons[1].GetComponent<UIButton>().defaultColor = mpRage.secondaryUpgrades[1] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
				
				//MP40Haste
				MP40Haste mpHaste =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Haste>();
				
				hasteSecondaryHighs[0].enabled = mpHaste.secondaryUpgrades[0];
				hasteSecondaryHighs[1].enabled = mpHaste.secondaryUpgrades[1];
				
				hasteSecsButtons[0].GetComponent<UIButton>().defaultColor = mpHaste.secondaryUpgrades[0] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
				hasteSecsButtons[1].GetComponent<UIButton>().defaultColor = mpHaste.secondaryUpgrades[1] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
				
				//MP40Subdual
				MP40Subdual mpSubdual =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Subdual>();
				
				subdualSecondaryHighs[0].enabled = mpSubdual.secondaryUpgrades[0];
				subdualSecondaryHighs[1].enabled = mpSubdual.secondaryUpgrades[1];
				
				subdualSecsButtons[0].GetComponent<UIButton>().defaultColor = mpSubdual.secondaryUpgrades[0] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
				subdualSecsButtons[1].GetComponent<UIButton>().defaultColor = mpSubdual.secondaryUpgrades[1] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			
			break;
			
		case 4:
			pumpEnergy.SetActive(PlayerScript.instance.weapons[4].pumpLevel < 1);
				rageButton.SetActive(false);
				hasteButton.SetActive(true);
				subdualButton.SetActive(true);
				
				rageSecsButtons[0].SetActive(false);
				rageSecsButtons[1].SetActive(false);
				
				hasteSecsButtons[0].SetActive(true);
				hasteSecsButtons[1].SetActive(true);
				
				subdualSecsButtons[0].SetActive(true);
				subdualSecsButtons[1].SetActive(true);
				
				//GrenadeLauncherHaste
				GrenadeLauncherHaste grHaste =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherHaste>();
				
				hasteSecondaryHighs[0].enabled = grHaste.secondaryUpgrades[0];
				hasteSecondaryHighs[1].enabled = grHaste.secondaryUpgrades[1];
				
				hasteSecsButtons[0].GetComponent<UIButton>().defaultColor = grHaste.secondaryUpgrades[0] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
				hasteSecsButtons[1].GetComponent<UIButton>().defaultColor = grHaste.secondaryUpgrades[1] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
				
				//GrenadeLauncherSubdual
				GrenadeLauncherSubdual grSubdual =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherSubdual>();
				
				subdualSecondaryHighs[0].enabled = grSubdual.secondaryUpgrades[0];
				subdualSecondaryHighs[1].enabled = grSubdual.secondaryUpgrades[1];
				
				subdualSecsButtons[0].GetComponent<UIButton>().defaultColor = grSubdual.secondaryUpgrades[0] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
				subdualSecsButtons[1].GetComponent<UIButton>().defaultColor = grSubdual.secondaryUpgrades[1] ? Color.green : new Color(0f, 1f, 0f, 0.5f);
			
			break;

		case 5:
			pumpEnergy.SetActive(PlayerScript.instance.weapons[5].pumpLevel < 1);
				rageButton.SetActive(true);
				hasteButton.SetActive(true);
				subdualButton.SetActive(false);
				
				rageSecsButtons[0].SetActive(true);
				rageSecsButtons[1].SetActive(true);
				
				hasteSecsButtons[0].SetActive(true);
				hasteSecsButtons[1].SetActive(true);
				
				subdualSecsButtons[0].SetActive(false);
				subdualSecsButtons[1].SetActive(false);
				
				//EnergyGunRage
				EnergyGunRage egRage =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunRage>();
				
				rageSecondaryHighs[0].enabled = egRage.secondaryUpgrades[0];
				rageSecondaryHighs[1].enabled = egRage.secondaryUpgrades[1];
				
				rageSecsButtons[0].GetComponent<UIButton>().defaultColor = egRage.secondaryUpgrades[0] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
				rageSecsButtons[1].GetComponent<UIButton>().defaultColor = egRage.secondaryUpgrades[1] ? Color.red : new Color(1f, 0f, 0f, 0.5f);
				
				//EnergyGunHaste
				EnergyGunHaste egHaste =  PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunHaste>();
				
				hasteSecondaryHighs[0].enabled = egHaste.secondaryUpgrades[0];
				hasteSecondaryHighs[1].enabled = egHaste.secondaryUpgrades[1];
				
				hasteSecsButtons[0].GetComponent<UIButton>().defaultColor = egHaste.secondaryUpgrades[0] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
				hasteSecsButtons[1].GetComponent<UIButton>().defaultColor = egHaste.secondaryUpgrades[1] ? Color.yellow : new Color(1f, 1f, 0f, 0.5f);
			break;
		}

		//Highlight for pumped weapon
		float alphaNum = 0.5f;
		// Pump level sets the glow: level 0 stops the lightning and keeps alpha 0.5, level 1 gives
		// 0.75 at 20 particles per second, level 2 gives full alpha at 160 per second.
		switch (PlayerScript.instance.weapons [currentChosenWeapon].pumpLevel) {		
		case 0:
			lightning.Stop();
			break;
		case 1:
			alphaNum = 0.75f;
			lightning.Play();
			ParticleSystem.EmissionModule em1 = lightning.emission;
			em1.rate = 20.0f;
			break;
		case 2:
			alphaNum = 1f;
			lightning.Play();
			ParticleSystem.EmissionModule em2 = lightning.emission;
			em2.rate = 160.0f;
			break;
		}

		// secondaryType is -1 for none, 0 rage, 1 haste, 2 subdual. The chosen type's highlight
		// shows, the main highlight and lightning take its colour, and its button is full alpha
		// while the others stay at half.
		switch (PlayerScript.instance.weapons [currentChosenWeapon].secondaryType) {
		case -1:
			rageHighight.value = 0f;
			hasteHighlight.value = 0f;
			subdualHighlight.value = 0f;
			
			// With no type chosen, the main highlight is white at the pump alpha, and all three
			// buttons stay half transparent.
			mainHighlight.color = new Color(1f, 1f, 1f, alphaNum);
			lightning.startColor = Color.white;

			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 0.5f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 0.5f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 0.5f);
			break;
		case 0:
			rageHighight.value = 1f;
			hasteHighlight.value = 0f;
			subdualHighlight.value = 0f;
			
			mainHighlight.color = new Color(1f, 0.6f, 0.6f, alphaNum);
			lightning.startColor = Color.red;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 1f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 0.5f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 0.5f);
			break;
			
		case 1:
			rageHighight.value = 0f;
			hasteHighlight.value = 1f;
			subdualHighlight.value = 0f;
			
			mainHighlight.color = new Color(1f, 1f, 0.6f, alphaNum);
			lightning.startColor = Color.yellow;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 0.5f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 1f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 0.5f);
			break;
			
		case 2:
			rageHighight.value = 0f;
			hasteHighlight.value = 0f;
			subdualHighlight.value = 1f;
			
			mainHighlight.color = new Color(0.6f, 1f, 0.6f, alphaNum);
			lightning.startColor = Color.green;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 0.5f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 0.5f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 1f);
			break;
		}
	}
	
	/// <summary>
	/// Moves to the nearest higher-index weapon the player has, without wrapping. On the last owned
	/// weapon the press changes nothing and skips the redraw.
	/// </summary>
	public void OnNextWeapon()
	{
		int a = -1;
		for(int i = currentChosenWeapon + 1; i < PlayerScript.instance.weapons.Length; i++)
		{
			if(PlayerScript.instance.weapons[i].have)
			{
				a = i;
				break;
			}
		}
		
		// a stays -1 when no later owned weapon exists.
		if(a >= 0)
			currentChosenWeapon = a;
		else
			return;
		
		RefreshChosenWeapon();
	}
	
	/// <summary>
	/// Mirrors OnNextWeapon toward index 0, also without wrapping.
	/// </summary>
	public void OnPreviousWeapon()
	{
		int a = -1;
		for(int i = currentChosenWeapon - 1; i >= 0; i--)
		{
			if(PlayerScript.instance.weapons[i].have)
			{
				a = i;
				break;
			}
		}
		
		if(a >= 0)
			currentChosenWeapon = a;
		else
			return;
		
		RefreshChosenWeapon();
	}
	
	/// <summary>
	/// Charges the price for the weapon's current pump level and sets the damage for that level,
	/// then raises the level. Example: a revolver at level 0 with 50 energy pays 45 and gets 5.5
	/// damage, leaving 5 energy at level 1. At 75 more it reaches level 2, and the pump button is
	/// hidden.
	/// </summary>
	public void OnPumpEnergyButton()
	{
		// The price is looked up with the level before the pump.
		int price = upgradesPrices[currentChosenWeapon][PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel];
		
		if(LevelManagerBase.instance.currentEnergy >= price)
		{
			// Started with the old level, before the increment below. The coroutine runs up to its
			// first wait now and reads the raised level 0.2 s later.
			StartCoroutine(PumpAnimation(PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel));

			LevelManagerBase.instance.currentEnergy -= price;
			
			// Damage is read at the old level before the increment, so the first pump uses the
			// first entry.
			PlayerScript.instance.weapons[currentChosenWeapon].damage = pumpDamages[currentChosenWeapon][PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel];
			
			// Raised last; the next refresh hides the pump button once this reaches the weapon's
			// number of prices.
			PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel++;
		}
	}

	/// <summary>
	/// Hides the pump, type and weapon-switch buttons for 0.2 s so no second purchase can start
	/// mid-animation. It then restarts the lightning for the new level, restores the buttons and
	/// redraws; RefreshChosenWeapon hides again any button the weapon does not support.
	/// </summary>
	IEnumerator PumpAnimation(int before)
	{
		pumpEnergy.SetActive (false);
		rageButton.SetActive(false);
		hasteButton.SetActive(false);
		subdualButton.SetActive(false);

		nextWeapButton.SetActive (false);
		prevWeapButton.SetActive (false);

		float alphaNum = 0.5f;
		// before is the old level, so 0 shows the level-1 alpha of 0.75 and 1 shows the level-2
		// alpha of 1.
		switch (before) {		
		case 0:
			mainHighlight.alpha = 0.75f;
			break;
		case 1:
			mainHighlight.alpha = 1f;
			break;

		}

		// Scaled time: with the pause menu's zero time scale this would not finish, but it runs
		// from the upgrades screen, which keeps time at 1.
		yield return new WaitForSeconds (0.2f);

		// Reads pumpLevel after the caller has raised it.
		switch (PlayerScript.instance.weapons [currentChosenWeapon].pumpLevel) {		
		case 0:
			lightning.Stop();
			break;
		case 1:
			
			lightning.Play();
			ParticleSystem.EmissionModule em1 = lightning.emission;
			em1.rate = 20.0f;
			break;
		case 2:
			
			lightning.Play();
			ParticleSystem.EmissionModule em2 = lightning.emission;
			em2.rate = 160.0f;
			break;
		}

		pumpEnergy.SetActive (true);
		rageButton.SetActive(true);
		hasteButton.SetActive(true);
		subdualButton.SetActive(true);

		nextWeapButton.SetActive (true);
		prevWeapButton.SetActive (true);

		RefreshChosenWeapon ();
	}

	/// <summary>
	/// Animates a switch of secondary type: before is the old type (-1 when none, which matches no
	/// case), after is the new one. Buttons are hidden for 0.2 s while the old highlight fades, the
	/// new one appears, the effects are tinted and the preview model changes mode.
	/// </summary>
	IEnumerator SecondaryAnimation(int before, int after)
	{

		pumpEnergy.SetActive (false);
		rageButton.SetActive(false);
		hasteButton.SetActive(false);
		subdualButton.SetActive(false);
		nextWeapButton.SetActive (false);
		prevWeapButton.SetActive (false);

		float alphaNum = 0.5f;
		// Alpha follows the pump level, as in RefreshChosenWeapon.
		switch (PlayerScript.instance.weapons [currentChosenWeapon].pumpLevel) {		
		case 1:
			alphaNum = 0.75f;
			break;
		case 2:
			alphaNum = 1f;
			break;

		}


		//Dissapear Highlight
		switch (before) {
		// Fades out the previous type's highlight tween.
		case 0:
			rageHighight.PlayReverse();
			break;
		case 1:
			hasteHighlight.PlayReverse();
			break;
		case 2:
			subdualHighlight.PlayReverse();
			break;
		default:
			break;
		}

		//Appear Highlight
		switch(after)
		{
		// Fades in the new type's highlight and sets the main highlight, lightning and explosion
		// colours to that type's colour.
		case 0:
			rageHighight.PlayForward();
			mainHighlight.color = new Color(1f, 0.6f, 0.6f, alphaNum);
			lightning.startColor = Color.red;
			explosion.startColor = Color.red;
			explParts.startColor = Color.red;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 1f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 0.5f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 0.5f);

			// Switches the preview model to graphics mode 0, the mode numbers matching
			// secondaryType.
			interfaceWeaponModels[currentChosenWeapon].ActivateGraphicsMode(0);

			break;
		case 1:
			hasteHighlight.PlayForward();
			mainHighlight.color = new Color(1f, 1f, 0.6f, alphaNum);
			lightning.startColor = Color.yellow;

			explosion.startColor = Color.yellow;
			explParts.startColor = Color.yellow;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 0.5f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 1f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 0.5f);

			interfaceWeaponModels[currentChosenWeapon].ActivateGraphicsMode(1);

			break;
		case 2:
			subdualHighlight.PlayForward();
			mainHighlight.color = new Color(0.6f, 1f, 0.6f, alphaNum);
			lightning.startColor = Color.green;
			explosion.startColor = Color.green;
			explParts.startColor = Color.green;
			
			rageButton.GetComponent<UIButton>().defaultColor = new Color(1f, 0f, 0f, 0.5f);
			hasteButton.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 0.5f);
			subdualButton.GetComponent<UIButton>().defaultColor = new Color(0f, 1f, 0f, 1f);

			interfaceWeaponModels[currentChosenWeapon].ActivateGraphicsMode(2);

			break;
		}
		// One burst plays in the new type's colour.
		explosion.Play ();

		// Scaled wait, the same as in PumpAnimation.
		yield return new WaitForSeconds (0.2f);

		pumpEnergy.SetActive (true);
		rageButton.SetActive(true);
		hasteButton.SetActive(true);
		subdualButton.SetActive(true);
		nextWeapButton.SetActive (true);
		prevWeapButton.SetActive (true);

		// The redraw after the wait reads the secondaryType the caller has already stored.
		RefreshChosenWeapon ();

		// CurrentWeaponIndex is one-based against WeaponShooters, hence the -1. The held weapon's
		// model changes only when it is the weapon just changed.
		int ind = PlayerScript.instance.m_Player.CurrentWeaponIndex.Get() - 1;
		
		if(ind == currentChosenWeapon)
		{
			WeaponModelGraphicsControl wmgc = PlayerScript.instance.WeaponShooters [ind].gameObject.GetComponentInChildren<WeaponModelGraphicsControl> ();
			wmgc.ActivateGraphicsMode (PlayerScript.instance.weapons [ind].secondaryType);
		}

	}

	//Secondary Weapons Upgrades
	
	public void OnRageAdd()
	{
		// Gives the chosen weapon the rage type. If it already has rage, nothing happens.
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
			return;
		
		// Full secondaryPrices only for a weapon with no type yet; switching from another type is
		// free. Example: a revolver with no type and 50 energy pays 30, leaving 20, and a later
		// switch to haste costs 0.
		int price = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon] : 0;
		
		if(LevelManagerBase.instance.currentEnergy >= price)
		{
			// Started before secondaryType changes, so the animation receives the old type.
			StartCoroutine(SecondaryAnimation(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType, 0));

			LevelManagerBase.instance.currentEnergy -= price;
			
			// Disables the previous type's component on the weapon's shooter and enables the rage
			// one. Weapon 4 has no case here, and its rage button is hidden by
			// RefreshChosenWeapon.
			switch(currentChosenWeapon)
			{
			case 0:
				
				// The else branch also runs when the weapon had no type yet, disabling a subdual
				// component that was not in use.
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					RevolverHaste revHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverHaste>();
					revHaste.enabled = false;
				}
				else
				{
					RevolverSubdual revSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverSubdual>();
					revSubdual.enabled = false;
				}
				
				RevolverRage revRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverRage>();
				revRage.enabled = true;
				
				break;
				
			case 1:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					ShotgunHaste ShoHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunHaste>();
					ShoHaste.enabled = false;
				}
				
				ShotgunRage ShoRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunRage>();
				ShoRage.enabled = true;
				
				break;
				
				
			case 2:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 2)
				{
					DynamiteSubdual dynSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteSubdual>();
					dynSubdual.enabled = false;
				}
				
				DynamiteRage dynRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteRage>();
				dynRage.enabled = true;
				
				break;
				
				
			case 3:

				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					MP40Haste mpHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Haste>();
					mpHaste.enabled = false;
				}
				else
				{
					MP40Subdual mpSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Subdual>();
					mpSubdual.enabled = false;
				}
				
				MP40Rage mpRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Rage>();
				mpRage.enabled = true;
				
				break;


				
			// Energy gun has only rage and haste, so only haste needs turning off.
			case 5:

				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					EnergyGunHaste egHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunHaste>();
					egHaste.enabled = false;
				}
				
				EnergyGunRage egRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunRage>();
				egRage.enabled = true;
				
				break;
			}
			
			// The new type is recorded after the components are switched.
			PlayerScript.instance.weapons[currentChosenWeapon].secondaryType = 0;
			
			// Updates the model of the weapon in hand from that weapon's own type, whichever
			// weapon is held.
			int ind = PlayerScript.instance.m_Player.CurrentWeaponIndex.Get() - 1;
			
			WeaponModelGraphicsControl wmgc = PlayerScript.instance.WeaponShooters[ind].gameObject.GetComponentInChildren<WeaponModelGraphicsControl>();
			wmgc.ActivateGraphicsMode(PlayerScript.instance.weapons[ind].secondaryType);
			
			// Clears any cooldown display left from the previous type.
			StopCooldown();
		}
	}
	
	/// <summary>
	/// Same flow as OnRageAdd for type 1: early return if haste is already set, full price only on
	/// a first pick, component swap, type stored, held model updated, cooldown cleared.
	/// </summary>
	public void OnHasteAdd()
	{
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
			return;
		
		// Same pricing rule as OnRageAdd: the full price only when the weapon has no type yet.
		int price = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon] : 0;
		
		if(LevelManagerBase.instance.currentEnergy >= price)
		{
			StartCoroutine(SecondaryAnimation(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType, 1));

			LevelManagerBase.instance.currentEnergy -= price;
			// No case for dynamite (2), whose haste button is hidden.
			switch(currentChosenWeapon)
			{
			case 0:
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					RevolverRage revRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverRage>();
					revRage.enabled = false;
				}
				else
				{
					RevolverSubdual revSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverSubdual>();
					revSubdual.enabled = false;
				}
				
				RevolverHaste revHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverHaste>();
				revHaste.enabled = true;
				
				break;
				
			case 1:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					ShotgunRage ShoRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunRage>();
					ShoRage.enabled = false;
				}
				
				ShotgunHaste ShoHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunHaste>();
				ShoHaste.enabled = true;
				
				break;

				
			case 3:

				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					MP40Rage mpRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Rage>();
					mpRage.enabled = false;
				}
				else
				{
					MP40Subdual mpSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Subdual>();
					mpSubdual.enabled = false;
				}
				
				MP40Haste mpHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Haste>();
				mpHaste.enabled = true;
				
				break;
				
				
			// The grenade launcher has only haste and subdual, so only subdual can need turning
			// off.
			case 4:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 2)
				{
					GrenadeLauncherSubdual grSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherSubdual>();
					grSubdual.enabled = false;
				}
				
				GrenadeLauncherHaste grHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherHaste>();
				grHaste.enabled = true;
				
				break;
				
			case 5:

				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					EnergyGunRage egRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunRage>();
					egRage.enabled = false;
				}
				
				EnergyGunHaste egHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunHaste>();
				egHaste.enabled = true;
				
				break;
			}
			
			PlayerScript.instance.weapons[currentChosenWeapon].secondaryType = 1;
			
			int ind = PlayerScript.instance.m_Player.CurrentWeaponIndex.Get() - 1;
			
			WeaponModelGraphicsControl wmgc = PlayerScript.instance.WeaponShooters[ind].gameObject.GetComponentInChildren<WeaponModelGraphicsControl>();
			wmgc.ActivateGraphicsMode(PlayerScript.instance.weapons[ind].secondaryType);
			
			StopCooldown();
		}
	}
	
	/// <summary>
	/// Same flow for type 2, covering revolver, dynamite, MP-40 and grenade launcher. The held
	/// weapon's model is set by SecondaryAnimation after its wait when the chosen weapon is the one
	/// in hand.
	/// </summary>
	public void OnSubualAdd()
	{
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 2)
			return;
		
		int price = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon] : 0;
		
		if(LevelManagerBase.instance.currentEnergy >= price)
		{
			StartCoroutine(SecondaryAnimation(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType, 2));

			LevelManagerBase.instance.currentEnergy -= price;
			// Shotgun and energy gun have no case, and their subdual buttons are hidden.
			switch(currentChosenWeapon)
			{
			case 0:
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					RevolverHaste revHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverHaste>();
					revHaste.enabled = false;
				}
				else
				{
					RevolverRage revRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverRage>();
					revRage.enabled = false;
				}
				
				RevolverSubdual revSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverSubdual>();
				revSubdual.enabled = true;
				
				break;
				
				
			case 2:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					DynamiteRage dynRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteRage>();
					dynRage.enabled = false;
				}
				
				DynamiteSubdual dynSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteSubdual>();
				dynSubdual.enabled = true;
				
				break;
				
			case 3:

				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 0)
				{
					MP40Rage mpRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Rage>();
					mpRage.enabled = false;
				}
				else
				{
					MP40Haste mpHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Haste>();
					mpHaste.enabled = false;
				}
				
				MP40Subdual mpSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Subdual>();
				mpSubdual.enabled = true;
				
				break;
				
				
			case 4:
				
				if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType == 1)
				{
					GrenadeLauncherHaste grHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherHaste>();
					grHaste.enabled = false;
				}
				
				GrenadeLauncherSubdual grSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherSubdual>();
				grSubdual.enabled = true;
				
				break;
				
			}
			
			// Stored before the delayed redraw in SecondaryAnimation reads it.
			PlayerScript.instance.weapons[currentChosenWeapon].secondaryType = 2;

			StopCooldown();
		}		
	}
	
	/// <summary>
	/// Buys one rage sub-upgrade slot for the chosen weapon, using price column 0. Example: a
	/// revolver slot costs 20 energy.
	/// </summary>
	public void OnRageUpgrade(GameObject go)
	{
		// The clicked button's name is the slot number, 0 or 1, used as an index into
		// secondaryUpgrades.
		int ind = Convert.ToInt32(go.name);
		
		// Works only while rage is the weapon's active type.
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType != 0)
			return;
		// Each slot is bought once; a flag already set returns before any energy is taken.
		switch(currentChosenWeapon)
		{
		case 0:
			RevolverRage revRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverRage>();
			
			if(revRage.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][0] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][0];
			revRage.secondaryUpgrades[ind] = true;
			break;
			
		case 1:
			ShotgunRage ShoRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunRage>();
			
			if(ShoRage.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][0] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][0];
			ShoRage.secondaryUpgrades[ind] = true;
			break;
			
		case 2:
			DynamiteRage dynRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteRage>();
			
			if(dynRage.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][0] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][0];
			dynRage.secondaryUpgrades[ind] = true;
			break;
			
		case 3:
			MP40Rage mpRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Rage>();
			
			if(mpRage.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][0] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][0];
			mpRage.secondaryUpgrades[ind] = true;
			break;
			
		// The grenade launcher has no rage component.
		case 4: return;
			
		case 5:
			EnergyGunRage egRage = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunRage>();
			
			if(egRage.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][0] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][0];
			egRage.secondaryUpgrades[ind] = true;
			break;
		}
		// Redraws so the new tick and full-colour button appear.
		RefreshChosenWeapon();
	}
	
	/// <summary>
	/// Haste counterpart using price column 1. Example: a shotgun slot costs 60 and an MP-40 slot
	/// 60.
	/// </summary>
	public void OnHasteUpgrade(GameObject go)
	{
		int ind = Convert.ToInt32(go.name);
		
		// Requires haste to be the active type.
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType != 1)
			return;
		switch(currentChosenWeapon)
		{
		case 0:
			RevolverHaste revHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverHaste>();
			
			if(revHaste.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][1] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][1];
			revHaste.secondaryUpgrades[ind] = true;
			break;
			
		case 1:
			ShotgunHaste ShoHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<ShotgunHaste>();
			
			if(ShoHaste.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][1] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][1];
			ShoHaste.secondaryUpgrades[ind] = true;
			break;
			
			
		case 3:
			MP40Haste mpHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Haste>();
			
			if(mpHaste.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][1] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][1];
			mpHaste.secondaryUpgrades[ind] = true;
			break;
			
		case 4:
			GrenadeLauncherHaste grHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherHaste>();
			
			if(grHaste.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][1] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][1];
			grHaste.secondaryUpgrades[ind] = true;
			break;
			
		case 5:
			EnergyGunHaste egHaste = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<EnergyGunHaste>();
			
			if(egHaste.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][1] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][1];
			egHaste.secondaryUpgrades[ind] = true;
			break;
		}
		RefreshChosenWeapon();
		
	}
	
	/// <summary>
	/// Subdual counterpart using price column 2. Example: a dynamite slot costs 100 and a revolver
	/// slot 20.
	/// </summary>
	public void OnSubdualUpgrade(GameObject go)
	{
		int ind = Convert.ToInt32(go.name);
		
		// Requires subdual to be the active type.
		if(PlayerScript.instance.weapons[currentChosenWeapon].secondaryType != 2)
			return;
		switch(currentChosenWeapon)
		{
		case 0:
			RevolverSubdual revSubual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<RevolverSubdual>();
			
			if(revSubual.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][2] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][2];
			revSubual.secondaryUpgrades[ind] = true;
			break;
			
			
		case 2:
			DynamiteSubdual dynSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<DynamiteSubdual>();
			
			if(dynSubdual.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][2] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][2];
			dynSubdual.secondaryUpgrades[ind] = true;
			break;
			
		case 3:
			MP40Subdual mpSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<MP40Subdual>();
			
			if(mpSubdual.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][2] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][2];
			mpSubdual.secondaryUpgrades[ind] = true;
			break;
			
		case 4:
			GrenadeLauncherSubdual grSubdual = PlayerScript.instance.WeaponShooters[currentChosenWeapon].gameObject.GetComponent<GrenadeLauncherSubdual>();
			
			if(grSubdual.secondaryUpgrades[ind])
				return;
			if(secondaryUpgradesPrices[currentChosenWeapon][2] >= LevelManagerBase.instance.currentEnergy)
				return; 
			
			LevelManagerBase.instance.currentEnergy -= secondaryUpgradesPrices[currentChosenWeapon][2];
			grSubdual.secondaryUpgrades[ind] = true;
			break;
		}
		RefreshChosenWeapon();
	}
	
	

	/// <summary>
	/// Fills the hover panel for the pump button with the current damage and the damage after the
	/// next pump. Example: a revolver at level 0 shows its present damage, then 5.5, and a price of
	/// 45.
	/// </summary>
	public void OnPumpHighlight()
	{
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? "Infuse with Energy" : "Наполнить энергией";
		// Both texts read pumpDamages at the current level, the same entry OnPumpEnergyButton will
		// assign.
		if(Localization.language == "English")
			descriptionLabel.text = "Increase damage of the weapon \n from " + PlayerScript.instance.weapons[currentChosenWeapon].damage + " to " + pumpDamages[currentChosenWeapon][PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel];
		else
			descriptionLabel.text = "Увеличить урон оружия \n с " + PlayerScript.instance.weapons[currentChosenWeapon].damage + " до " + pumpDamages[currentChosenWeapon][PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel];
		// Same lookup as the purchase, so the shown price matches the charge.
		priceLabel.text = upgradesPrices[currentChosenWeapon][PlayerScript.instance.weapons[currentChosenWeapon].pumpLevel].ToString();
	}
	
	/// <summary>
	/// Hover text for the rage button, in the current language.
	/// </summary>
	public void OnRageHighlight()
	{
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? "Infuse with Rage" : "Наполнить яростью";
		descriptionLabel.text = Localization.language == "English" ? rageDescriptions[currentChosenWeapon] : rageDescriptionsRus[currentChosenWeapon];
		// Shows the full price only for a weapon with no type yet, and "0" otherwise, matching
		// OnRageAdd.
		priceLabel.text = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon].ToString() : "0";
	}
	
	public void OnHasteHighlight()
	{
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? "Infuse with Haste" : "Наполнить скоростью";
		descriptionLabel.text = Localization.language == "English" ? hasteDescriptions[currentChosenWeapon] : hasteDescriptionsRus[currentChosenWeapon];
		priceLabel.text = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon].ToString() : "0";
	}
	
	public void OnSubdualHighlight()
	{
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? "Infuse with Subdual" : "Наполнить подчинением";
		descriptionLabel.text = Localization.language == "English" ? subdualDescriptions[currentChosenWeapon] : subdualDescriptionsRus[currentChosenWeapon];
		priceLabel.text = PlayerScript.instance.weapons[currentChosenWeapon].secondaryType < 0 ? secondaryPrices[currentChosenWeapon].ToString() : "0";
	}
	
	/// <summary>
	/// Hides the shared hover panel used by the pump, type and sub-upgrade buttons.
	/// </summary>
	public void OnClearHighlight()
	{
		highlightPanel.SetActive(false);
	}
	
	/// <summary>
	/// Hover text for a rage sub-upgrade slot. It reads the twelve-entry tables at weapon * 2 +
	/// slot; MP-40 (3) slot 1 gives entry 7, "Rage duration".
	/// </summary>
	public void OnSecUpgradeHighRage(GameObject go)
	{
		int n = Convert.ToInt32(go.name);
		
		highlightPanel.SetActive(true);
		// For the grenade launcher (4) the rage entries 8 and 9 are empty, and its rage slots are
		// hidden.
		nameLabel.text = Localization.language == "English" ? secondaryRageNames[currentChosenWeapon * 2 + n] : secondaryRageNamesRus[currentChosenWeapon * 2 + n];
		descriptionLabel.text = Localization.language == "English" ? secondaryRageDescriptions[currentChosenWeapon * 2 + n] : secondaryRageDescriptionsRus[currentChosenWeapon * 2 + n];
		// Price from column 0, as in OnRageUpgrade.
		priceLabel.text = secondaryUpgradesPrices[currentChosenWeapon][0].ToString();
	}
	
	/// <summary>
	/// Haste counterpart at weapon * 2 + slot with price column 1. Energy gun (5) slot 0 gives
	/// entry 10, "Reduce cooldown".
	/// </summary>
	public void OnSecUpgradeHighHaste(GameObject go)
	{
		highlightPanel.SetActive(true);
		
		int n = Convert.ToInt32(go.name);
		
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? secondaryHasteNames[currentChosenWeapon * 2 + n] : secondaryHasteNamesRus[currentChosenWeapon * 2 + n];
		descriptionLabel.text = Localization.language == "English" ? secondaryHasteDescriptions[currentChosenWeapon * 2 + n] : secondaryHasteDescriptionsRus[currentChosenWeapon * 2 + n];
		priceLabel.text = secondaryUpgradesPrices[currentChosenWeapon][1].ToString();
		
	}
	
	/// <summary>
	/// Subdual counterpart at weapon * 2 + slot with price column 2. Grenade launcher (4) slot 0
	/// gives entry 8, "Slowing radius".
	/// </summary>
	public void OnSecUpgradeHighSubdual(GameObject go)
	{
		highlightPanel.SetActive(true);
		
		int n = Convert.ToInt32(go.name);
		
		highlightPanel.SetActive(true);
		nameLabel.text = Localization.language == "English" ? secondarySubdualNames[currentChosenWeapon * 2 + n] : secondarySubdualNamesRus[currentChosenWeapon * 2 + n];
		descriptionLabel.text = Localization.language == "English" ? secondarySubdualeDescriptions[currentChosenWeapon * 2 + n] : secondarySubdualeDescriptionsRus[currentChosenWeapon * 2 + n];
		priceLabel.text = secondaryUpgradesPrices[currentChosenWeapon][2].ToString();
		
	}
	
	
	//Player Upgrades
	
	void RefreshPlayerStats ()
	{
		// Shows the cores count and each of the five stats as a fraction of its five possible
		// levels: level 3 draws at 0.6.
		coresLabel.text = LevelManagerBase.instance.currentEnergyCores.ToString();
		
		// Fixed at five stats, so statsSliders and statsUpgrades need at least five entries.
		for(int i = 0; i < 5; i++)
			statsSliders [i].value = PlayerScript.instance.statsUpgrades [i] / 5f;
		
	}
	
	/// <summary>
	/// The button name 0–4 picks the stat text: health, armor, speed, ammo, bonus drops. Any other
	/// number leaves the text unchanged.
	/// </summary>
	public void OnStatHighlight(GameObject go)
	{
		int n = Convert.ToInt32(go.name);
		
		if(Localization.language == "English")
		switch(n)
		{
		case 0: playerStatHighlight.text = "Increases maximum health by 20";
			break;
		case 1: playerStatHighlight.text = "Increases maximum armor by 15";
			break;
		case 2: playerStatHighlight.text = "Increases movement speed";
			break;
		case 3: playerStatHighlight.text = "Increases maximum ammo";
			break;
		case 4: playerStatHighlight.text = "Increases drop rate of bonuses from enemies";
			break;
		}
		
		else
			switch(n)
		{
		case 0: playerStatHighlight.text = "Увеличивает максимальное здоровье на 20";
			break;
		case 1: playerStatHighlight.text = "Увеличивает максимальную броню на 15";
			break;
		case 2: playerStatHighlight.text = "Увеличивает скорость передвижения";
			break;
		case 3: playerStatHighlight.text = "Увеличивает максимальный запас патронов";
			break;
		case 4: playerStatHighlight.text = "Увеличивает шанс выпадения бонусов из врагов";
			break;
		}
				
		
	}
	
	/// <summary>
	/// Clears the stat hover text.
	/// </summary>
	public void StatHighClear()
	{
		playerStatHighlight.text = string.Empty;
	}
	
	/// <summary>
	/// Buys one level of stat n for one energy core, up to level 5, then applies the new level's
	/// effect at once.
	/// </summary>
	public void OnStatsAdd(GameObject go)
	{
		int n = Convert.ToInt32(go.name);
		
		// Refused at level 5 or with no cores; the refresh at the end still runs.
		if(PlayerScript.instance.statsUpgrades[n] < 5 && LevelManagerBase.instance.currentEnergyCores > 0)
		{
			PlayerScript.instance.statsUpgrades[n]++;
			LevelManagerBase.instance.currentEnergyCores--;
			
			
			switch(n)
			{
			case 0:
				
				// Max health is 100 + 20 per level, so level 3 gives 160. The slider and label are
				// recomputed against the new maximum from the absolute current health.
				PlayerScript.instance.m_Player.MaxHealth.Set(100 + PlayerScript.instance.statsUpgrades[n] * 20);
				healthSlider.value = (Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()) / PlayerScript.instance.m_Player.MaxHealth.Get());
				healthLabel.text = Mathf.Abs(PlayerScript.instance.m_Player.Health.Get()).ToString();
								
				if(PlayerScript.instance.statsUpgrades[n] == 5)
					SteamManager.Instance.GetAchievement(SteamManager.AchievementType.BonusHealth);
				break;
				
			case 1: 
				// Max armor is 100 + 15 per level, 175 at level 5. The label shows armor truncated
				// to a whole number.
				PlayerScript.instance.m_Player.MaxArmor.Set(100 + PlayerScript.instance.statsUpgrades[n] * 15);
				armorSlider.value = (Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get()) / PlayerScript.instance.m_Player.MaxArmor.Get());
				armorLabel.text =((int) Mathf.Abs(PlayerScript.instance.m_Player.Armor.Get())).ToString();

				if(PlayerScript.instance.statsUpgrades[n] == 5)
					SteamManager.Instance.GetAchievement(SteamManager.AchievementType.BonusArmor);
				
				break;
				
			case 2:
				
				// Activity states are cleared first, then the state named "Agile" plus the level,
				// such as "Agile2", is enabled.
				PlayerScript.instance.m_Player.ResetActivityStates();
				PlayerScript.instance.m_Player.SetState("Agile" + PlayerScript.instance.statsUpgrades[n], true, true, false);
				
				if(PlayerScript.instance.statsUpgrades[n] == 5)
					SteamManager.Instance.GetAchievement(SteamManager.AchievementType.BonusAgile);
				break;
				
			case 3: 
				
				// Ammo caps grow per level from each weapon's base. At level 5 the revolver holds
				// 110, the shotgun 75, dynamite 22, MP-40 425, grenade launcher 39 and energy gun
				// 850.
				PlayerScript.instance.weapons[0].maxAmmo = 60 + PlayerScript.instance.statsUpgrades[n] * 10;
				PlayerScript.instance.weapons[1].maxAmmo = 50 + PlayerScript.instance.statsUpgrades[n] * 5;
				PlayerScript.instance.weapons[2].maxAmmo = 12 + PlayerScript.instance.statsUpgrades[n] * 2;
				PlayerScript.instance.weapons[3].maxAmmo = 300 + PlayerScript.instance.statsUpgrades[n] * 25;
				PlayerScript.instance.weapons[4].maxAmmo = 24 + PlayerScript.instance.statsUpgrades[n] * 3;
				PlayerScript.instance.weapons[5].maxAmmo = 600 + PlayerScript.instance.statsUpgrades[n] * 50;
				
				if(PlayerScript.instance.statsUpgrades[n] == 5)
					SteamManager.Instance.GetAchievement(SteamManager.AchievementType.BonusAmmo);
				break;
				
			case 4:
				
				// Drop multiplier is 1 + 0.2 per level, reaching 2 at level 5. Each stat requests
				// its achievement when it reaches level 5.
				LevelManagerBase.instance.magicKoefficent = 1f + PlayerScript.instance.statsUpgrades[n] * 0.2f;
				
				if(PlayerScript.instance.statsUpgrades[n] == 5)
					SteamManager.Instance.GetAchievement(SteamManager.AchievementType.BonusDrop);
				break;
			}
		}                             
		// Redraws cores and sliders whether or not the purchase went through.
		RefreshPlayerStats ();
	}

	//Runes
	
	public void RefreshRuneCharge()
	{
		// With a rune picked, shows the slot with charge 0–100 as a fraction, so 40 draws at 0.4.
		// The rune looks active only when the charge is exactly 100; with no rune picked the slot
		// is hidden.
		if (LevelManagerBase.instance.currentRunePicked >= 0) {
			runeSlot.SetActive(true);

			runeSlider.value = LevelManagerBase.instance.currentRuneCharge / 100f;

			// Equality test, so a charge that stops just short of 100 stays in the inactive
			// colour.
			runeActiveHighlight.enabled = LevelManagerBase.instance.currentRuneCharge == 100;
			runeTypeSprite.color = LevelManagerBase.instance.currentRuneCharge == 100 ? activeColor : nonActiveColor;
			runeTypeSprite.spriteName = runeSpriteNames [LevelManagerBase.instance.currentRunePicked];
		} else
			runeSlot.SetActive (false);
	}


	/// <summary>
	/// Opens the rune preview for the clicked rune; the button name is its index. Nothing is
	/// committed until OnRuneConfirm.
	/// </summary>
	public void OnRuneChoose(GameObject go)
	{
		int n = Convert.ToInt32(go.name);
		runePrePicked = n;
		runeHighlightPanel.SetActive(true);
		runeNameLabel.text = runesNames[n];
		runeDescriptionLabel.text = runesDescriptions[n];
	}

	/// <summary>
	/// Makes the previewed rune current, moves the list highlight to it and redraws the slot.
	/// </summary>
	public void OnRuneConfirm()
	{
		runeHighlightPanel.SetActive(false);
		// Charge resets to 0, so a newly picked rune always charges from empty.
		LevelManagerBase.instance.currentRuneCharge = 0f;
		LevelManagerBase.instance.currentRunePicked = runePrePicked;
		runePrePicked = -1;
		for(int i = 0; i < runesHighlights.Length; i++)
			runesHighlights[i].enabled = i == LevelManagerBase.instance.currentRunePicked;
		RefreshRuneCharge ();
	}

	#endregion

	//End Menu
	public void OnEndMenuTween(GameObject tween)
	{
		// Tween callback that deactivates the tweened object once its alpha reaches 0 and keeps it
		// active at any other value.
		TweenAlpha tw = tween.GetComponent<TweenAlpha>();

		tween.SetActive (tw.value != 0);
	}

	/// <summary>
	/// Time scale is global and stays across scene loads, so the pause menu's 0 is reset before
	/// scene 0 loads.
	/// </summary>
	public void OnExitButton()
	{
		Time.timeScale = 1f;
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Resume button with the same effect as pressing Menu again: back to panel 0, input on, time
	/// at 1, previews hidden and pending settings applied.
	/// </summary>
	public void OnResumeButton()
	{
		ActivatePanel(0);
		PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = true;
		inMenus = false;
		currentMenu = -1;
		Time.timeScale = 1f;
		for(int i = 0; i < weaponsModels.Length; i++)
			weaponsModels[i].SetActive(false);
		if(optionsChanged)
		{
			PlayerScript.instance.ChangeSettings();
			optionsChanged = false;
		}

	}

	/// <summary>
	/// Returns from the end screen into the level: fades out the end screen, gives input back,
	/// plays the black fade and moves the player to the level's return point facing its yaw.
	/// </summary>
	public void OnEndReturn()
	{
		endScreen.PlayReverse ();
		PlayerScript.instance.gameObject.GetComponent<vp_FPInput> ().enabled = true;
		// instance is this same object, so this is its own black screen.
		instance.blackScreen.PlayForward ();

		// Position and rotation are set directly on the player's transform and rotation state.
		PlayerScript.instance.tr.position = LevelManagerBase.instance.returnPosition.position;
		PlayerScript.instance.m_Player.Rotation.Set(new Vector2(0, LevelManagerBase.instance.returnPosition.localEulerAngles.y));
		StartCoroutine (Pause ());
	}

	/// <summary>
	/// After 0.5 s of scaled time, turns the end-level trigger back on and clears levelEnded, so
	/// the trigger stays off while the player is being moved.
	/// </summary>
	IEnumerator Pause()
	{
		yield return new WaitForSeconds(0.5f);
		LevelManagerBase.instance.endLevelTrigger.gameObject.SetActive (true);
		levelEnded = false;
	}

	public void OnExitToMenu()
	{

		// Writes the level state as save slot 0 and points LastSave at it before loading scene 0.
		string state = LevelManagerBase.GetState (0);
		
		// The key uses the scene index plus 1: from scene 3 it is "Autosave4-0".
		PlayerPrefs.SetString("Autosave" + (Application.loadedLevel + 1) + "-" + 0, state);
		
		PlayerPrefs.SetString("LastSave", "Autosave" + (Application.loadedLevel + 1) + "-" + 0);

		Application.LoadLevel (0);
	}

	public void OnNextLevel()
	{
		// The new GameObject carries the saved state into the next scene through
		// LevelSettingsObject.
		GameObject dataSaver = new GameObject ("levelSettings");
		LevelSettingsObject lso = dataSaver.AddComponent<LevelSettingsObject> ();

		// A pending difficulty raise from the options menu is applied before the state is captured
		// and saved.
		if (LevelManagerBase.instance.newDifficulty > LevelManagerBase.instance.currentDifficulty)
			LevelManagerBase.instance.currentDifficulty = LevelManagerBase.instance.newDifficulty;

		// Saved under the next scene's index, the same key OnContinueFromLastCheckpoint later
		// parses.
		string state = LevelManagerBase.GetState (0);

		PlayerPrefs.SetString("Autosave" + (Application.loadedLevel + 1) + "-" + 0, state);
		
		PlayerPrefs.SetString("LastSave", "Autosave" + (Application.loadedLevel + 1) + "-" + 0);

		// The settings object receives the same state string that was saved.
		lso.AdjustDataNewLevel (state);

		// Shows the loading panel while the next scene loads asynchronously.
		ActivatePanel (3);
		StartCoroutine (LoadingGame (Application.loadedLevel + 1));
	}



	/// <summary>
	/// Loads the scene asynchronously and copies its 0..1 progress to the loading bar once per
	/// frame until it is done.
	/// </summary>
	IEnumerator LoadingGame(int level)
	{

		// Uses the older Application scene API, as do the other loads in this class.
		AsyncOperation sync = Application.LoadLevelAsync (level);

		while (!sync.isDone) {
			yield return null;
			// Set after the yield, so the bar lags the operation by one frame.
			loadingProgress.value = sync.progress;
		}
	}

	/// <summary>
	/// Reloads from the save LastSave names. With no save it starts scene 1 with fresh settings at
	/// the current difficulty.
	/// </summary>
	public void OnContinueFromLastCheckpoint()
	{
		Time.timeScale = 1f;
	
		string lastSave = string.Empty;
		
		//Get Last Save and check it for their type
		if(PlayerPrefs.HasKey("LastSave"))
		{
			// The "Autosave" prefix is removed, so "Autosave4-0" becomes "4-0".
			lastSave = PlayerPrefs.GetString("LastSave").Replace("Autosave", string.Empty);

			// Drops the level digit and the dash, so "4-0" yields the state "0".
			string state = lastSave.Remove(0,2);
			
			// Keeps only the first character, so the parse expects a single-digit level number:
			// "4-0" gives "4".
			lastSave = lastSave.Remove(1);
			
			// Both parts must be numeric; Convert.ToInt32 throws on anything else.
			int level = Convert.ToInt32(lastSave);
			int loadstate = Convert.ToInt32(state);
			
			
			//Update Level Settings
			GameObject dataSaver = new GameObject ("levelSettings");
			// The LastSave value is itself the key of the saved state string.
			string savedData = PlayerPrefs.GetString(PlayerPrefs.GetString("LastSave"));
			LevelSettingsObject lso = dataSaver.AddComponent<LevelSettingsObject> ();

			// States above 0 go to AdjustData and state 0 to AdjustDataNewLevel. The autosaves
			// written in this class always use state 0.
			if(loadstate > 0)
				lso.AdjustData(savedData);
			else
				lso.AdjustDataNewLevel(savedData);

			ActivatePanel (3);
			StartCoroutine (LoadingGame (level));
		}
		else
		{
			//Create New Settings
			GameObject go = new GameObject ("levelSettings");
			// With no save, the difficulty number alone is passed as the state string.
			string state = LevelManagerBase.instance.currentDifficulty.ToString();
			LevelSettingsObject lso = go.AddComponent<LevelSettingsObject> ();
			lso.AdjustDataNewLevel (state);

			// Loads synchronously and hides all panels.
			Application.LoadLevel(1);
			ActivatePanel(-1);
		}

	}


	//Death Panel
	
	public void OpenDeathPanel()
	{
		// Shows the death panel, marks the level as ended so the menu buttons stop responding,
		// disables input and reports the death to the level manager.
		ActivatePanel(4);
		levelEnded = true;
		PlayerScript.instance.gameObject.GetComponent<vp_FPInput>().enabled = false;
		LevelManagerBase.instance.PlayerDied();
	}
	
	//OPTIONS MENU
	
	public void OnOptionsButton()
	{
		// Sub-panel 0 is the menu list and 1 the options page. Settings are reloaded into the
		// controls on each opening, so unsaved edits from an earlier visit are lost.
		menuSubPanels[0].SetActive(false);
		menuSubPanels[1].SetActive(true);
		
		LoadCurrentSettings();
	}
	
	/// <summary>
	/// Applies video, audio and controls, then copies the difficulty buffers to the level manager.
	/// </summary>
	public void SaveAndReturn()
	{
		// Audio and video take effect at once; the bindings are applied at the end of the frame by
		// WaitASec.
		SaveAndReturnVideo();
		SaveAndReturnAudio();
		SaveAndReturnControls();

		// A pending raise is stored here as newDifficulty, and OnNextLevel makes it current.
		LevelManagerBase.instance.currentDifficulty = bufferDiff;
		LevelManagerBase.instance.newDifficulty = bufferNewDiff;

		menuSubPanels[0].SetActive(true);
		menuSubPanels[1].SetActive(false);

		// The player's own settings are refreshed when the pause or upgrades menu next closes or
		// opens.
		optionsChanged = true;

		// Cancels any key capture still waiting.
		catchKey = -1;
	}
	
	/// <summary>
	/// Leaves without saving; edits stay only in the controls and buffers until LoadCurrentSettings
	/// overwrites them.
	/// </summary>
	public void CloseOptions()
	{
		menuSubPanels[0].SetActive(true);
		menuSubPanels[1].SetActive(false);
	}
	
	#region Apply Current Settings Methods
	
	void SaveAndReturnVideo()
	{
		// Saves an index into Screen.resolutions. Fullscreen is read from the toggle's sprite
		// name.
		PlayerPrefs.SetInt("Resolution", currentResolution);

		// Resolution is applied only in a built player, not in the editor.
		if(!Application.isEditor)
			Screen.SetResolution(Screen.resolutions[currentResolution].width, Screen.resolutions[currentResolution].height, fullscreenSprite.spriteName == "OnOff_Active");
		
		PlayerPrefs.SetInt("fullScreen", fullscreenSprite.spriteName == "OnOff_Active" ? 1 : 0);
		QualitySettings.SetQualityLevel(currentQuality);
		PlayerPrefs.SetInt("Quality", currentQuality);
		// The field of view is saved as 60 + 50 × slider: 0.5 becomes 85.
		PlayerPrefs.SetInt("fov", (int)(fovSlider.value * 50 + 60));
	}
	
	void SaveAndReturnAudio()
	{
		//Log using 20 as coefficient
		mainAudio.SetFloat("soundVol", soundSlider.value > 0.1f ? soundSlider.value * 20 - 20 : -60);
		// For sound and voice, a slider value above 0.1 maps linearly to value × 20 − 20 dB: 1
		// gives 0 dB and 0.5 gives −10 dB. At or below 0.1 the group drops to −60 dB.
		mainAudio.SetFloat("voiceVol", voiceSlider.value > 0.1f ? voiceSlider.value * 20 - 20 : -60);
		
		//With any other coefficients
		drumsAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 26 - 20 : -60);
		// Music drives two mixers. Drums use 26, so a full slider gives +6 dB; rock uses 18,
		// giving −2 dB, and drops to −57 dB when the slider is low.
		rockAudio.SetFloat("musicVol", musicSlider.value > 0.1f ? musicSlider.value * 18 - 20 : -57);
		
		
		// Raw slider values are saved, and LoadCurrentSettings reads them back with a default of
		// 1.
		PlayerPrefs.SetFloat("musicVol", musicSlider.value );
		PlayerPrefs.SetFloat("soundVol", soundSlider.value );
		PlayerPrefs.SetFloat("voiceVol", voiceSlider.value );
	}
	
	void SaveAndReturnControls()
	{
		// One coroutine per binding; the 19 matches controlsNames. Each one stores and applies its
		// binding at the end of the frame.
		for(int i = 0; i < 19; i++)
		{
			StartCoroutine(WaitASec(i));			
		}
		
		// Movement bindings become axes: Vertical from Forward (2) and Backward (3), Horizontal
		// from Right (5) and Left (4). Each name gets its first letter upper-cased for Enum.Parse,
		// which is case-sensitive by default.
		vp_Input.ChangeAxis("Vertical", (KeyCode)Enum.Parse(typeof(KeyCode), getupperkey(currentControls[2])), (KeyCode)Enum.Parse(typeof(KeyCode), getupperkey(currentControls[3])), false);
		vp_Input.ChangeAxis("Horizontal", (KeyCode)Enum.Parse(typeof(KeyCode), getupperkey(currentControls[5])), (KeyCode)Enum.Parse(typeof(KeyCode), getupperkey(currentControls[4])), false);
		
		// Sensitivity slider 0..1 is saved as a whole number from 1 to 11, so 0.5 gives 6.
		// LoadCurrentSettings reverses this with (value − 1) / 10.
		PlayerPrefs.SetInt("mouseSensitivity", (int)(mouseSensitivity.value * 10) + 1);
		PlayerPrefs.SetInt("invert", mouseInvertSprite.spriteName == "OnOff_Active" ? 1 : 0);
		
	}
	/// <summary>
	/// Saves binding i under its action name and applies it to the matching vp_Input button at the
	/// end of the frame.
	/// </summary>
	IEnumerator WaitASec(int i)
	{
		yield return new WaitForEndOfFrame();
		
		// Movement actions are saved here too, even though their keys are applied as axes.
		PlayerPrefs.SetString(controlsNames[i], currentControls[i]);
		
		//Set key in Player Component
		switch(controlsNames[i])
		{
		// Movement actions are skipped for buttons because SaveAndReturnControls already bound
		// them to axes.
		case "Forward":
		case "Backward":
		case "Left":
		case "Right":
			break;
		default:
			switch(currentControls[i])
			{
			case "LMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse0, false);
				break;
			case "RMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse1, false);
				break;
			case "MMB":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse2, false);
				break;
			case "MB4":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse3, false);
				break;
			case "MB5":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse4, false);
				break;
			case "MB6":
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.Mouse5, false);
				break;
			case "WheelUp":
			case "WheelDown":
				// Both wheel directions map to the same KeyCode.JoystickButton19.
				vp_Input.ChangeButtonKey(controlsNames[i], KeyCode.JoystickButton19, false);
				break;
			default:
				// Any other label must be a KeyCode name once its first letter is upper-cased.
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), getupperkey(currentControls[i]));
				vp_Input.ChangeButtonKey(controlsNames[i], k, false);
				break;
			}
			break;
		}
	}
	
	#endregion
	
	#region Load Current Settings Methods
	/// <summary>
	/// Fills the options controls from PlayerPrefs with defaults: quality 5, fullscreen on, field
	/// of view 60 (slider 0), volumes 1, sensitivity 6 (slider 0.5), mouse inversion off. Bindings
	/// fall back to the values already in currentControls.
	/// </summary>
	void LoadCurrentSettings()
	{
		
		if(!Application.isEditor)
		{
			// The label shows the screen's current resolution, while the arrows step from the
			// stored index.
			resolutionLabel.text = Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString();
			
			// Without a saved index the arrows start at the last entry of Screen.resolutions.
			if(PlayerPrefs.HasKey("Resolution"))
			{
				currentResolution = PlayerPrefs.GetInt("Resolution");
			}
			else
				currentResolution = Screen.resolutions.Length - 1;
		}
		
		// The default quality of 5 is also the upper limit used by OnQualityPlus.
		currentQuality = PlayerPrefs.GetInt("Quality", 5);
		
		fullscreenSprite.spriteName = PlayerPrefs.GetInt("fullScreen", 1) == 1 ? "OnOff_Active" : "OnOff_Inactive";
		
		currentQualityLabel.text = QualitySettings.names[currentQuality];
		
		// Inverse of the save formula: a stored 85 returns to 0.5.
		fovSlider.value = (PlayerPrefs.GetInt("fov", 60) - 60f) / 50f;
		
		
		
		musicSlider.value = PlayerPrefs.GetFloat("musicVol", 1f);
		soundSlider.value = PlayerPrefs.GetFloat("soundVol", 1f);
		voiceSlider.value = PlayerPrefs.GetFloat("voiceVol", 1f);
		
		//Controls
		for(int i = 0; i < 19; i++)
		{		
			// The saved binding replaces the in-memory one, with the current value as the
			// fallback.
			currentControls[i] = PlayerPrefs.GetString(controlsNames[i], currentControls[i]);
		
			keyBindingsLabels[i].text = currentControls[i];
		}
		
		// The default of 6 places the slider at 0.5.
		mouseSensitivity.value = (PlayerPrefs.GetInt("mouseSensitivity", 6) - 1) / 10f;
		mouseInvertSprite.spriteName = PlayerPrefs.GetInt("invert", 0) == 1 ? "OnOff_Active" : "OnOff_Inactive";

		bufferDiff = LevelManagerBase.instance.currentDifficulty;
		bufferNewDiff = LevelManagerBase.instance.newDifficulty;


		// Shows the current difficulty, with any pending raise in brackets, such as
		// "Normal(Hard)".
		if (bufferNewDiff <= bufferDiff) {
			if (Localization.language == "English")
				difficultyLabel.text = diffsEng [bufferDiff];
			else
				difficultyLabel.text = diffsRus [bufferDiff];
		} else {
			if (Localization.language == "English")
				difficultyLabel.text = diffsEng [bufferDiff] + "(" + diffsEng [bufferNewDiff] + ")";
			else
				difficultyLabel.text = diffsRus [bufferDiff] + "(" + diffsRus [bufferNewDiff] + ")";
		}

		// Difficulty controls are hidden in the three scenes named Survival, SurvivalVillage and
		// SurvivalBunker.
		difficultiesObject.SetActive (Application.loadedLevelName != "Survival" && 
		                              Application.loadedLevelName != "SurvivalVillage" && 
		                              Application.loadedLevelName != "SurvivalBunker");



				

	}
	#endregion
	
	//Video
	
	public void OnResolutionPlus()
	{
		// The index stays within Screen.resolutions, and the label shows the entry it points to.
		if(currentResolution < Screen.resolutions.Length - 1)
		{
			currentResolution++;
			resolutionLabel.text = Screen.resolutions[currentResolution].width.ToString() + "x" + Screen.resolutions[currentResolution].height.ToString();
		}
	}
	
	public void OnResolutionMinus()
	{
		if(currentResolution > 0)
		{
			currentResolution--;
			resolutionLabel.text = Screen.resolutions[currentResolution].width.ToString() + "x" + Screen.resolutions[currentResolution].height.ToString();
		}
	}
	
	public void OnQualityPlus()
	{
		// Quality moves between 0 and 5, and the label shows Unity's name for that level.
		if(currentQuality < 5)
		{
			currentQuality++;
			currentQualityLabel.text = QualitySettings.names[currentQuality];
		}
	}
	
	public void OnQualityMinus()
	{
		if(currentQuality > 0)
		{
			currentQuality--;
			currentQualityLabel.text = QualitySettings.names[currentQuality];
		}
	}
	
	public void FullscreenClick()
	{
		fullscreenSprite.spriteName = fullscreenSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}
	
	public void OnFOVChange()
	{
		// Live label using the same 60 + 50 × slider formula as the save.
		fovLabel.text = ((int)(fovSlider.value * 50 + 60)).ToString();
	}
	
	//Control
	public void OnPickKeyToChange(GameObject go)
	{
		// The button name is the action's index in controlsNames.
		int n = Convert.ToInt32(go.name);
		
		// A new capture starts only when none is pending; the label then prompts for a key.
		if(catchKey < 0)
		{
			catchKey = n;
			keyBindingsLabels[n].text = "Press button";
		}
       	
		// The clicked button's collider is switched off, and Update turns it back on when capture
		// ends.
		keyBindingsLabels[n].transform.parent.GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// Upper-cases only the first character for Enum.Parse: "q" becomes "Q" and "alpha1" becomes
	/// "Alpha1". Names already capitalised, such as "Space", pass through unchanged.
	/// </summary>
	string getupperkey(string key)
	{
		if(key.Length == 1)
			return key.ToUpper();
		return 	key.Remove(1).ToUpper() + key.Remove(0,1);
	}
	
	public void OnMouseInvertClick()
	{
		mouseInvertSprite.spriteName = mouseInvertSprite.spriteName == "OnOff_Active" ? "OnOff_Inactive" : "OnOff_Active";
	}

	void MapControl()
	{
		// Places the map icon from the player's world x and z, each clamped to ±10000 and divided
		// by mapKoefficent. A player at (250, y, −80) lands at (25, −8).
		playerIcon.localPosition = new Vector3
		(
			Mathf.Clamp(PlayerScript.instance.tr.position.x, -10000, 10000),
			Mathf.Clamp(PlayerScript.instance.tr.position.z, -10000, 10000),
			0
		) / mapKoefficent;
		// Rotates the icon by the negative of the player's yaw, matching the map's orientation.
		playerIcon.localEulerAngles = new Vector3(0,0,-PlayerScript.instance.tr.eulerAngles.y);

		
		// Only scenes 5 and 8 have stacked floor maps, and the player's height picks the piece to
		// show.
		switch (loadedLevel) {
		// Bands are above −10, above −45, above −95, and anything lower. A player at y = −50 shows
		// piece 2.
		case 5:
			if(PlayerScript.instance.tr.position.y > -10)
			{
				level5MapParts[0].SetActive (true);
				level5MapParts[1].SetActive (false);
				level5MapParts[2].SetActive (false);
				level5MapParts[3].SetActive (false);
			}
			else if(PlayerScript.instance.tr.position.y > -45)
			{
				level5MapParts[0].SetActive (false);
				level5MapParts[1].SetActive (true);
				level5MapParts[2].SetActive (false);
				level5MapParts[3].SetActive (false);
			}
			else if(PlayerScript.instance.tr.position.y > -95)
			{
				level5MapParts[0].SetActive (false);
				level5MapParts[1].SetActive (false);
				level5MapParts[2].SetActive (true);
				level5MapParts[3].SetActive (false);
			}
			else
			{
				level5MapParts[0].SetActive (false);
				level5MapParts[1].SetActive (false);
				level5MapParts[2].SetActive (false);
				level5MapParts[3].SetActive (true);
			}
			break;
		// Two pieces, split at y = −18.
		case 8: 
			if(PlayerScript.instance.tr.position.y > -18)
			{
				level8Parts[0].SetActive (true);
				level8Parts[1].SetActive (false);
			}
			else
			{
				level8Parts[0].SetActive (false);
				level8Parts[1].SetActive (true);
			}
			break;
		}

	}

	/// <summary>
	/// Moves the drag root opposite to the icon, so the icon sits at the map's centre when the map
	/// tab opens.
	/// </summary>
	void CenterOnPlayer()
	{
		//Center on player
		mapTransformDrag.localPosition = - playerIcon.localPosition;

	}

	/// <summary>
	/// Fades in the subtitle box with the message and starts a timer that fades it out after
	/// duration seconds.
	/// </summary>
	public void AddVoiceMessage(string message, float duration, bool isHermit = false)
	{
		// Shows the portrait chosen by isHermit and hides the other one.
		voiceAlpha.PlayForward ();
		voiceText.text = message;
		StartCoroutine(WaitForVoice(duration));

		hermitPortrait.SetActive (isHermit);
		voidWalkerportrait.SetActive (!isHermit);
	}

	/// <summary>
	/// Scaled wait, so the fade-out holds while the pause menu stops time.
	/// </summary>
	IEnumerator WaitForVoice(float dur)
	{
		yield return new WaitForSeconds(dur);
		voiceAlpha.PlayReverse ();
	}

	/// <summary>
	/// Lowers the buffered difficulty by one, not below 0. Any pending raise is dropped, so
	/// "Hard(Extreme)" becomes "Normal".
	/// </summary>
	public void LowerDifficulty()
	{
		// A lower difficulty takes effect on SaveAndReturn, unlike a raise.
		bufferDiff = Mathf.Max (0, bufferDiff - 1);
		bufferNewDiff = bufferDiff;

		if (Localization.language == "English")
			difficultyLabel.text = diffsEng [bufferDiff];
		else
			difficultyLabel.text = diffsRus [bufferDiff];

	}

	/// <summary>
	/// Raises only the pending level, up to 3, and leaves the current level as it is. Two raises
	/// from Normal show "Normal(Extreme)"; the level applies once SaveAndReturn stores it and
	/// OnNextLevel makes it current.
	/// </summary>
	public void RaiseDifficulty()
	{
		// Starts from the pending value, so repeated presses accumulate.
		bufferNewDiff = Mathf.Min (3, bufferNewDiff + 1);
		
		if (Localization.language == "English")
			difficultyLabel.text = diffsEng [bufferDiff] + "(" + diffsEng [bufferNewDiff] + ")";
		else
			difficultyLabel.text = diffsRus [bufferDiff] + "(" + diffsRus [bufferNewDiff] + ")";
	}
}

/*
 * Central player controller, reachable through a static singleton. Awake turns camera image
 * effects on or off from PlayerPrefs, and ChangeSettings then loads field of view, key bindings,
 * sensitivity and invert into the input system. Each frame it refreshes the ammo and crosshair
 * HUD, handles melee, routes mouse-wheel bindings and fades the time scale for slow motion. Its
 * OnMessage_, OnStart_, CanStart_, OnValue_ and OnAttempt_ members answer the player event handler
 * it registers with, keeping per-weapon ammo in the weapons table. That table is indexed by
 * CurrentWeaponIndex minus one and paired with WeaponShooters at the same index.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerScript: MonoBehaviour
{
	/// <summary>
	/// Set in Awake and restored by AfterAwakeCheck if cleared; other scripts read cameraTr through
	/// it to aim.
	/// </summary>
	public static PlayerScript instance;
	public Transform tr;
	public Transform cameraTr;

	public vp_PlayerEventHandler m_Player = null;

	[HideInInspector]
	public bool IsSecondaryFiring = false;


	public bool isGamePad;
	public AudioClip[] oneLiners;

	public bool currentInvert;
	public vp_FPInput inputScript;
	/// <summary>
	/// Indexed like weapons, at CurrentWeaponIndex - 1, so both arrays must list weapons in the
	/// same order.
	/// </summary>
	public vp_WeaponShooter[] WeaponShooters;

	//audio stuff
	public AudioSource abilitiesAudio;
	public AudioClip[] abilitiesSounds; //[3-4] - melee swing, [5-6] - melee hit
	public GameObject[] effects;

	#region stuff


	/// <summary>
	/// Parallel to currentControls: entry i is the PlayerPrefs key and input button bound to
	/// currentControls[i]. ControlsAssign walks a fixed 19 entries, so both arrays must keep that
	/// length and order.
	/// </summary>
	string[] controlsNames = new string[]{"Attack", "Secondary Attack", "Forward", "Backward", "Left", "Right", "Menu", "Upgrades", "Melee", "Jump", "SetPrevWeapon", "SetNextWeapon", "SetWeapon1", "SetWeapon2", "SetWeapon3", "SetWeapon4", "SetWeapon5", "SetWeapon6", "SetWeapon7"};
	/// <summary>
	/// Defaults, overwritten from PlayerPrefs. Entries 2 to 5 feed the movement axes; the rest are
	/// KeyCode names or the mouse names handled in WaitASec.
	/// </summary>
	string[] currentControls = new string[]{"LMB", "RMB", "W", "S", "A", "D", "Escape", "Tab", "F", "Space", "Q", "E", "Alpha1", "Alpha2", "Alpha3", "Alpha4", "Alpha5", "Alpha6", "Alpha7" };
	public Vector2 currentSensitivity = Vector2.zero;
	public int[] statsUpgrades = new int[]{ 0, 0, 0, 0, 0 }; //0 actions, 1 health, 2 speed, 3 damage, 4 ammo
	public float currentDamageModifier = 1f;

	float currentFov = 60;
	float currentSpreadMinus = 2;
	float kickKoef = 1f;

	//weapon stats [0 - Revolver, 1 - Shotgun, 2 - Dynamite, 3 - MP40, 4 - Grenade Launcher, 5 - energy weapon ]
	public WeaponItem[] weapons = new WeaponItem[]{
		new WeaponItem(){name = "Revolver", have = false, damage = 4.5f, ammoTotal = 24, maxAmmo = 60, spread = 0.2f, pumpLevel = 0, secondaryType = -1, ammoWaste = 1},
		new WeaponItem(){name = "Shotgun", have = false, damage = 2.5f, ammoTotal = 12, spread = 5f, maxAmmo = 50, pumpLevel = 0, secondaryType = -1, ammoWaste = 1},
		new WeaponItem(){name = "Dynamite", have = false, damage = 20, ammoTotal = 4, maxAmmo = 12, spread = 1f, pumpLevel = 0, secondaryType = -1, ammoWaste = 1},
		new WeaponItem(){name = "Mp40", have = false, damage = 4f, ammoTotal = 160, spread = 1.05f, maxAmmo = 300, pumpLevel = 0, secondaryType = -1, ammoWaste = 1},
		new WeaponItem(){name = "GrenadeLauncher", damage = 35, have = false, ammoTotal = 8, spread = 3f, maxAmmo = 24, pumpLevel = 0, secondaryType = -1, ammoWaste = 1},
		new WeaponItem(){name = "EnergyGun", damage = 50, have = false, ammoTotal = 200, spread = 0f, maxAmmo = 600, pumpLevel = 0, secondaryType = -1, ammoWaste = 15},
	};
	#endregion
	[HideInInspector]
	public bool canIdlAnim = true;

	static Dictionary<string, int> ol;

	// Use this for initialization
	void Awake ()
	{
		StartCoroutine (AfterAwakeCheck ());
		instance = this;
		tr = transform;
		// Missing keys leave bloom and SSAO on and motion blur off; a stored 0 disables the
		// matching camera effect.
		if (PlayerPrefs.GetInt ("Bloom", 1) == 0) {
			var sn = cameraTr.gameObject.GetComponent<SENaturalBloomAndDirtyLens> ();
			sn.enabled = false;
		}
		if (PlayerPrefs.GetInt ("SSAO", 1) == 0) {
			var ss = cameraTr.gameObject.GetComponent<SSAOPro> ();
			ss.enabled = false;
		}
		if (PlayerPrefs.GetInt ("MotionBlur", 0) == 0) {
			var mt = cameraTr.gameObject.GetComponent<AmplifyMotionEffect> ();
			mt.enabled = false;
		}
		var AAScript = cameraTr.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing> ();
		// A stored value above 0, default 2, is cast straight to AAMode; 0 turns the antialiasing
		// component off.
		int AA = PlayerPrefs.GetInt ("AA", 2);
		if (AA > 0) {
			AAScript.mode = (UnityStandardAssets.ImageEffects.AAMode)AA;
		} else {
			AAScript.enabled = false;
		}
		if (QualitySettings.GetQualityLevel () >= 5) {
			cameraTr.GetComponent<Camera> ().farClipPlane = 600;
		}

		// A stored 1 makes Update read melee from the Fire3J button instead of the Melee binding.
		isGamePad = PlayerPrefs.GetInt ("Joystick") == 1;
	}

	/// <summary>
	/// If the component is disabled at the end of its first frame, this waits 0.1 s, re-enables it
	/// and restores instance and tr. It repeats only if the component has been disabled again.
	/// </summary>
	IEnumerator AfterAwakeCheck(){
		yield return new WaitForEndOfFrame ();
		while (!enabled) {
			yield return new WaitForSeconds (0.1f);
			enabled = true;
			if (!instance) {
				instance = this;
			}
			tr = transform;
		}
	}

	public void ChangeSettings(){
		currentFov = PlayerPrefs.GetInt ("fov", 60);
		Camera.main.fieldOfView = PlayerPrefs.GetInt ("fov", 60);
		StartCoroutine (ControlsAssign ());
	}

	/// <summary>
	/// After 0.25 s each binding is read from PlayerPrefs under its controlsNames key, falling back
	/// to the current value. Button rebinding is deferred to the end of the frame through WaitASec.
	/// </summary>
	IEnumerator ControlsAssign(){
		yield return new WaitForSeconds (0.25f);
		for (int i = 0; i < 19; i++) {
			currentControls [i] = PlayerPrefs.GetString (controlsNames [i], currentControls [i]);
			StartCoroutine (WaitASec (i));
		}
		// Forward and Backward become the positive and negative Vertical keys, and Right and Left
		// the Horizontal ones. Enum.Parse throws on a stored name that is not a KeyCode.
		vp_Input.ChangeAxis ("Vertical", (KeyCode)System.Enum.Parse (typeof(KeyCode), getupperkey (currentControls [2])), (KeyCode)System.Enum.Parse (typeof(KeyCode), getupperkey (currentControls [3])), false);
		vp_Input.ChangeAxis ("Horizontal", (KeyCode)System.Enum.Parse (typeof(KeyCode), getupperkey (currentControls [5])), (KeyCode)System.Enum.Parse (typeof(KeyCode), getupperkey (currentControls [4])), false);
		// With the default 6 the sensitivity becomes (5, 5).
		currentSensitivity = new Vector2 (PlayerPrefs.GetInt ("mouseSensitivity", 6) - 1, PlayerPrefs.GetInt ("mouseSensitivity", 6) - 1);
		currentInvert = PlayerPrefs.GetInt ("invert", 0) == 1;
	}

	/// <summary>
	/// Skips the four movement names, which are bound as axes. Mouse names map to Mouse0 to Mouse5,
	/// and both wheel directions map to Mouse6; Update reads the real wheel from the scroll axis.
	/// </summary>
	IEnumerator WaitASec(int i){
		yield return new WaitForEndOfFrame ();
		switch (controlsNames [i]) {
		case "Forward":
		case "Backward":
		case "Left":
		case "Right":
			break;
		default:
			switch (currentControls [i]) {
			case "LMB":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse0, false);
				break;
			case "RMB":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse1, false);
				break;
			case "MMB":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse2, false);
				break;
			case "MB4":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse3, false);
				break;
			case "MB5":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse4, false);
				break;
			case "MB6":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse5, false);
				break;
			case "WheelUp":
			case "WheelDown":
				vp_Input.ChangeButtonKey (controlsNames [i], KeyCode.Mouse6, false);
				break;
			default:
				KeyCode key = (KeyCode)System.Enum.Parse (typeof(KeyCode), getupperkey(currentControls [i]));
				vp_Input.ChangeButtonKey (controlsNames [i], key, false);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Capitalizes only the first character so stored names match KeyCode names: "space" gives
	/// "Space" and "alpha1" gives "Alpha1".
	/// </summary>
	string getupperkey(string key){
		if (key.Length == 1) {
			return key.ToUpper ();
		} else {
			return key.Remove (1).ToUpper () + key.Remove (0, 1);
		}
	}

	// assigns this script as the player's first person controller
	protected virtual void OnEnable()
	{
		// Registration happens only when a handler is assigned; OnDisable removes it the same way.
		if (m_Player != null)
			m_Player.Register(this);
	}


	// clears the player assignment
	protected virtual void OnDisable()
	{
		if (m_Player != null)
			m_Player.Unregister(this);
	}

	// Use this for initialization
	void Start ()
	{
		// Sliders show the fraction of the maximum and labels the truncated value, so health 75 of
		// 100 gives 0.75 and "75". Abs shows a negative value as its magnitude.
		InterfaceController.instance.healthSlider.value = Mathf.Abs (m_Player.Health.Get ()) / m_Player.MaxHealth.Get ();
		InterfaceController.instance.healthLabel.text = ((int)Mathf.Abs (m_Player.Health.Get ())).ToString();
		InterfaceController.instance.armorSlider.value = Mathf.Abs (m_Player.Armor.Get ()) / m_Player.MaxArmor.Get ();
		InterfaceController.instance.armorLabel.text = ((int)Mathf.Abs (m_Player.Armor.Get ())).ToString();
		ChangeSettings ();
	}

	#region speed stuff
	bool inSpeed = false;
	float speedDuration;
	/// <summary>
	/// Marks slow motion active for 15 s of scaled game time and applies the Slomo state; Update
	/// does the fade and the return.
	/// </summary>
	public void StartTimeSlow(){
		inSpeed = true;
		speedDuration = Time.time + 15f;
		m_Player.ResetActivityStates ();
		m_Player.SetState ("Slomo", true, true);
	}

	#endregion

	bool doubleDamage = false;

	void Update()
	{
		RefreshAmmo ();
		ShowCrossHair ();

		// Melee starts only once Time.time passes LastMelee, which MeleeAttack sets 0.8 s ahead.
		if(!isGamePad){
			if (vp_Input.GetButtonDown ("Melee") && Time.time > LastMelee) {
				MeleeAttack ();
			}
		}else{
			if (Input.GetButtonDown ("Fire3J") && Time.time > LastMelee) {
				MeleeAttack ();
			}
		}
		// The wheel is read as an axis: the first control bound to WheelUp triggers its action
		// directly, and WheelDown below works the same way. Only Attack, Secondary Attack, Jump
		// and the previous and next weapon actions respond.
		if(Input.GetAxis("Mouse ScrollWheel") > 0f){
			for (int i = 0; i < currentControls.Length; i++) {
				if (currentControls [i] == "WheelUp") {
					Debug.Log (controlsNames [i]);
					switch (controlsNames [i]) {
					case "Attack":
						m_Player.Attack.TryStart ();
						break;
					case "Secondary Attack":
						m_Player.SecondaryAttack.TryStart ();
						break;
					case "Jump":
						m_Player.Jump.TryStart ();
						break;
					case "SetPrevWeapon":
						m_Player.SetPrevWeapon.Try ();
						break;
					case "SetNextWeapon":
						m_Player.SetNextWeapon.Try ();
						break;
					}
					break;
				}
			}
		}

		if(Input.GetAxis("Mouse ScrollWheel") < 0f){
			for (int i = 0; i < currentControls.Length; i++) {
				if (currentControls [i] == "WheelDown") {
					Debug.Log (controlsNames [i]);
					switch (controlsNames [i]) {
					case "Attack":
						m_Player.Attack.TryStart ();
						break;
					case "Secondary Attack":
						m_Player.SecondaryAttack.TryStart ();
						break;
					case "Jump":
						m_Player.Jump.TryStart ();
						break;
					case "SetPrevWeapon":
						m_Player.SetPrevWeapon.Try ();
						break;
					case "SetNextWeapon":
						m_Player.SetNextWeapon.Try ();
						break;
					}
					break;
				}
			}
		}

		// While slow motion is active and the game is not paused (time scale 0), the time scale
		// fades toward 0.66. When speedDuration passes, inSpeed clears.
		if(inSpeed && Time.timeScale > 0){
			vp_TimeUtility.FadeTimeScale (0.66f, 0.1f);
			if (Time.time > speedDuration) {
				inSpeed = false;
			}
		}
		// Fades back toward 1 and reapplies the speed-upgrade state, such as "Agile1" when
		// statsUpgrades[2] is 1. This repeats each frame until the time scale reaches 1.
		if (!inSpeed && Time.timeScale < 1 && Time.timeScale > 0) {
			vp_TimeUtility.FadeTimeScale (1, 0.05f);
			m_Player.ResetActivityStates ();
			m_Player.SetState ("Agile" + instance.statsUpgrades [2], true,  true);
		}

		// Sensitivity, invert and field of view are pushed every frame, so values loaded by
		// ChangeSettings take effect here.
		inputScript.MouseLookSensitivity = currentSensitivity;
		inputScript.MouseLookInvert = currentInvert;
		if (Camera.main.fieldOfView != currentFov) {
			Camera.main.gameObject.GetComponent<vp_FPCamera> ().RenderingFieldOfView = currentFov;
			Camera.main.fieldOfView = currentFov;
		}
	}
	/// <summary>
	/// Waits 0.2 s into the swing. It then hits every enemy within 2 units whose point 1 unit above
	/// its origin lies within 60° of the camera forward, so several can be struck.
	/// </summary>
	IEnumerator MeleeAttackRoutine(){
		yield return new WaitForSeconds (0.2f);
		bool hitflesh = false;
		BaseEnemy[] baseE = GameObject.FindObjectsOfType<BaseEnemy> ();
		for (int i = 0; i < baseE.Length; i++) {
			if (Vector3.Distance (baseE [i].tr.position, tr.position) < 2f) {
				float checkangle = Vector3.Angle (cameraTr.forward, baseE [i].tr.position + new Vector3 (0, 1f, 0) - cameraTr.position);
				if (checkangle < 60f) {
					hitflesh = true;
					// The body part nearest the aim direction takes the 4 damage; with no body
					// parts the enemy is damaged directly.
					float closestAngle = 999;
					int closestPart = -1;
					for(int a=0;a<baseE[i].allBodyparts.Length;a++)
					{
						if (baseE [i].allBodyparts [a]) {
							float partAngle = Vector3.Angle(cameraTr.forward,baseE [i].allBodyparts [a].transform.position - cameraTr.position);
							if (partAngle < closestAngle) {
								closestAngle = partAngle;
								closestPart = a;
							}
						}
					}

					if (closestPart >= 0) {
						baseE [i].allBodyparts [closestPart].GetComponent<Bodypart> ().OnStandartAttack (4f, baseE [i].allBodyparts [closestPart].transform.position, Camera.main.transform.forward, Quaternion.identity);
					} else {
						baseE [i].Damage (4f);
					}
				}
			}
		}
		if (hitflesh) {
			// Integer Random.Range excludes its upper bound, so clip 5 or 6 plays. On a miss, a
			// 1.5 unit ray from just ahead of the camera spawns the knife surface effect.
			abilitiesAudio.PlayOneShot (abilitiesSounds [UnityEngine.Random.Range (5, 7)]);
		} else {
			Collider[] cols = Physics.OverlapSphere(cameraTr.position + cameraTr.forward*1.25f,0.25f);
			RaycastHit hit; 
			if (Physics.Raycast (cameraTr.position + cameraTr.forward*0.4f, cameraTr.forward, out hit, 1.5f)) {
				vp_SurfaceManager.SpawnEffect (hit, knifeEvent, abilitiesAudio);
			}
		}

	}
	float LastMelee = 0f;
	public vp_ImpactEvent knifeEvent;

	void MeleeAttack(){
		// No melee while no weapon is wielded (index 0 gives -1). Throws if the shooter is not a
		// vp_FPWeaponShooter.
		int currentar = m_Player.CurrentWeaponIndex.Get () - 1;
		if (currentar < 0)
			return;
		Animation wep = ((vp_FPWeaponShooter)WeaponShooters[currentar]).WeaponAnimation;
		wep.Play ("Melee");

		// Damage lands later in MeleeAttackRoutine; the swing sound uses clip 3 or 4.
		StartCoroutine (MeleeAttackRoutine ());
		abilitiesAudio.PlayOneShot (abilitiesSounds [UnityEngine.Random.Range (3, 5)]);
		LastMelee = Time.time + 0.8f;
	}

	/// <summary>
	/// Calls MeleeAttack after 0.4 s without checking LastMelee.
	/// </summary>
	IEnumerator DelayedAttack(){
		yield return new WaitForSeconds (0.4f);
		MeleeAttack ();
	}

	#region weapon shoot actions support

	void RefreshAmmo(){
		// Only while a weapon is wielded. The slider is the clip count over maxAmmo, so a revolver
		// at 24 of 60 shows 0.4.
		if (m_Player.CurrentWeaponWielded.Get ()) {
			int currentar = m_Player.CurrentWeaponIndex.Get () - 1;
			InterfaceController.instance.ammoLabel.text = m_Player.CurrentWeaponClipCount.Get ().ToString ();
			InterfaceController.instance.ammoSlider.value = (float)m_Player.CurrentWeaponClipCount.Get () / (float)weapons [currentar].maxAmmo;
		}
	}
	#endregion
	#region hit and die event support

	void OnMessage_HUDDamageFlash(vp_DamageInfo info)
	{
		// After death nothing updates; otherwise health and armor are refreshed as in Start.
		if (m_Player.Dead.Active)
			return;

		InterfaceController.instance.healthSlider.value = Mathf.Abs (m_Player.Health.Get ()) / m_Player.MaxHealth.Get ();
		InterfaceController.instance.healthLabel.text = ((int)Mathf.Abs (m_Player.Health.Get ())).ToString();
		InterfaceController.instance.armorSlider.value = Mathf.Abs (m_Player.Armor.Get ()) / m_Player.MaxArmor.Get ();
		InterfaceController.instance.armorLabel.text = ((int)Mathf.Abs (m_Player.Armor.Get ())).ToString();

		if (info.Source){
			// A source within 90° of facing plays indicator 0, otherwise 1. Off-screen sources
			// play 2 for right (x > 1) or 3 for the left (x < 0).
			float checkangle = Vector3.Angle (tr.forward, info.Source.position - tr.position);
			Vector2 point = (Vector2)Camera.main.WorldToViewportPoint (info.Source.position);
			if(point.x <= 1f && point.x >= 0f){
				if (checkangle < 90f) {
					InterfaceController.instance.damageDirections [0].PlayForward ();
				} else {
					InterfaceController.instance.damageDirections [1].PlayForward ();
				}
			} else {
				if (point.x > 1f) {
					InterfaceController.instance.damageDirections [2].PlayForward ();
				} else {
					InterfaceController.instance.damageDirections [3].PlayForward ();
				}
			}
		}

		abilitiesAudio.PlayOneShot (hurtSounds [UnityEngine.Random.Range (0, hurtSounds.Length)]);
	}
	public AudioClip[] hurtSounds;
	public AudioClip[] jumpSounds;
	public AudioClip deathSound;

	void OnStart_Dead()
	{
		Debug.Log ("Dead!");
		// Opens the death panel and plays the death sound when the Dead activity starts.
		InterfaceController.instance.OpenDeathPanel ();
		abilitiesAudio.PlayOneShot (deathSound);
	}
	#endregion
	#region crosshair control

	void ShowCrossHair(){
		if (m_Player.CurrentWeaponWielded.Get ()) {
			int currentar = m_Player.CurrentWeaponIndex.Get () - 1;
			// Copies the table spread into the shooter, then offsets each crosshair part
			// vertically by spread times 12: the shotgun's 5 gives 60 and the revolver's 0.2 gives
			// 2.4.
			WeaponShooters [currentar].ProjectileSpread = weapons [currentar].spread;
			for (int i = 0; i < InterfaceController.instance.crosshairParts.Length; i++) {
				InterfaceController.instance.crosshairParts [i].localPosition = new Vector3 (0, WeaponShooters [currentar].ProjectileSpread * 12, 0);
			}

		}
	}

	#endregion
	#region text event messages
	public void OnMessage_HUDTextMessage(string message, Color color)
	{
		InterfaceController.instance.textMessages.Add( message, color, 0f);
	}
	#endregion
	#region reload and weapon set actions
	public WeaponModelGraphicsControl wm;
	protected virtual bool CanStart_Reload()
	{
		// Reload is refused every time; shots draw straight from ammoTotal, so there is no
		// separate clip to refill.
		return false;
	}

	/// <summary>
	/// can we attempt the set weapon state?
	/// </summary>
	protected virtual bool CanStart_SetWeapon()
	{
		// The SetWeapon argument is 1-based, and values of 0 or below clamp to index 0. The switch
		// is allowed only for an owned weapon inside the table, so argument 3 needs Dynamite.
		int i = Mathf.Max(0, (int)m_Player.SetWeapon.Argument-1);
		if ((i < weapons.Length) && weapons [i].have)
			return true;
		else
			return false;
	}
	/// <summary>
	/// Stops the cooldown display; the HUD and crosshair update runs 0.1 s later in PauseWeap.
	/// </summary>
	protected virtual void OnStop_SetWeapon(){
		InterfaceController.instance.StopCooldown ();
		StartCoroutine (PauseWeap ());
	}
	IEnumerator PauseWeap(){
		yield return new WaitForSeconds (0.1f);
		// Sprite names are the weapon names; with no weapon the index clamps to 0 and the revolver
		// sprite is used.
		InterfaceController.instance.weaponSprite.spriteName = weapons [Mathf.Max (0, m_Player.CurrentWeaponIndex.Get () - 1)].name;

		int ind = m_Player.CurrentWeaponIndex.Get()-1;
		if (ind >= 0) {
			// Activates the model's graphics mode for the weapon's secondaryType, which is -1 for
			// every table entry.
			wm = WeaponShooters [ind].gameObject.GetComponentInChildren<WeaponModelGraphicsControl> ();
			wm.ActivateGraphicsMode (weapons [ind].secondaryType);
		}
		// The shotgun (index 1) uses crosshair 1 and the grenade launcher (index 4) crosshair 2.
		// Every other index, including -1 for no weapon, uses crosshair 0.
		switch(ind){
			case 1:
				InterfaceController.instance.crosshairsType[0].SetActive(false);
				InterfaceController.instance.crosshairsType[1].SetActive(true);
				InterfaceController.instance.crosshairsType[2].SetActive(false);
				break;
			case 4:
				InterfaceController.instance.crosshairsType[0].SetActive(false);
				InterfaceController.instance.crosshairsType[1].SetActive(false);
				InterfaceController.instance.crosshairsType[2].SetActive(true);
				break;
			default:
				InterfaceController.instance.crosshairsType[0].SetActive(true);
				InterfaceController.instance.crosshairsType[1].SetActive(false);
				InterfaceController.instance.crosshairsType[2].SetActive(false);
				break;
		}
	}
	#endregion

	public void AddAmmo(object[] parameters){
		// Expects two boxed ints, weapon index then amount; any other boxed type throws
		// InvalidCastException. Unlike PickUp, the sum is not capped at maxAmmo.
		int weaponnum = (int)parameters [0];
		if (weaponnum < weapons.Length) {
			int howmuch = (int)parameters [1];
			weapons [weaponnum].ammoTotal += howmuch;
		}
	}

	protected void OnStart_Jump()
	{
		abilitiesAudio.PlayOneShot (jumpSounds[UnityEngine.Random.Range (0, jumpSounds.Length)]);
	}
	protected void OnStart_DoubleJump(){
		// Range(0, 75f) is always below 100, so the sound plays on every double jump.
		if (UnityEngine.Random.Range (0, 75f) < 100f) {
			abilitiesAudio.PlayOneShot (jumpSounds[UnityEngine.Random.Range (0, jumpSounds.Length)]);
		}
	}

	#region value events (ammo count)
	/// <summary>
	/// gets or sets the value of 'CurrentWeaponAmmoCount'
	/// </summary>
	protected virtual int OnValue_CurrentWeaponAmmoCount{
		get {
			// The getter clamps the no-weapon index to 0 and reports the revolver's ammo; the
			// setter writes at CurrentWeaponIndex - 1, so it needs a wielded weapon.
			return weapons [Mathf.Max (m_Player.CurrentWeaponIndex.Get () - 1, 0)].ammoTotal;
		}
		set {
			weapons [m_Player.CurrentWeaponIndex.Get () - 1].ammoTotal = value;
		}
	}

	protected virtual int OnValue_CurrentWeaponClipCount{ 
		get {
			// Clip count is the same ammoTotal, so clip and total ammo never differ.
			return weapons [Mathf.Max(m_Player.CurrentWeaponIndex.Get()-1,0)].ammoTotal;
		}
	}

	// attempt to deplete ammo
	private bool OnAttempt_DepleteAmmo()
	{
		int currentar = m_Player.CurrentWeaponIndex.Get () - 1;
		WeaponShooters [currentar].ProjectileSpread = weapons [currentar].spread;
		// Any ammo left allows the shot. ammoWaste is subtracted with a floor of 0, so an energy
		// gun at 20 drops to 5, then to 0.
		if (weapons[currentar].ammoTotal > 0)
		{
			// deplete ammo
			weapons [currentar].ammoTotal = Mathf.Max (weapons [currentar].ammoTotal - weapons [currentar].ammoWaste, 0);
			RefreshAmmo ();
			// On running dry it switches to the nearest lower-indexed owned weapon with ammo, and
			// only then searches upward. The shot still counts, so true is returned either way.
			if (weapons [currentar].ammoTotal == 0) {
				for (int i = Mathf.Max (currentar - 1, 0); i >= 0; i--) {
					if (weapons [i].have && weapons [i].ammoTotal > 0) {
						m_Player.SetWeapon.TryStart (i + 1);
						return true;
					}
				}
				for (int i = Mathf.Min (currentar + 1, weapons.Length); i < weapons.Length; i++) {
					if (weapons [i].have && weapons [i].ammoTotal  > 0) {
						m_Player.SetWeapon.TryStart (i + 1);
						return true;
					}
				}
			}
			return true;
		}
		// no ammo left
		else if(weapons[currentar].ammoTotal == 0){
			// Already empty at the attempt: the attack stops and the shot is refused.
			m_Player.Attack.TryStop ();
		}
		return false;
	}
	private bool CanStart_Attack(){
		// Refuses to attack with an empty weapon, sending DryFire at most once every 0.2 s while
		// attacks keep being tried.
		int currentar = Mathf.Max (0, m_Player.CurrentWeaponIndex.Get () - 1);
		if (weapons [currentar].ammoTotal == 0) {
			if (Time.time > lastDryFire) {
				m_Player.DryFire.Send ();
				lastDryFire = Time.time + 0.2f;
			}
			return false;
		}
		return true;
	}

	float lastDryFire = 0;
	#endregion

	[HideInInspector]
	public vp_Grenade lastGrenade;
	[HideInInspector]
	public GrenadeGL lastGrenadeLauncherGL;

	#region pickups management
	public bool invincible;
	public void PickUp(Pickup.PickupType type, int weaponType, int amount){
		//weaponType = 0:revolver, 1:shotgun, 2:dynamite, 3:Mp40
		float modif = 1;
		// Difficulty scales only health and armor pickups: 0 doubles them, 2 gives 0.75 and 3
		// gives 0.5. Difficulty 1, any other value or no level manager keeps 1.
		if (LevelManagerBase.instance) {
			switch (LevelManagerBase.instance.currentDifficulty) {
			case 0:
				modif = 2; //2 times more
				break;
			case 1:
				modif = 1;
				break;
			case 2:
				modif = 0.75f;
				break;
			case 3:
				modif = 0.5f;
				break;
			}
		}
		switch (type) {
		case Pickup.PickupType.Health:
			// Capped at the maximum: 60 of 100 plus 30 at difficulty 0 gives min(100, 120) = 100.
			m_Player.Health.Set (Mathf.Min (m_Player.MaxHealth.Get (), m_Player.Health.Get () + amount*modif));
			InterfaceController.instance.healthSlider.value = Mathf.Abs (m_Player.Health.Get ()) / m_Player.MaxHealth.Get ();
			InterfaceController.instance.healthLabel.text = ((int)Mathf.Abs (m_Player.Health.Get ())).ToString();
			break;
		case Pickup.PickupType.Ammo:
			// Capped at maxAmmo: a revolver at 50 picking up 24 ends at 60.
			weapons [weaponType].ammoTotal = Mathf.Min (weapons [weaponType].ammoTotal + (amount), weapons [weaponType].maxAmmo);
			break;
		case Pickup.PickupType.Weapon: //0 - Revolver, 1 - Shotgun, 2 - Dynamite, 3 - MP40, 4 - GrenadeLauncher
			// An owned weapon gains ammo like an ammo pickup; a new one is marked owned and
			// selected, and its amount is unused.
			if (weapons [weaponType].have) {
				weapons [weaponType].ammoTotal = Mathf.Min (weapons [weaponType].ammoTotal + (amount), weapons [weaponType].maxAmmo);
			} else {
				weapons [weaponType].have = true;
				m_Player.SetWeapon.TryStart (weaponType + 1);
			}
			switch (weaponType) {
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			}
			break;
		case Pickup.PickupType.Armor:
			m_Player.Armor.Set (Mathf.Min (m_Player.MaxArmor.Get (), m_Player.Armor.Get () + amount*modif));
			InterfaceController.instance.armorSlider.value = Mathf.Abs (m_Player.Armor.Get ()) / m_Player.MaxArmor.Get ();
			InterfaceController.instance.armorLabel.text = ((int)Mathf.Abs (m_Player.Armor.Get ())).ToString();
			break;
		case Pickup.PickupType.Energy:
			// Needs a level manager instance; energy is capped at 600, and each core pickup adds
			// one.
			LevelManagerBase.instance.currentEnergy = Mathf.Min (600, LevelManagerBase.instance.currentEnergy + amount);
			break;
		case Pickup.PickupType.EnergyCore:
			LevelManagerBase.instance.currentEnergyCores++;
			break;
		}
	}
	#endregion
}

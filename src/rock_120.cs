/*
 * Drives an adaptive rock track at a fixed 120 bpm. Start creates two AudioSources per layer,
 * loads clip sets from Resources and routes them to mixer groups. Each Update takes the mood
 * either from the click handlers or, with use_triggers, from the player's distance to the nearest
 * enemy. Counter turns the DSP clock into measure ticks counted in y, and Rock_Play runs on the
 * frame after a tick when y is 1, 5, 9 or 13. SetVolumes runs every frame, writing four exposed
 * mixer parameters and fading layers toward -80 dB, while StopAll tears down only on a tick frame.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class rock_120 : MonoBehaviour
{
	public AudioMixer rock_mixer;

	//Time calculation
	double singleMeasureTime = 0.0f;
	double delayEvent;
	float bpm = 120.0F;
	int beatsPerMeasure = 4;
	bool running = false;
	int i = 0;
	/// <summary>
	/// Measure position within a structure. Rock_Play wraps 9 and 13 back to 1, and the end methods
	/// set y to 1, -1, 10 or 11 to bring forward or delay the next layer's start.
	/// </summary>
	int y = 0;
	int j = 0;
	int k = 0;
	bool reset,first_run=false;
	double time;

	int loop_length;
	/// <summary>
	/// True only for the Update after Counter saw a measure boundary. SetVolumes, StopAll and
	/// Rock_Play all key off it, so snaps, teardown and clip starts stay on the measure grid.
	/// </summary>
	bool in_time;
	/// <summary>
	/// Flipped before each new clip so that consecutive clips of a layer alternate between its two
	/// sources. The previous source isn't stopped here, so its tail can overlap the next start.
	/// </summary>
	bool switch_audio_source;

	public float reset_time;
	public float reset_timer;

	public bool stop_music;

	public bool use_triggers;
	bool play_solo;

	//Player and trigger-gameobjects
	public Transform enemy_1,enemy_2,enemy_3,enemy_4,enemy_5, Player;
	
	float enemy1,enemy2,enemy3,enemy4,enemy5;
	
	float soft_mood,med_mood,forte_mood,soft_distance=5000f,med_distance=5000f,forte_distance=5000f;
	public float trigger_med,trigger_forte,nearest_enemy,fadeout_solo_speed=7.0f,fadein_solo_speed=30.0f,fadeout_main_speed=0.1f,fadein_main_speed=200.0f;
	bool soft_trigger,med_trigger,forte_trigger;
	
	//Randomize Melodies and which one to play at given time.
	int random_soft,random_med,random_forte,random_melody,random_play_melody;
	
	//Sources
	AudioSource audio_soft1,audio_med1,audio_forte1,audio_soft2,audio_med2,audio_forte2,audio_end,audio_solo1,audio_solo2;

	/// <summary>
	/// Mixer levels in decibels, pushed by SetVolumes each frame. -80 is treated as silent and 0 as
	/// full.
	/// </summary>
	float audio_guitar_solo_vol,audio_soft_vol,audio_med_vol,audio_forte_vol;

	/// <summary>
	/// soft, med and forte are the requested mood, while the _isPlaying flags record the layer
	/// Rock_Play last committed to. A mismatch between the two is what triggers endings and fades.
	/// </summary>
	public bool soft,med,forte,soft_isPlaying,med_isPlaying,forte_isPlaying,start;

	AudioSource audio_demo;
	//Arrays
	UnityEngine.Object[] AudioArray_soft, AudioArray_med, AudioArray_forte, AudioArray_solo, AudioArray_end_soft, AudioArray_end_med,AudioArray_end_forte,AudioArray_demo;

	// Use this for initialization
	void Start ()
	{
	stop_music = false;
		// Overrides any Inspector value, so forte holds for 5 seconds after the last close enemy.
		reset_timer = 5;
		
		first_run = false;
		beatsPerMeasure = 4;
		// A negative value lets the first SetMood call pick a mood at once.
		reset_time = -0.1f;
		i = 0;
		k = 0;
		bpm = 120;
		audio_demo = gameObject.AddComponent<AudioSource>();
		//Add Sources
		audio_soft1 = gameObject.AddComponent<AudioSource>();
		audio_med1 = gameObject.AddComponent<AudioSource>();
		audio_forte1 = gameObject.AddComponent<AudioSource>();
		
		audio_soft2 = gameObject.AddComponent<AudioSource>();
		audio_med2 = gameObject.AddComponent<AudioSource>();
		audio_forte2 = gameObject.AddComponent<AudioSource>();

		audio_solo1 = gameObject.AddComponent<AudioSource>();
		audio_solo2 = gameObject.AddComponent<AudioSource>();
		audio_end = gameObject.AddComponent<AudioSource>();
		
		//Preload Audio into arrays
		AudioArray_soft = Resources.LoadAll("rock_120/soft", typeof( AudioClip ) );
		AudioArray_med = Resources.LoadAll ("rock_120/med", typeof(AudioClip));
		AudioArray_forte = Resources.LoadAll ("rock_120/forte", typeof(AudioClip));
	
		AudioArray_end_soft = Resources.LoadAll ("rock_120/soft_end", typeof(AudioClip));
		AudioArray_end_med = Resources.LoadAll ("rock_120/med_end", typeof(AudioClip));
		AudioArray_end_forte = Resources.LoadAll ("rock_120/forte_end", typeof(AudioClip));
		
		AudioArray_solo = Resources.LoadAll ("rock_120/solo", typeof(AudioClip));
AudioArray_demo = Resources.LoadAll ("demo", typeof(AudioClip));
		
		//Start first structure
		RandomStructure ();
		
		//Set Outputs
		audio_end.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("End")[0];
		
		// Both sources of a layer share one group, and SetVolumes drives each layer through one
		// exposed parameter.
		audio_soft1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Soft")[0];
		audio_med1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Med")[0];
		audio_forte1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Forte")[0];
		audio_soft2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Soft")[0];
		audio_med2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Med")[0];
		audio_forte2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Forte")[0];
		
		audio_solo1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Solo")[0];
		audio_solo2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("Solo")[0];
	
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	
		if (!stop_music & use_triggers) {
			CheckDistanceToTrigger ();
			SetMood ();

		} 
		// StopAll acts only on a tick frame, so stopping is retried every frame until the next
		// measure boundary.
		if (stop_music) {
			soft = false;
			med = false;
			forte = false;
			StopAll ();
		}
		SetVolumes ();
		
	
		if ((y == 1 | y == 5 | y == 9 | y == 13) & (!soft & !med & !forte)) {
			StopAll ();
		
		}
		
		if (start) {
			if (first_run == false) {

				RandomStructure ();
				// The first boundary is set 2 s ahead, but Counter ticks one second early. The
				// first tick therefore comes about 1 s after start, making y 1, and the first clip
				// starts on the following frame.
				singleMeasureTime = AudioSettings.dspTime + 2;
			
				running = true;
				i = 0;
				y = 0;
			}
			first_run = true;

			Counter ();
		}
		
		
	}
	
	public void Counter ()
	{
		
		// running is set only by the first-run block in Update and cleared by StopAll.
		if (!running)
			return;

		
		time = AudioSettings.dspTime;
		
		// in_time still holds the previous frame's result, so Rock_Play runs one frame after the
		// tick that moved y.
		if (in_time & (y == 1 | y == 5 | y == 9 | y == 13)) {

			Rock_Play ();
		} 


		// A measure is 60/bpm*beatsPerMeasure = 60/120*4 = 2 s, and the +1.0 fires each tick a
		// second before singleMeasureTime. Ticks are seen per frame and clips start with Play, so
		// a start can trail its tick by up to a frame.
		if (time + 1.0 > singleMeasureTime & start==true) {
			
			i++;
			y++;
			j++;
			k++;
			singleMeasureTime += (60.0f / bpm) * beatsPerMeasure;
			in_time = true;
		} else
			in_time = false;
	}

	public void Rock_Play ()
	{

		
		// Reduces to y being 9 or 13. y runs 1 to 8, reaches 9 and returns to 1, so a new loop
		// starts every 8 measures (16 s).
		if ((y == 5 | y == 9 | y == 13) & (y == 9 | y == 13)) {
			y = 1;
		}
		
		// Loop while in SOFT

		if (soft==true) {

			if(forte_isPlaying==true){
				SetForteEnd();
				// Replaces the y set by SetForteEnd. From 10 the counter needs three ticks to
				// reach 13, which wraps to 1 and starts soft, leaving room for the forte ending.
				y=10;
			}
			if(med_isPlaying==true){
				SetMedEnd();
				y=11;
			}
			med_isPlaying = false;
			forte_isPlaying=false;
			soft_isPlaying=true;
			
			// Since 9 was already wrapped, only y == 1 reaches this start.
			if ((y == 1 | y == 9)) {

				RandomStructure ();
				switch_audio_source = !switch_audio_source;
				
			if (switch_audio_source == true) {
				
					audio_soft1.clip = AudioArray_soft [random_soft] as AudioClip;
					audio_soft1.Play ();
					
				}
				
				if (switch_audio_source == false) {
					
					audio_soft2.clip = AudioArray_soft [random_soft] as AudioClip;
					audio_soft2.Play ();
					
				}
				
				
				
			}

		}
		// Loop while in MED
		if (med==true) {


			if(forte_isPlaying==true){
				SetForteEnd();
			}

			//Ends in med
			if(soft_isPlaying==true){
				// Coming from soft there is no ending, so med starts in this same call. After a
				// forte ending y is 1, or -1 when a solo ending played, which delays med by two
				// ticks.
				y=1;
			}

			soft_isPlaying = false;
			forte_isPlaying=false;
			med_isPlaying=true;
			
			if ((y == 1 | y == 9)) {
				
				RandomStructure ();
				switch_audio_source = !switch_audio_source;
				
				if (switch_audio_source == true) {
					
					audio_med1.clip = AudioArray_med [random_med] as AudioClip;
					audio_med1.Play ();
					
				}
				
				if (switch_audio_source == false) {
					
					audio_med2.clip = AudioArray_med [random_med] as AudioClip;
					audio_med2.Play ();
					
				}
				
				
				
			}
			
		}
		// Loop while in FORTE
		if (forte==true) {
			
			//Ends in soft
			if(soft_isPlaying==true){ 
				// Forte cuts in at once from soft or med without their ending clips, and
				// SetVolumes fades the old layer out.
				y=1;
			}
			
			if(med_isPlaying==true){
				y=1;
			}

			med_isPlaying=false;
			soft_isPlaying=false;
			forte_isPlaying=true;
			
			
			/// USE SolO
			
			if ((y == 1 | y == 9)) {
				
				RandomStructure ();
				switch_audio_source = !switch_audio_source;
				
				if (switch_audio_source == true) {
					
					audio_forte1.clip = AudioArray_forte [random_forte] as AudioClip;
					audio_forte1.Play ();
					
				}
				
				if (switch_audio_source == false) {
					
					audio_forte2.clip = AudioArray_forte [random_forte] as AudioClip;
					audio_forte2.Play ();
					
				}
				
				
			// Uses the switch_audio_source value just flipped, so the solo goes on the source
			// paired with this forte clip.
			PlaySolo ();
			
			}
			
			
		}
		
		// j is checked only when Rock_Play runs, so it can pass 8 before being reset.
		if (j >= 8) {
		if(soft == true)
		{
		audio_demo.volume = 0.3f;
		}
		if(med == true)
		{
		audio_demo.volume = 0.5f;
		}
		if(forte == true)
		{
		audio_demo.volume = 0.9f;
		}
						j = 0;
		}
	}
	
	public void Stop_onClick ()
	{
		reset = true;
		stop_music = true;
		
		
	}
	
	public void Soft_onClick ()
	{
		// Only flags are set here; the change is heard at the next structure start, and with
		// use_triggers SetMood overwrites them each frame.
		start = true;
		stop_music = false;
		soft = true;
		med = false;
		forte = false;
	}
	
	public void Med_onClick ()
	{
		start = true;
		stop_music = false;
		med = true;
		soft = false;
		forte = false;
	}
	
	public void Forte_onClick ()
	{
		
		start = true;
		stop_music = false;
		forte = true;
		med = false;
		soft = false;
	}

	//Randomize structure.
	public void RandomStructure ()
	{
		
		
		// Flips on every call, including soft and med starts, so whether a forte start gets a solo
		// depends on how many structures ran before it.
		play_solo = !play_solo;
		random_soft = UnityEngine.Random.Range (0, AudioArray_soft.Length);
		random_med = UnityEngine.Random.Range (0, AudioArray_med.Length);
		random_forte = UnityEngine.Random.Range (0, AudioArray_forte.Length);
		random_melody = UnityEngine.Random.Range (0, AudioArray_solo.Length);
		
		//Don't play solo over Medley or start of forte track
		if (random_forte == 2 | random_forte == 3 | random_forte == 4) {
			
			// Over forte clips 2 to 4, melodies 0 and 3 are remapped to 1 and 2.
			if (random_melody == 0) {
				random_melody = 1;
			}
			
			if (random_melody == 3) {
				random_melody = 2;
			}
			
		}
		
		
	}
	
	//Check to see if audio is in time before allowing to stop/stopping the script.
	public void StopAll ()
	{
		if (in_time == true) {
			// Each layer still marked playing gets its ending clip. The reset below zeroes the y
			// those methods set once all flags are clear.
			if (!soft & !med & !forte) {


				if (soft_isPlaying == true) {
					SetSoftEnd ();
					soft_isPlaying = false;
				}
				if (med_isPlaying == true) {
					SetMedEnd ();
					med_isPlaying = false;
				}
				if (forte_isPlaying == true) {
					SetForteEnd ();
					forte_isPlaying = false;
				}
				
				// Med and forte are silenced and stopped at once. Soft is left to SetVolumes'
				// fade: at 10 dB/s from -5 dB it reaches -80 in 7.5 s.
				audio_forte_vol = -80;
				audio_med_vol = -80;
				
				audio_med1.Stop ();
				audio_med2.Stop ();
				
				audio_forte1.Stop ();
				audio_forte2.Stop ();
			}
			
			
			// Reached in the same call once the flags above are cleared. Counters reset and
			// Counter stops until start is set again.
			if (!soft & !med & !forte & !soft_isPlaying & !med_isPlaying & !forte_isPlaying) {

				i = 0;
				y = 0;
				k = 0;
				j = 0;
				singleMeasureTime = 0;
				time = 0;
				start = false;
				running = false;
				first_run = false;
			}

		}
	}

	//Alternate between playing solo or not.
	public void PlaySolo ()
	{

			if (play_solo == true) {
				if (switch_audio_source == true) {
					audio_solo1.clip = AudioArray_solo [random_melody] as AudioClip;
					audio_solo1.Play ();
				}
				if (switch_audio_source == false) {
					audio_solo2.clip = AudioArray_solo [random_melody] as AudioClip;
					audio_solo2.Play ();
				}
			}

	}

	//Set time for fade_ins and fade outs. A lot of trial and error to find good values.
	public void SetVolumes ()
	{
		// Levels computed on the previous frame are written first, so changes below reach the
		// mixer one frame later.
		rock_mixer.SetFloat ("Solo", audio_guitar_solo_vol);
		rock_mixer.SetFloat ("Soft", audio_soft_vol);
		rock_mixer.SetFloat ("Med", audio_med_vol);
		rock_mixer.SetFloat ("Forte", audio_forte_vol);
	
		//IF no mood is playing.
		if (!soft & !med & !forte & !soft_isPlaying & !med_isPlaying & !forte_isPlaying) {
			// At 7 dB/s the solo falls from 0 to -40 dB in about 5.7 s, when its sources stop; the
			// level keeps falling to -80.
			if (audio_guitar_solo_vol > -80) {
			
				audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;

			}
		
			if (audio_guitar_solo_vol < -40) {
			
				audio_solo1.Stop ();
				audio_solo2.Stop ();

			}
			
			if (!soft) {

				
				if (audio_soft_vol > -80) {
					// Overwrites the shared fade speed, which the in_time block below sets to 200.
					// The other fades use whichever value was set last.
					fadeout_main_speed=10;
					audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
				} else {
					
					audio_soft1.Stop ();
					audio_soft2.Stop ();
				}
				
			}
			
			
		}
		
		// Med /Soft fadeout
		if (soft_isPlaying | med_isPlaying &!forte) {
			// The enclosing condition parses as soft_isPlaying | (med_isPlaying & !forte), because
			// & binds tighter than |. The two similar checks below group the same way.
			if (audio_guitar_solo_vol > -80) {
				
				audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
				
			}
			
			if (audio_guitar_solo_vol < -40) {
				
				audio_solo1.Stop ();
				audio_solo2.Stop ();
				
			}

			if (audio_forte_vol > -80) {
			
				audio_forte_vol -= fadeout_main_speed * Time.deltaTime;
				
			} else {
				
				audio_forte1.Stop ();
				audio_forte2.Stop ();
			}
			
		}

		// Forte/Soft fadeout
		if (forte_isPlaying | soft_isPlaying &!med) {
			if (audio_med_vol > -80) {
				
				audio_med_vol -= fadeout_main_speed * Time.deltaTime;
				
			} else {
				
				
				audio_med1.Stop ();
				audio_med2.Stop ();
			}
			

		}
		
	
		
		//Increase forte volume.
		if (forte) {
			// Whenever forte is requested, the solo bus is set straight to 0 dB with no gradual
			// rise.
			if (audio_guitar_solo_vol < 0) {
				audio_guitar_solo_vol = 0;
			
			}
		
		
		}
		
		//Med/Soft fadeout
		if (med_isPlaying | forte_isPlaying & !soft) {
			if (audio_soft_vol > -80) {
				
				audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
				
			} else {
				
				
				audio_soft1.Stop ();
				audio_soft2.Stop ();
			}
			

		}
		
		//set soft vol, somewhere speakers doesn't play at 0 when sliders are.
		if (soft) {	
			if (audio_soft_vol < -5) {
				audio_soft_vol = -5;
			}
		
		
		}

		//Set Fade-in.
		if (in_time) {
			
			// On a tick frame the fade speed becomes 200 dB/s, so a replaced layer falls from 0 to
			// -80 in 0.4 s. The newly requested med or forte layer snaps to 0 dB.
			if (soft) {
				if (audio_med_vol > -80) {
					fadeout_main_speed = 200;
				}
				
				if (audio_forte_vol > -80) {
					
					fadeout_main_speed = 200;
				}
			}
			
			if (med) {
				
				if (audio_med_vol < 0) {
					audio_med_vol = 0;
				}
				
				if (audio_forte_vol > -80) {
					fadeout_main_speed = 200;
					
				}
				
			}
			
			if (forte) {

				if (audio_forte_vol < 0) {
	
					audio_forte_vol = 0;
				}
				
				if (audio_med_vol > -80) {
					fadeout_main_speed = 200;
				}
				
			}
			
			if (!soft & !med & !forte) {
				
				fadeout_main_speed = 200;
			}
		}
	}
	
	
	public void CheckDistanceToTrigger ()
	{
		//Check Distance to enemy

		try {	
			// Catches exceptions from unassigned or destroyed transforms. The old distance then
			// stays until the null checks below replace it.
			enemy1 = Vector3.Distance (Player.position, enemy_1.position);
			
		} catch {
			
		}

		try {	
			enemy2 = Vector3.Distance (Player.position, enemy_2.position);
			
		} catch {
			
		}

		try {	
			enemy3 = Vector3.Distance (Player.position, enemy_3.position);
			
		} catch {
			
		}

		try {	
			enemy4 = Vector3.Distance (Player.position, enemy_4.position);
			
		} catch {
			
		}

		try {	
			enemy5 = Vector3.Distance (Player.position, enemy_5.position);
			
		} catch {
			
		}


		// 5000 puts an absent enemy out of range, and a distance of exactly 0 is treated the same
		// way.
		if (enemy1 == 0 | enemy_1 == null) {
			enemy1 = 5000;
		}

		if (enemy2 == 0 | enemy_2 == null) {
			enemy2 = 5000;
		}

		if (enemy3 == 0 | enemy_3 == null) {
			enemy3 = 5000;
		}

		if (enemy4 == 0 | enemy_4 == null) {
			enemy4 = 5000;
		}
		
		if (enemy5 == 0 | enemy_5 == null) {
			enemy5 = 5000;
		}

		if (Player == null) {
			enemy1 = enemy2 = enemy3 = enemy4 = enemy5 = 5000;
		}

		float[] values = new float[]{enemy1,enemy2,enemy3,enemy4,enemy5};
		// The first sorted value is the minimum. With no player it is 5000, which keeps SetMood on
		// soft while trigger_med is below 5000.
		Array.Sort (values);
		nearest_enemy = values [0];
	}
	
	public void SetMood(){
		
		// Mood follows distance bands: above trigger_med is soft, between the triggers is med, and
		// below trigger_forte is forte. A distance exactly equal to a trigger leaves the mood
		// unchanged.
		if (nearest_enemy > trigger_med) {
			if (!start) {
				start = true;
			}
			// Leaving forte waits for reset_time to run down; with reset_timer at 5, soft or med
			// is set after about 5 s.
			if(reset_time>=0)
			{
			reset_time-=1f*Time.deltaTime;
			}
			if(reset_time<0){
			soft = true;
			med = false;
			forte = false;
			}
		} 


		if (nearest_enemy < trigger_med & nearest_enemy > trigger_forte) {
			if (!start) {
				
				start = true;
				
			}
			if(reset_time>=0)
			{
			reset_time-=1f*Time.deltaTime;
			}
			if(reset_time<0){
			soft = false;
			med = true;
			forte = false;
			}
		}


		if (nearest_enemy < trigger_forte) {
			if (!start) {
				
				start = true;
				
			}
			// Reloaded every frame an enemy is close, so the hold restarts each time.
			reset_time = reset_timer;
			soft = false;
			med = false;
			forte = true;
		}

	}
	
	public void SetForteEnd ()
	{
		
		bool solo_played = false;
		
		// The ending is chosen by the group of the forte index last rolled. An index outside 0 to
		// 10 keeps audio_end's previous clip.
		if ((random_forte == 0 | random_forte == 1 | random_forte == 5)) {
			audio_end.clip = AudioArray_end_forte [0] as AudioClip;
			
		}
		
		if ((random_forte == 2 | random_forte == 3 | random_forte == 4)) {
			audio_end.clip = AudioArray_end_forte [1] as AudioClip;
			
			solo_played = true;
		}
		if ((random_forte == 6 | random_forte == 7)) {
			audio_end.clip = AudioArray_end_forte [2] as AudioClip;
			
		}
		
		if ((random_forte == 8 | random_forte == 9 | random_forte == 10)) { 
			audio_end.clip = AudioArray_end_forte [3] as AudioClip;
			
		}
		audio_end.PlayOneShot (audio_end.clip, 1f);
		
		
		if (solo_played == false) {
			y = 1;
		}
		
		if (solo_played == true) {
			// An ending carrying a solo sets y to -1, adding two ticks before the next layer.
			// Otherwise y = 1 lets Rock_Play's med branch start med in the same call.
			y = -1;
		}
		

		
		

	
		
		
	}
	
	public void SetMedEnd ()
	{
		
		if (random_med == 0) {
			audio_end.clip = AudioArray_end_med [0] as AudioClip;
		}
		
		if (random_med == 1 | random_med == 2) {
			audio_end.clip = AudioArray_end_med [1] as AudioClip;
		}
		
		if (random_med == 3) {
			audio_end.clip = AudioArray_end_med [2] as AudioClip;
		}
		
		if (random_med == 4 | random_med == 5) {
			audio_end.clip = AudioArray_end_med [3] as AudioClip;
		}
		audio_end.PlayOneShot (audio_end.clip, 1f);
		// The soft branch of Rock_Play replaces this with 11, delaying soft by two ticks.
		y = 1;

	}
	
	public void SetSoftEnd ()
	{
		if (random_soft == 0) {
			audio_end.clip = AudioArray_end_soft [0] as AudioClip;
			
		}
		
		if (random_soft == 1) {
			audio_end.clip = AudioArray_end_soft [1] as AudioClip;
			
		}
		
		if (random_soft == 2) {
			audio_end.clip = AudioArray_end_soft [2] as AudioClip;
		}
		
		if (random_soft == 3) {
			audio_end.clip = AudioArray_end_soft [3] as AudioClip;
		}
		// Plays at a 0.6 volume scale, below the 1.0 used by the other endings.
		audio_end.PlayOneShot (audio_end.clip, 0.6f);
		y = 1;
	}
	
	
  
}

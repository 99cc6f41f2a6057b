/*
 * Plays layered rock music at 180 BPM in three intensities, soft, med and forte, chosen by the UI
 * buttons or, when use_triggers is set, by how far the player is from the nearest of five enemies.
 * Each frame Update sets the mood, pushes fading volumes into the mixer and runs Counter, which
 * steps a measure counter against the audio DSP clock. On chosen measures Rock_Play starts a
 * random clip for the current mood on one of two alternating sources. A mood change can play a
 * matching ending clip and move the counter, and StopAll resets the counter once no mood is set or
 * playing. Start must run first, because it creates the sources, loads the clips from Resources
 * and routes each source to a mixer group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class rock_180 : MonoBehaviour {
	//MIXER
	public AudioMixer rock_mixer;

	/// <summary>
	/// DSP-clock time of the next measure boundary; each boundary moves it on by one measure.
	/// </summary>
	private double singleMeasureTime;
	private double delayEvent;
	private bool running;
	private int i;
	/// <summary>
	/// Position within the song structure, in measures; Rock_Play acts only on certain values and
	/// jumps it back to 1 or ahead to 26 or 27.
	/// </summary>
	private int y;
	/// <summary>
	/// Measures since the demo volume was last set; cleared in Rock_Play once it reaches 8.
	/// </summary>
	private int j;
	private int k;

	//SETTINGS

	private bool  reset;
	private bool first_run;
	private double time;
	private int loop_length;
	/// <summary>
	/// True only for the Update call after a measure boundary was crossed, so Rock_Play, StopAll
	/// and the volume snaps happen on the beat.
	/// </summary>
	private bool in_time;
	/// <summary>
	/// Flipped before each new clip so that it starts on the other source of a pair while the
	/// previous clip can ring out; PlaySolo reads it to pick the matching solo source.
	/// </summary>
	private bool switch_audio_source;
	private float bpm = 180f;
	private int beatsPerMeasure = 4;

	//END TRIGGER
	public float reset_time = -0.1f;
	public float reset_timer = 5;
	public bool stop_music;

	//DISTANCE TO ENEMY TRIGGER
	public bool use_triggers;

	//SOLO
	private bool play_long_solo;
	private bool play_once;
	private bool play_solo;

	//ENEMIES
	public Transform enemy_1;
	public Transform enemy_2;
	public Transform enemy_3;
	public Transform enemy_4;
	public Transform enemy_5;
	public Transform Player;

	//DISTANCE TO ENEMIES
	private float enemy1;
	private float enemy2;
	private float enemy3;
	private float enemy4;
	private float enemy5;

	private float soft_distance = 5000;
	private float med_distance = 5000;
	private float forte_distance = 5000;

	private float soft_mood;
	private float med_mood;
	private float forte_mood;

	public float trigger_med;
	public float trigger_forte;
	public float nearest_enemy;

	//RANDOM CLIP

	private int random_soft;
	private int random_med;
	private int random_forte;
	private int random_melody;
	private int random_play_melody;

	//AUDIO SOURCES
	private AudioSource audio_soft1;
	private AudioSource audio_med1;
	private AudioSource audio_forte1;

	private AudioSource audio_soft2;
	private AudioSource audio_med2;
	private AudioSource audio_forte2;

	private AudioSource audio_end;

	private AudioSource audio_solo1;
	private AudioSource audio_solo2;

	/// <summary>
	/// Mixer levels in decibels, where -80 is treated as silent; SetVolumes fades and clamps these
	/// values.
	/// </summary>
	private float audio_guitar_solo_vol;
	private float audio_soft_vol;
	private float audio_med_vol;
	private float audio_forte_vol;

	/// <summary>
	/// Fade rates in decibels per second, multiplied by Time.deltaTime; SetVolumes overwrites
	/// fadeout_main_speed at runtime with 10 or 200.
	/// </summary>
	public float fadeout_solo_speed = 7f;
	public float fadein_solo_speed = 30f;
	public float fadeout_main_speed = 0.1f;
	public float fadein_main_speed = 200f;

	//SOFT MED FORTE

	private bool soft_trigger;
	private bool med_trigger;
	private bool forte_trigger;
	public bool soft;
	public bool med;
	public bool forte;

	/// <summary>
	/// Which layer Rock_Play last started; a mood flag differing from these marks a change that
	/// needs an ending or a fade.
	/// </summary>
	public bool soft_isPlaying;
	public bool med_isPlaying;
	public bool forte_isPlaying;

	public bool start;

	//DEMO
	AudioSource audio_demo;

	//ARRAY CLIPS
	UnityEngine.Object[] AudioArray_soft; //AudioArray_soft
	UnityEngine.Object[] AudioArray_med;
	UnityEngine.Object[] AudioArray_forte;
	UnityEngine.Object[] AudioArray_solo;
	UnityEngine.Object[] AudioArray_end_soft;
	UnityEngine.Object[] AudioArray_end_med;
	UnityEngine.Object[] AudioArray_end_forte;

	UnityEngine.Object[] AudioArray_demo;

	// Use this for initialization
	void Start () {
		//REST
		stop_music = false;
		reset_timer = 5;
		first_run = false;

		//SETTINGS
		beatsPerMeasure = 4;
		reset_time = -0.1f;
		i = 0;
		k = 0;
		bpm = 180f;

		play_once = true; //Solo

		//AUDIO SOURCES
		audio_demo = gameObject.AddComponent<AudioSource>();

		audio_soft1 = gameObject.AddComponent<AudioSource> ();
		audio_med1 = gameObject.AddComponent<AudioSource> ();
		audio_forte1 = gameObject.AddComponent<AudioSource> ();

		audio_soft2 = gameObject.AddComponent<AudioSource> ();
		audio_med2 = gameObject.AddComponent<AudioSource> ();
		audio_forte2 = gameObject.AddComponent<AudioSource> ();

		audio_solo1 = gameObject.AddComponent<AudioSource> ();
		audio_solo2 = gameObject.AddComponent<AudioSource> (); 

		audio_end = gameObject.AddComponent<AudioSource> (); 

		//LOAD CLIPS
		AudioArray_soft = Resources.LoadAll ("rock_180/soft", typeof(AudioClip));
		AudioArray_med = Resources.LoadAll ("rock_180/med", typeof(AudioClip));
		AudioArray_forte = Resources.LoadAll ("rock_180/forte", typeof(AudioClip));

		AudioArray_end_soft = Resources.LoadAll ("rock_180/soft_end", typeof(AudioClip));
		AudioArray_end_med = Resources.LoadAll ("rock_180/med_end", typeof(AudioClip));
		AudioArray_end_forte = Resources.LoadAll ("rock_180/forte_end", typeof(AudioClip));
		AudioArray_solo = Resources.LoadAll ("rock_180/solo", typeof(AudioClip));

		AudioArray_demo = Resources.LoadAll ("demo", typeof(AudioClip)); //DEMO


		// Needs the arrays loaded above, since it reads their lengths.
		RandomStructure (); //CLIP

		//MIXER GROUPS
		audio_end.outputAudioMixerGroup = rock_mixer.FindMatchingGroups ("End")[0];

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
		// When triggers are on, SetMood overwrites the mood flags every frame, which can override
		// a button press.
		if (!stop_music & use_triggers)
		{
			CheckDistanceToTrigger ();
			SetMood ();
		}

		// Clearing all moods lets StopAll end the playing layers; StopAll acts only on a measure
		// boundary, so this is repeated each frame until one arrives.
		if(stop_music)
		{
			soft = false;
			med = false;
			forte = false;
			StopAll ();
		}


		SetVolumes (); 

		// Because | binds tighter than &&, this reads as "y is one of these values and no mood is
		// set"; the values 22 to 28 include the counts reached after SetForteEnd or SetMedEnd sets
		// y to 26 or 27.
		if (y == 1 | y == 5 | y == 9 | y == 13 | y == 17 | y == 21 
				| y == 22 | y == 23 | y == 24 | y == 25 | y == 26 | y == 27 | y == 28 && !soft && !med && !forte)
		{
			StopAll ();
		}

		if (start)
		{
			// Only the first frame after start is set does this run; it places the first boundary
			// two seconds ahead so the clips are ready when it arrives.
			if (!first_run)
			{
				RandomStructure ();
				singleMeasureTime = AudioSettings.dspTime + 2;
				running = true;
				i = 0;
				y = 0;
			}
			first_run = true;

			Counter ();
		}

	}

	/// <summary>
	/// Uses the DSP clock rather than frame time, so measure boundaries stay steady when the frame
	/// rate varies.
	/// </summary>
	public void Counter()
	{
		if(!running)
			return;

		time = AudioSettings.dspTime;

		// in_time is the value from the previous call, so Rock_Play runs on the frame after a
		// boundary; the | terms group first, so in_time must hold for any of these y values.
		if(in_time && y == 1 | y == 5 | y == 9 | y == 13 | y == 17 | y == 21 | y == 24 | y == 25 | y == 30)
		{	
			Rock_Play ();
		}

		// Fires one second ahead of the scheduled boundary, for example at dspTime 1.0 when the
		// first boundary is at 2.0.
		if(time + 1.0f > singleMeasureTime && start) //DAC
		{	
			i++;
			y++;
			j++;
			k++;

			// One measure at 180 BPM with 4 beats is 60 / 180 × 4 ≈ 1.333 seconds.
			singleMeasureTime += (60.0f / bpm) * beatsPerMeasure;
			in_time = true;
		}
		else
		{
			in_time = false;
		}
	}


	public void Rock_Play()
	{
		// Since | binds tighter than &&, this is true only for y 25 or 30, which wraps the
		// structure so that a new clip starts at y 1, 9, 17, then 1 again, once every 8 measures.
		if (y == 5 | y == 9 | y == 13 | y == 17 | y == 25 | y == 30 && y == 25 | y == 30)
		{
			y = 1;
		}
		//SOFT 

		if (soft)
		{
			if (forte_isPlaying)
			{
				SetForteEnd ();
				// Moving to 26 after the forte ending leaves four measures, 26 to 29, before y 30
				// wraps to 1 and the soft clip starts.
				y = 26;
			}

			if (med_isPlaying)
			{
				SetMedEnd ();
				// From med the gap is three measures, 27 to 29.
				y = 27;
			}

			med_isPlaying = false;
			forte_isPlaying = false;
			soft_isPlaying = true;

			// Soft clips start only at measures 1, 9 and 17 of the cycle, each with a fresh random
			// pick.
			if (y == 1 | y == 9 | y == 17) //PLAY GUITAR
			{
				RandomStructure (); //CLIP

				switch_audio_source = !switch_audio_source;

				if (switch_audio_source)
				{
					audio_soft1.clip = AudioArray_soft[random_soft] as AudioClip;
					audio_soft1.Play ();				
				}
				if (!switch_audio_source)
				{
					audio_soft2.clip = AudioArray_soft[random_soft] as AudioClip;
					audio_soft2.Play ();
				}			
			}
		}

		//MED

		if (med)
		{
			// A forte-to-med change plays the forte ending, and SetForteEnd puts y back to 1, so
			// the med clip starts on this same boundary.
			if (forte_isPlaying)
			{
				SetForteEnd ();
				y = 1;
			}

			// From soft there is no ending clip; med starts at once, and SetVolumes fades soft
			// out.
			if (soft_isPlaying)
			{
				y = 1;
			}

			soft_isPlaying = false;
			forte_isPlaying = false;
			med_isPlaying = true;

			if (y == 1 | y == 9 | y == 17) //PLAY GUITAR
			{
				RandomStructure (); //CLIP

				switch_audio_source = !switch_audio_source;

				if (switch_audio_source)
				{
					audio_med1.clip = AudioArray_med[random_med] as AudioClip;
					audio_med1.Play ();
				}
				if (!switch_audio_source)
				{
					audio_med2.clip = AudioArray_med[random_med] as AudioClip;
					audio_med2.Play ();
				}			
			}
		}

		//FORTE

		if (forte)
		{
			if (soft_isPlaying)
			{
				y = 1;
			}

			if (med_isPlaying)
			{
				y = 1;
			}

			// New picks are drawn only at 1 and 17, so at 9 the forte clip and melody drawn
			// earlier are reused and PlaySolo can play the solo at that measure.
			if (y == 1 | y == 17)
			{
				RandomStructure ();
			} 

			med_isPlaying = false;
			soft_isPlaying = false;
			forte_isPlaying = true;

			if (y == 1 | y == 9 | y == 17) //PLAY GUITAR
			{

				switch_audio_source = !switch_audio_source;

				if (switch_audio_source)
				{
					audio_forte1.clip = AudioArray_forte[random_forte] as AudioClip;
					audio_forte1.Play ();
				}
				if (!switch_audio_source)
				{
					audio_forte2.clip = AudioArray_forte[random_forte] as AudioClip;
					audio_forte2.Play ();
				}
				// Has an effect only at y 9; see PlaySolo.
				PlaySolo ();
			}
		}

		// Checked only when Rock_Play runs, so it can fire later than the eighth measure.
		if (j >= 8) //FUNCTION RUN ONCE EVERY 8 COUNT
		{
			if (soft) 
			{
				audio_demo.volume = 0.3f;
			}
			if (med) 
			{
				audio_demo.volume = 0.5f;
			}
			if (forte) 
			{
				audio_demo.volume = 0.9f;
			}

			j = 0;
		}
	}

	//BUTTONS
	public void Stop_onClick()
	{
		// Update then clears the moods, and StopAll ends the music at the next measure boundary.
		reset = true;
		stop_music = true; 
	}

	public void Soft_onClick()
	{
		start = true;
		stop_music = false;
		soft = true;
		med = false;
		forte = false; 
	}

	public void Med_onClick()
	{
		start = true;
		stop_music = false;
		med = true;
		soft = false;
		forte = false; 
	}

	public void Forte_onClick()
	{
		start = true;
		stop_music = false;
		forte = true;
		med = false;
		soft = false; 
	}



	/// <summary>
	/// Draws an index for each clip set; Random.Range with int bounds excludes the maximum, so each
	/// index lies in 0 to Length - 1.
	/// </summary>
	public void RandomStructure()
	{
		play_solo = !play_solo;

		random_soft = UnityEngine.Random.Range(0, AudioArray_soft.Length);
		random_med = UnityEngine.Random.Range(0, AudioArray_med.Length);
		random_forte = UnityEngine.Random.Range(0, AudioArray_forte.Length);
		random_melody = UnityEngine.Random.Range(0, AudioArray_solo.Length); 

		// Forte clip 5 is the only one with no solo; play_solo ends up true for every other forte
		// pick.
		if (random_forte == 5) 
		{
			play_solo = false;
		} 
		else 
		{
			play_solo = true;
		}

		// Forte clips 7 and 8 take fixed melodies 5 and 6 in place of the random one.
		if (random_forte == 7) 
		{
			random_melody = 5;
		}
		if (random_forte == 8) 
		{
			random_melody = 6;
		}
	}

	public void StopAll()
	{
		// Runs only on measure boundaries, so the endings start on the beat.
		if (in_time) 
		{

			if (!soft && !med && !forte)
			{
				if (soft_isPlaying) 
				{
					SetSoftEnd ();
					soft_isPlaying = false;
				}
				if (med_isPlaying) 
				{
					SetMedEnd ();
					med_isPlaying = false;
				}
				if (forte_isPlaying) 
				{
					SetForteEnd ();
					forte_isPlaying = false;
				}

				// Med and forte are cut at once, while soft is left to the slow fade in
				// SetVolumes.
				audio_forte_vol = -80;
				audio_med_vol = -80;

				audio_med1.Stop ();
				audio_med2.Stop ();

				audio_forte1.Stop ();
				audio_forte2.Stop ();
			}

			// The first block has just cleared all playing flags whenever no mood is set, so both
			// blocks run together and the counter goes back to an idle state until start is set
			// again.
			if (!soft && !med && !forte && !soft_isPlaying && !med_isPlaying && !forte_isPlaying) 
			{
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

	//SOLO
	public void PlaySolo()
	{
		// The solo goes to the solo source whose number matches the forte source just started, for
		// example audio_solo1 with audio_forte1.
		if (play_solo && y == 9)
		{
			if (switch_audio_source)
			{
				audio_solo1.clip = AudioArray_solo [random_melody] as AudioClip;
				audio_solo1.Play ();
			}
			if (!switch_audio_source)
			{
				audio_solo2.clip = AudioArray_solo [random_melody] as AudioClip;
				audio_solo2.Play ();
			}				
		}
	}

	/// <summary>
	/// Starts the current forte clip on the next source; only the first call after Start also plays
	/// the melody, because play_once is then cleared.
	/// </summary>
	public void PlayLongSolo()
	{
		switch_audio_source = !switch_audio_source;

		if (switch_audio_source)
		{
			audio_forte1.clip = AudioArray_forte [random_forte] as AudioClip;
			audio_forte1.Play ();

		}
		if (!switch_audio_source)
		{
			audio_forte2.clip = AudioArray_forte [random_forte] as AudioClip;
			audio_forte2.Play ();
		}

		if (!play_once)
		{
			play_long_solo = false;
		}

		if (play_once)
		{
			if (switch_audio_source)
			{
				audio_solo1.clip = AudioArray_solo [random_melody] as AudioClip;
				audio_solo1.Play ();
			}
			if (!switch_audio_source)
			{
				audio_solo2.clip = AudioArray_solo [random_melody] as AudioClip;
				audio_solo2.Play ();
			}	

			play_once = false;
		}
	}

	//MIXER
	public void SetVolumes()
	{
		// The level values are pushed first and changed afterwards, so each change reaches the
		// mixer on the next frame.
		rock_mixer.SetFloat ("Solo", audio_guitar_solo_vol);
		rock_mixer.SetFloat ("Soft", audio_soft_vol);
		rock_mixer.SetFloat ("Med", audio_med_vol);
		rock_mixer.SetFloat ("Forte", audio_forte_vol);

		// Fully idle: the solo fades at fadeout_solo_speed and is stopped below -40 dB, and soft
		// fades at 10 dB per second, for example from 0 to -80 in 8 seconds, before its sources
		// stop.
		if (!soft && !med && !forte && !soft_isPlaying && !med_isPlaying && !forte_isPlaying) 
		{
			//SOLO
			if (audio_guitar_solo_vol > -80) 
			{
				audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
			}
			if (audio_guitar_solo_vol < -40) 
			{
				audio_solo1.Stop ();
				audio_solo2.Stop ();
			}

			//SOFT/MED/FORTE
			if (!soft) 
			{
				if (audio_soft_vol > -80) {
					fadeout_main_speed = 10;
					audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
				} else {
					audio_soft1.Stop ();
					audio_soft2.Stop ();
				}
			}
		}

		// On a change down from forte, the solo and forte layers fade at the current main speed
		// and forte stops once it reaches -80.
		if ((soft_isPlaying || med_isPlaying) && !forte) 
		{		
			if (audio_guitar_solo_vol > -80)
				audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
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

		if ((forte_isPlaying || soft_isPlaying) && !med) {
			if (audio_med_vol > -80)
			{
				audio_med_vol -= fadeout_main_speed * Time.deltaTime;
			} else
			{
				audio_med1.Stop ();
				audio_med2.Stop ();
			}


		}

		// Forte brings the solo level straight to 0 dB whenever it is active.
		if (forte && audio_guitar_solo_vol < 0)
		{
			audio_guitar_solo_vol = 0f;
		}

		if ((med_isPlaying || forte_isPlaying) && !soft) {
			
			if (audio_soft_vol > -80) {
				audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
			} else {
				audio_soft1.Stop ();
				audio_soft2.Stop ();
			}
		}

		// Soft is held at no quieter than -5 dB while selected.
		if (soft && audio_soft_vol < -5) {
			audio_soft_vol = -5;
		}

		// On a boundary with a layer to drop, the fade speed goes to 200 dB per second, so a layer
		// at 0 dB reaches -80 in 0.4 seconds; med and forte come in at 0 dB on the same boundary.
		if (in_time)
		{
			if (soft)
			{
				if (audio_med_vol > -80)
				{
					fadeout_main_speed = 200;
				}
				if (audio_forte_vol > -80)
				{
					fadeout_main_speed = 200;				
				}
			}

			if (med)
			{
				if (audio_med_vol < 0)
				{
					audio_med_vol = 0;
				}

				if (audio_forte_vol > -80)
				{
					fadeout_main_speed = 200;
				}
			}

			if (forte)
			{
				if (audio_forte_vol < 0)
				{
					audio_forte_vol = 0;
				}

				if (audio_med_vol > -80)
				{
					fadeout_main_speed = 200;
				}
			}

			if (!soft && !med && !forte)
			{
				fadeout_main_speed = 200;
			}			
		}
	}

	//CHECK DISTANCE TRIGGER
	public void CheckDistanceToTrigger()
	{
		// Reading the position of an unassigned or destroyed Transform throws; the empty catch
		// then keeps the previous distance, and the checks below replace it.
		try
		{
			enemy1 = Vector3.Distance (Player.position, enemy_1.position);
		}
		catch
		{}

		try
		{
			enemy2 = Vector3.Distance (Player.position, enemy_2.position);
		}
		catch
		{}

		try
		{
			enemy3 = Vector3.Distance (Player.position, enemy_3.position);
		}
		catch
		{}

		try
		{
			enemy4 = Vector3.Distance (Player.position, enemy_4.position);
		}
		catch
		{}

		try
		{
			enemy5 = Vector3.Distance (Player.position, enemy_5.position);
		}
		catch
		{}

		// A missing enemy or a distance of exactly 0 counts as 5000, so it never becomes the
		// nearest while a real enemy is closer.
		if (enemy1 == 0 || enemy_1 == null) 
		{
			enemy1 = 5000;
		}
		if (enemy2 == 0 || enemy_2 == null) 
		{
			enemy2 = 5000;
		}
		if (enemy3 == 0 || enemy_3 == null) 
		{
			enemy3 = 5000;
		}
		if (enemy4 == 0 || enemy_4 == null) 
		{
			enemy4 = 5000;
		}
		if (enemy5 == 0 || enemy_5 == null) 
		{
			enemy5 = 5000;
		}

		// After the ascending sort the first entry is the smallest distance; with all five
		// missing, nearest_enemy is 5000.
		float[] bubbleSort = { enemy1, enemy2, enemy3, enemy4, enemy5 };

		Array.Sort(bubbleSort);

		nearest_enemy = bubbleSort[0];

	}

	/// <summary>
	/// Distance bands: above trigger_med gives soft, between trigger_forte and trigger_med gives
	/// med, below trigger_forte gives forte; a distance equal to either trigger leaves the mood
	/// unchanged.
	/// </summary>
	public void SetMood()
	{

		if (nearest_enemy > trigger_med)
		{
			if (!start)
			{
				start = true;
			}

			// reset_time starts at -0.1, so the first soft or med choice applies at once; after
			// forte it counts reset_timer seconds down before the mood can drop.
			if (reset_time >= 0) 
			{
				reset_time -= Time.deltaTime;
			}

			if (reset_time < 0)
			{
				soft = true;
				med = false;
				forte = false; 
			}
		}

		if (nearest_enemy < trigger_med && nearest_enemy > trigger_forte)
		{
			if (!start)
			{
				start = true;
			}

			if (reset_time >= 0) 
			{
				reset_time -= Time.deltaTime;
			}

			if (reset_time < 0)
			{
				soft = false;
				med = true;
				forte = false; 
			}
		}

		if (nearest_enemy < trigger_forte)
		{
			if (!start)
			{
				start = true;
			}

			// Every frame in forte range restarts the countdown, for example 5 seconds after the
			// last close frame.
			reset_time = reset_timer; 

			soft = false;
			med = false;
			forte = true;
		}
	}

	//END PLAYING
	public void SetForteEnd()
	{		
		// Maps the forte clip index to its ending: 0 to 4 use ending 0, 5 uses 1, 6 uses 2, 7 and
		// 8 use 3; any other index keeps the clip already on audio_end.
		if (random_forte == 0 | random_forte == 1 | random_forte == 2 | random_forte == 3 | random_forte == 4)
		{
			audio_end.clip = AudioArray_end_forte[0] as AudioClip;
		}
		if (random_forte == 5)
		{
			audio_end.clip = AudioArray_end_forte[1] as AudioClip;
		}
		if (random_forte == 6)
		{
			audio_end.clip = AudioArray_end_forte[2] as AudioClip;
		}
		if (random_forte == 7 | random_forte == 8)
		{
			audio_end.clip = AudioArray_end_forte[3] as AudioClip;
		}
		// PlayOneShot lets the ending overlap any clip still playing on audio_end.
		audio_end.PlayOneShot(audio_end.clip, 1f);

		// Puts the structure back at measure 1; Rock_Play may move it again right after.
		y = 1;
	}

	/// <summary>
	/// Med mapping: clips 0, 1 and 3 use ending 0, 2 and 4 use ending 1, 5 and 6 use ending 2.
	/// </summary>
	public void SetMedEnd()
	{
		if (random_med == 0 | random_med == 1 | random_med == 3 )
		{
			audio_end.clip = AudioArray_end_med[0] as AudioClip;
		}
		if (random_med == 2 | random_med == 4 )
		{
			audio_end.clip = AudioArray_end_med[1] as AudioClip;
		}
		if (random_med == 5 | random_med == 6 )
		{
			audio_end.clip = AudioArray_end_med[2] as AudioClip;
		}
		audio_end.PlayOneShot(audio_end.clip, 1f);

		y = 1;
	}

	/// <summary>
	/// Soft mapping: clips 0 to 2 use ending 0, then 3, 4 and 5 use endings 1, 2 and 3, played at
	/// 0.6 volume.
	/// </summary>
	public void SetSoftEnd()
	{
		if (random_soft == 0 | random_soft == 1 | random_soft == 2)
		{
			audio_end.clip = AudioArray_end_soft[0] as AudioClip;
		}
		if (random_soft == 3)
		{
			audio_end.clip = AudioArray_end_soft[1] as AudioClip;
		}
		if (random_soft == 4)
		{
			audio_end.clip = AudioArray_end_soft[2] as AudioClip;
		}
		if (random_soft == 5)
		{
			audio_end.clip = AudioArray_end_soft[3] as AudioClip;
		}
		audio_end.PlayOneShot(audio_end.clip, 0.6f);

		y = 1;
	}
}

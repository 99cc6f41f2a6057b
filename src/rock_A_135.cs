/*
 * Plays layered rock music at 135 BPM in three intensity levels (soft, med, forte), chosen either
 * by the click handlers or by the player's distance to up to five enemies. Each frame, Update
 * reads the mood, pushes faded volumes to the mixer through SetVolumes and runs Counter, which
 * advances a measure counter y on the DSP clock. On chosen measures Rock_Play starts a random clip
 * for the selected level, alternating between two sources per level, adds a solo over forte and
 * plays an ending sting when a level is left. StopAll and the fades share the same flags and
 * counters, and clear them once nothing is selected or playing, so the next start begins a fresh
 * cycle.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;

public class rock_A_135 : MonoBehaviour
{
	// import the mixer so we can link groups to soft med forte structures
	public AudioMixer rock_mixer;
	
	/// <summary>
	/// One measure lasts 60 / 135 * 4 ≈ 1.78 seconds of DSP time.
	/// </summary>
	private float bpm = 135.0F; //create variable to set song bpm so the music always plays on the beat
	
	private int beatsPerMeasure = 4; // create variable to set song time signature so the music always loops at the same time
	private double singleMeasureTime; //  create variable to set single measure time so the music always loops at the same time
	private double delayEvent; // create variable to set delay so the music always plays on the beat
	private bool running; // start Countdown method
	/// <summary>
	/// y is the position in the repeating cycle: clips start at y 1, Rock_Play runs again at 5, and
	/// 9 or 13 fold back to 1, giving eight measures per clip; 10 and 11 are countdown values set
	/// when dropping to soft.
	/// </summary>
	private int i, y, j = 0; //used as timer and counter
	private int k = 0; //used as random music clip counter
	private bool reset = false; // used to reset all values when stopping music
	private bool first_run = false; // used when pressing for the first time
	private double time; //dsptime
	private int loop_length; //tmp variable used to check the length of the music
	public bool stop_music = false; //switch audio bools on or off
	public float reset_time = -0.1f; 
	public float reset_timer = 5.0f;
	private bool in_time = false;
	private bool switch_audio_source = false;
	
	
	
	/* #################### Distance Section #####################*/
	public bool use_triggers = false; 
	public Transform enemy_1;
	public Transform enemy_2;
	public Transform enemy_3;
	public Transform enemy_4;
	public Transform enemy_5;

	public Transform Player;
	private float enemy1, enemy2, enemy3, enemy4, enemy5;
	private float soft_mood, med_mood, forte_mood;

	/* foldable variables */
	public float trigger_med;
	public float trigger_forte;
	public float nearest_enemy;
	
	private bool soft_trigger = false;
	private bool med_trigger = false;
	private bool forte_trigger = false;
	
	private float soft_distance = 5000.0f;
	private float med_distance = 5000.0f;
	private float forte_distance = 5000.0f;
	/* #################### End Distance Section #####################*/
	
	
	/* Create Array Containers and Audio Sources to load assets to and play */
	AudioSource audio_demo;
	private int random_soft;
	private int random_med;
	private int random_forte;
	private int random_melody;
	private AudioSource audio_soft1;
	private AudioSource audio_med1;
	private AudioSource audio_forte1;		
	
	private AudioSource audio_soft2;
	private AudioSource audio_med2;
	private AudioSource audio_forte2;		
	
	private AudioSource audio_end;
	private AudioSource audio_solo1;
	private AudioSource audio_solo2;
	private Array AudioArray_soft;
	private Array AudioArray_med;
	private Array AudioArray_forte;
	private Array AudioArray_solo;
	private Array AudioArray_end_soft;
	private Array AudioArray_end_med;
	private Array AudioArray_end_forte;
	private Array AudioArray_demo;

	/* tmp varialbles */
	private bool solo = false;
	private bool play_solo = false;
	public float fadeout_solo_speed = 7;
	public float fadein_solo_speed = 30;		
	public float fadeout_main_speed = 0.1f;
	public float fadein_main_speed = 200;
	
	private float audio_guitar_solo_vol = 0.0f;
	private float audio_soft_vol = 0.0f;
	private float audio_med_vol = 0.0f;
	private float audio_forte_vol = 0.0f;

	private int random_play_melody = 0;

	
	/* gui control variables */
	public bool soft, med, forte, soft_isPlaying, med_isPlaying, forte_isPlaying = false;
	public bool start = false;

	/// <summary>
	/// Every source is added here, so Start must run before Update touches any of them.
	/// </summary>
	void Start()
	{
		stop_music = false;
		reset_timer = 5.0f;
		first_run = false;
		beatsPerMeasure = 4;
		reset_time = -0.1f;
		i = 0;
		k = 0;
		bpm = 135.0F;
		audio_demo = gameObject.AddComponent<AudioSource>(); // create Audiosource which will play the counter garbage audiofiles
		
		audio_soft1 = this.gameObject.AddComponent<AudioSource>();
		audio_med1 = this.gameObject.AddComponent<AudioSource>();
		audio_forte1 = this.gameObject.AddComponent<AudioSource>();
		
		audio_soft2 = this.gameObject.AddComponent<AudioSource>();
		audio_med2 = this.gameObject.AddComponent<AudioSource>();
		audio_forte2 = this.gameObject.AddComponent<AudioSource>();
		
		audio_solo1 = this.gameObject.AddComponent<AudioSource>();
		audio_solo2 = this.gameObject.AddComponent<AudioSource>();
		audio_end = this.gameObject.AddComponent<AudioSource>();
		
		// Resources.LoadAll returns every AudioClip in the folder, and random indices later range
		// over these array lengths.
		AudioArray_soft = Resources.LoadAll ("rock_A_135/soft", typeof(AudioClip));
		AudioArray_med = Resources.LoadAll ("rock_A_135/med", typeof(AudioClip));
		AudioArray_forte = Resources.LoadAll ("rock_A_135/forte", typeof(AudioClip));
		
		AudioArray_end_soft = Resources.LoadAll ("rock_A_135/soft_end", typeof(AudioClip));
		AudioArray_end_med = Resources.LoadAll ("rock_A_135/med_end", typeof(AudioClip));
		AudioArray_end_forte = Resources.LoadAll ("rock_A_135/forte_end", typeof(AudioClip));
		AudioArray_solo = Resources.LoadAll ("rock_A_135/solo", typeof(AudioClip));		

		AudioArray_demo = Resources.LoadAll ("demo", typeof(AudioClip));
		
		RandomStructure();

		/* Link Mixer to Audiosources */
		audio_end.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("End") [0];
		// FindMatchingGroups(...)[0] takes the first group whose path matches. Both sources of a
		// level share one group, so a single exposed mixer volume fades the old and the new clip
		// together.
		audio_soft1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Soft") [0];
		audio_med1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Med") [0];
		audio_forte1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Forte") [0];
		audio_soft2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Soft") [0];
		audio_med2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Med") [0];
		audio_forte2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Forte") [0];
		audio_solo1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Solo") [0];
		audio_solo2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Solo") [0];
	}

	/// <summary>
	/// SetVolumes runs before Counter, so it sees the in_time value from the previous frame.
	/// </summary>
	void Update()
	{
		// While stop_music is true the level flags are cleared every frame; the level buttons clear
		// it again.
		if (stop_music != true & use_triggers == true) 
		{
			CheckDistanceToTrigger();
			SetMood();
		}
		if(stop_music == true)
		{
			soft = false;
			med = false;
			forte = false;
			StopAll();
		}
		
		SetVolumes();	
		// When no level is selected and y sits at a play point or in the 10/11 countdown, StopAll
		// is tried; it only acts on a frame where in_time is set.
		if ((y == 1 | y == 5 | y == 9 | y == 10 | y == 11 | y == 12 | y == 13)  & soft != true & med != true & forte != true)
		{
			StopAll();
		}
		if (start == true)
		{
			// On the first frame after start, the next measure mark is placed 2 s ahead. With
			// Counter's 1 s buffer, y first reaches 1 about one second later.
			if (first_run == false)
			{
				RandomStructure();
				singleMeasureTime = AudioSettings.dspTime + 2;
				running = true;
				i = 0;
				y = 0;
			}
			first_run = true;
			Counter();
		}
	}

	/// <summary>
	/// Counter does no work until Update has set running on a first run.
	/// </summary>
	public void Counter()
	{
		if (!running)
		{
			return;
		}
		// save time to variable
		time = AudioSettings.dspTime;
	
		// switch audio source
		if ((y == 1 | y == 5 | y == 9 | y == 12 | y == 13) & in_time == true)
		{
			// in_time still holds the previous call's value, so Rock_Play fires on the call after
			// a measure boundary, and it is only called at y 1, 5, 9, 12 or 13.
			Rock_Play();
		}
		// The counter advances once the DSP clock is within one second of the next mark. The mark
		// moves by one measure, so it stays tied to the DSP clock instead of frame time, and
		// in_time is true for just the one call that crossed it.
		if (time+1.0F > singleMeasureTime & start == true) // 1.0 is buffer
		{	
			i++;
			y++;
			j++;
			k++;
			singleMeasureTime += 60.0F / bpm * beatsPerMeasure;
			in_time = true;
		}
		else
		{
			in_time = false;
		}
	}
	/// <summary>
	/// Level changes are only acted on at these call points. A switch selected at y 2 to 4 waits
	/// for y 5, the middle of the eight-measure cycle.
	/// </summary>
	public void Rock_Play()
	{
		// Holds only when y is 9 or 13, folding the cycle back to 1.
		if ((y == 5 | y == 9 | y == 13) & (y == 9 | y == 13))
		{
			y = 1;			
		}
		/* #################### Start of Rock ####################*/
		if (soft == true)
		{
			// Dropping to soft plays an end sting and then sets y to 10 (from forte) or 11 (from
			// med). Counter then walks y up to 13, which folds to 1, so soft starts three or two
			// measures after the sting.
			if (forte_isPlaying == true)
			{
				SetForteEnd();
				y = 10;
			}
			if (med_isPlaying == true)
			{
				SetMedEnd();
				y = 11;
			}
			med_isPlaying = false;
			forte_isPlaying = false;
			soft_isPlaying = true;
			// Flipping switch_audio_source makes the new clip start on the other source while the
			// previous one can still ring out.
			if (y == 1 | y == 9)
			{
				RandomStructure();			
				switch_audio_source = !switch_audio_source;
				if (switch_audio_source == true)
				{
					audio_soft1.clip = AudioArray_soft.GetValue(random_soft) as AudioClip;
					audio_soft1.Play();
				}
				if (switch_audio_source == false)
				{
					audio_soft2.clip = AudioArray_soft.GetValue(random_soft) as AudioClip;
					audio_soft2.Play();
				}
			}
		}
		if (med == true)
		{
			// Moving to med or forte sets y to 1 at once, so the new clip starts in this same
			// call; only leaving forte for med plays a sting.
			if (forte_isPlaying == true)
			{
				SetForteEnd();
				y = 1;			
			}
			if (soft_isPlaying == true)
			{
				y = 1;
			}
			soft_isPlaying = false;
			forte_isPlaying = false;
			med_isPlaying = true;
			if (y == 1 | y == 9)
			{
				RandomStructure();
			
				switch_audio_source = !switch_audio_source;
				if (switch_audio_source == true)
				{
					audio_med1.clip = AudioArray_med.GetValue(random_med) as AudioClip;
					audio_med1.Play();
				}
				if (switch_audio_source == false)
				{
					audio_med2.clip = AudioArray_med.GetValue(random_med) as AudioClip;
					audio_med2.Play();
				}
			}
		}
		if (forte == true)
		{
			if (soft_isPlaying == true)
			{
				y = 1;	
			}
			if (med_isPlaying == true)
			{
				y = 1;
			}

			med_isPlaying = false;
			soft_isPlaying = false;
			forte_isPlaying = true;
			if (y == 1 | y == 9)
			{
				RandomStructure();
				switch_audio_source = !switch_audio_source;
				if (switch_audio_source == true)
				{
					audio_forte1.clip = AudioArray_forte.GetValue(random_forte) as AudioClip;
					audio_forte1.Play();
				}
				if (switch_audio_source == false)
				{
					audio_forte2.clip = AudioArray_forte.GetValue(random_forte) as AudioClip;
					audio_forte2.Play();
				}
				
				// PlaySolo reuses the toggle just flipped, so the solo goes to source 1 exactly
				// when the forte clip did.
				PlaySolo();
			}
		}
		// j counts boundaries and is only checked here, so audio_demo's volume follows the level
		// at most once per Rock_Play call after eight or more measures.
		if (j >= 8) // demo only
		{
			if (soft == true) { audio_demo.volume = 0.3f;}
			if (med == true) { audio_demo.volume = 0.5f;}
			if (forte == true) { audio_demo.volume = 0.9f;}
			j = 0;
		}
		/* #################### End of Rock ####################*/


	}

	/// <summary>
	/// Setting stop_music makes Update clear all level flags each frame until a level button clears
	/// it again.
	/// </summary>
	public void Stop_onClick()
	{
		reset = true;
		stop_music = true;
	}
	/// <summary>
	/// Each level handler sets start, clears stop_music and selects exactly one level.
	/// </summary>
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
	public void RandomStructure()
	{
		// The integer Random.Range excludes the upper bound, so each index lies in 0 to Length − 1
		// of its array.
		random_soft = UnityEngine.Random.Range(0, AudioArray_soft.Length);
		random_med = UnityEngine.Random.Range(0, AudioArray_med.Length);
		random_forte = UnityEngine.Random.Range(0, AudioArray_forte.Length);
		random_melody = UnityEngine.Random.Range(0, AudioArray_solo.Length);
	}

	public void StopAll()
	{	
		// Acts only on a measure-boundary call, so endings and resets line up with the beat.
		if (in_time == true)
		{
			
			if (soft != true & med != true & forte != true) 
			{
				// A soft sting plays only for soft clip indices 2 or 3, using the first clip in
				// the soft_end folder.
				if(soft_isPlaying == true)
				{
					if (random_soft == 2 | random_soft == 3)
					{
						audio_end.clip = AudioArray_end_soft.GetValue(0) as AudioClip;
						audio_end.PlayOneShot(audio_end.clip, 1f);
					}
					soft_isPlaying = false;
				}
				if(med_isPlaying == true)
				{
					SetMedEnd();
					med_isPlaying = false;
				}
				if(forte_isPlaying == true)
				{
					SetForteEnd();
					forte_isPlaying = false;
				}
	
				// Med and forte drop to −80 and stop at once, while soft is left to fade in
				// SetVolumes.
				audio_forte_vol = -80.0f;
				audio_med_vol = -80.0f;
					
				audio_med1.Stop();
				audio_med2.Stop();
				audio_forte1.Stop();
				audio_forte2.Stop();
			}
			
				
			// Once nothing is selected and every playing flag is cleared, all counters and start
			// flags reset, so the next start gets the 2 s lead-in again.
			if (soft != true & med != true & forte != true  & soft_isPlaying != true  & med_isPlaying != true & forte_isPlaying != true)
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
	/// <summary>
	/// play_solo flips on each forte clip start, so a solo joins every other loop. Indices 0, 6, 7
	/// and 8 force it off and 5 forces it on. For example, with random_forte 5 on two loops in a
	/// row, both get a solo.
	/// </summary>
	public void PlaySolo()
	{
		
		play_solo = !play_solo;
		if (random_forte == 0 | random_forte == 6 | random_forte == 7 | random_forte == 8)
		{
			play_solo = false;
		}
		if (random_forte == 5)
		{
			play_solo = true;
		}

		// With C# precedence this is play_solo && (y is 1 or 9), and PlaySolo is only called when
		// y is 1.
		if (play_solo == true && y == 1 | y == 9)
		{
			if (switch_audio_source == true)
			{
				audio_solo1.clip = AudioArray_solo.GetValue(random_melody) as AudioClip;
				audio_solo1.Play();
			}
			if (switch_audio_source == false)
			{
				audio_solo2.clip = AudioArray_solo.GetValue(random_melody) as AudioClip;
				audio_solo2.Play();
			}
		}
	}
	/// <summary>
	/// The four mixer parameters are written from the fields first, so changes made below reach the
	/// mixer on the next frame. −80 is treated as silent and is the floor for every fade.
	/// </summary>
	public void SetVolumes()
	{
		rock_mixer.SetFloat("Solo", audio_guitar_solo_vol);
		rock_mixer.SetFloat("Soft", audio_soft_vol);
		rock_mixer.SetFloat("Med", audio_med_vol);
		rock_mixer.SetFloat("Forte", audio_forte_vol);
		
		// stopping
		if (soft != true & med != true & forte != true & soft_isPlaying != true & med_isPlaying != true & forte_isPlaying != true)
		{
			
			// With nothing selected or playing, the solo fades at fadeout_solo_speed per second.
			// At 7, going from 0 to below −40 takes about 5.7 s, then both solo sources stop. Soft
			// fades at 10 per second, reaching −80 from −5 in 7.5 s before its sources stop.
			if (audio_guitar_solo_vol > -80.0f) {audio_guitar_solo_vol -=  fadeout_solo_speed*Time.deltaTime;}
			if (audio_guitar_solo_vol < -40.0f) {audio_solo1.Stop(); audio_solo2.Stop();}
			if (soft != true)
			{ 
				if (audio_soft_vol > -80.0f) {fadeout_main_speed = 10;  audio_soft_vol -=  fadeout_main_speed*Time.deltaTime;}	else { audio_soft1.Stop();audio_soft2.Stop(); }
			}
		}
		
		// case if soft
		if ((soft_isPlaying == true | med_isPlaying == true) & forte != true)
		{
			// Forte is no longer selected while soft or med plays, so the solo and the forte layer
			// fade out and the forte sources stop only once −80 is reached.
			if (audio_guitar_solo_vol > -80.0f) {audio_guitar_solo_vol -=  fadeout_solo_speed*Time.deltaTime;}
			if (audio_guitar_solo_vol < -40.0f) { audio_solo1.Stop(); audio_solo2.Stop();}
			
			if (audio_forte_vol > -80.0f) {audio_forte_vol -=  fadeout_main_speed*Time.deltaTime;} 
			else 
			{ 
				audio_forte1.Stop(); 
				audio_forte2.Stop(); 
			}

		}
		// case if medium
		if ((forte_isPlaying == true | soft_isPlaying == true) & med != true)
		{
			// Med fades whenever another level is playing and med is not selected.
			if (audio_med_vol > -80.0f) {audio_med_vol -=  fadeout_main_speed*Time.deltaTime;} else { audio_med1.Stop();audio_med2.Stop(); }
		}
		// case if forte
		if (forte == true){if (audio_guitar_solo_vol < 0.0f){audio_guitar_solo_vol = 0.0f;}}		
		// Selecting forte lifts the solo volume straight to 0, without a fade-in.
		if ((forte_isPlaying == true | med_isPlaying == true) & soft != true)
		{
			if (audio_soft_vol > -80.0f) {audio_soft_vol -=  fadeout_main_speed*Time.deltaTime;} else { audio_soft1.Stop();audio_soft2.Stop(); }

		}		
		//starting
		if (soft == true)
		{
			// Soft is held at −5 or above while selected.
			if (audio_soft_vol < -5.0f) {audio_soft_vol = -5.0f;}
		}
		if (soft != true)
		{
			if (audio_med_vol < -79.0f | audio_forte_vol < -79f)
			{
				fadeout_main_speed = 10;
			}
		}
		// On boundary calls, a selected med or forte jumps to 0. fadeout_main_speed becomes 200
		// while another layer is still audible, so that layer falls from 0 to −80 in 0.4 s instead
		// of the 8 s that a speed of 10 gives.
		if (in_time == true)
		{
			if (soft == true)
			{
				if (audio_med_vol > -80.0f){fadeout_main_speed = 200;}
				if (audio_forte_vol > -80.0f){fadeout_main_speed = 200;}
			}
			if (med == true)
			{
				if (audio_med_vol < 0.0f) {audio_med_vol = 0.0f;}
				
				if (audio_forte_vol > -80.0f){fadeout_main_speed = 200;}
			}
			if (forte == true)
			{
				if (audio_forte_vol < 0.0f) {audio_forte_vol = 0.0f;}
				
				if (audio_med_vol > -80.0f){fadeout_main_speed = 200;}
			}
			if (soft != true & med != true & forte != true)
			{			
				fadeout_main_speed = 200;
			}
		}
	}
	public void CheckDistanceToTrigger()
	{ 
		// A missing transform throws, and the empty catch keeps that enemy's previous distance.
		try {enemy1 = Vector3.Distance(Player.position, enemy_1.position);} catch {}
		try {enemy2 = Vector3.Distance(Player.position, enemy_2.position);} catch {}
		try {enemy3 = Vector3.Distance(Player.position, enemy_3.position);} catch {}
		try {enemy4 = Vector3.Distance(Player.position, enemy_4.position);} catch {}
		try {enemy5 = Vector3.Distance(Player.position, enemy_5.position);} catch {}
		
		// A distance of 0 or a null enemy becomes 5000, so it never counts as nearest.
		if ((enemy1 == 0 | enemy_1 == null)){ enemy1 = 5000.0f;}
		if ((enemy2 == 0| enemy_2 == null)){ enemy2 = 5000.0f;}
		if ((enemy3 == 0| enemy_3 == null)){ enemy3 = 5000.0f;}
		if ((enemy4 == 0| enemy_4 == null)){ enemy4 = 5000.0f;}
		if ((enemy5 == 0| enemy_5 == null)){ enemy5 = 5000.0f;}
		
		float[] my_float_array = { enemy1, enemy2, enemy3, enemy4, enemy5 };

		// Sorting ascending puts the smallest distance first. For example, 12, 5000, 30, 5000 and
		// 7 give nearest_enemy 7.
		Array.Sort(my_float_array);
		nearest_enemy = my_float_array[0];

	}
	/// <summary>
	/// Distance bands assume trigger_forte &lt; trigger_med. A distance exactly equal to either
	/// trigger matches no band and leaves the flags as they are. Each band also sets start, which
	/// starts Counter.
	/// </summary>
	public void SetMood()
	{
		// Soft or med only takes over once reset_time has counted down below 0. It starts at −0.1,
		// so the first choice applies at once.
		if (nearest_enemy > trigger_med)
		{
			if (start == false)
			{
				start = true;
			}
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
		if (nearest_enemy < trigger_med & nearest_enemy > trigger_forte)
		{
			if (start == false)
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
			if (start == false)
			{
				start = true;
			}
			// Each frame in forte range reloads reset_time. Forte therefore persists for
			// reset_timer seconds (5 by default) after the nearest enemy leaves the range.
			reset_time = reset_timer;
				soft = false;
				med = false;
				forte = true;
		}
	}
	/// <summary>
	/// Maps the current forte clip to its ending: indices 0 to 4 share end clip 0, and 5 to 8 map
	/// to end clips 1 to 4. Any other index replays whatever clip audio_end last held.
	/// </summary>
	public void SetForteEnd()
	{
		if (random_forte == 0 | random_forte == 1 | random_forte == 2 | random_forte == 3 | random_forte == 4 )
		{
			audio_end.clip = AudioArray_end_forte.GetValue(0) as AudioClip;
		
		}
		if (random_forte == 5)
		{
			audio_end.clip = AudioArray_end_forte.GetValue(1) as AudioClip;
			
		}
		if (random_forte == 6)
		{
			audio_end.clip = AudioArray_end_forte.GetValue(2) as AudioClip;
			
		}
		if (random_forte == 7)
		{
			audio_end.clip = AudioArray_end_forte.GetValue(3) as AudioClip;
			
		}
		if (random_forte == 8)
		{
			audio_end.clip = AudioArray_end_forte.GetValue(4) as AudioClip;
			
		}
		audio_end.PlayOneShot(audio_end.clip, 1f);
		// Setting y to 1 marks the next clip start; callers can overwrite it afterwards.
		y = 1;
	}
	/// <summary>
	/// Maps the med clip to its ending: 0 → 0, 1 → 1, 2 or 3 → 2, 4 → 3. Other indices reuse the
	/// previous clip.
	/// </summary>
	public void SetMedEnd()
	{
		if (random_med == 0)
		{
			audio_end.clip = AudioArray_end_med.GetValue(0) as AudioClip;
			
		}
		if (random_med == 1)
		{
			audio_end.clip = AudioArray_end_med.GetValue(1) as AudioClip;
			
		}
		if (random_med == 2 | random_med == 3)
		{
			audio_end.clip = AudioArray_end_med.GetValue(2) as AudioClip;
			
		}
		if (random_med == 4)
		{
			audio_end.clip = AudioArray_end_med.GetValue(3) as AudioClip;
			
		}
		audio_end.PlayOneShot(audio_end.clip, 1f);
		y = 1;
	}	
	
}

/*
 * Drives an adaptive 135 BPM rock score with three intensity layers (soft, med, forte) built from
 * randomly chosen loop clips, plus optional guitar solos and ending clips, all routed through an
 * AudioMixer. Each frame, Update either derives the requested layer from the nearest enemy's
 * distance (CheckDistanceToTrigger, then SetMood) or takes it from the click handlers. It then
 * fades the mixer group volumes in SetVolumes and runs Counter, which keeps a measure clock on
 * AudioSettings.dspTime. On selected measures Counter calls Rock_Play, which switches layers,
 * plays end clips through the Set*End methods and starts new loops every eight measures. StopAll
 * winds everything down on a measure and resets the clock so the next request starts fresh.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class rock_B_135 : MonoBehaviour{
 
 /// <summary>
 /// Must be assigned before Start, which looks up its "End", "Soft", "Med", "Forte" and "Solo"
 /// groups; SetVolumes also writes exposed parameters named "Solo", "Soft", "Med" and "Forte" every
 /// frame.
 /// </summary>
 public AudioMixer rock_mixer;
	
	/// <summary>
	/// DSP time, in seconds, of the next scheduled measure; Counter advances it by one measure on
	/// each tick and StopAll resets it to zero.
	/// </summary>
	private double singleMeasureTime;
	private double delayEvent;
	
	/// <summary>
	/// With 4 beats per measure, one measure lasts (60 / 135) * 4 ≈ 1.78 seconds; Start assigns
	/// both values again, so edits here are overwritten.
	/// </summary>
	private float bpm = 135;
	private int beatsPerMeasure = 4;
		
	
	
	/// <summary>
	/// Gate for Counter: set when playback first starts and cleared by StopAll once every layer has
	/// stopped.
	/// </summary>
	private bool running;
	//------------------------
	private int i = 0;
	/// <summary>
	/// y is the position within the phrase. It rises by one each measure, Rock_Play folds 9 and 13
	/// back to 1, and transitions jump it to 10 or 11 so the next layer starts a few measures
	/// later. i, j and k also count measures, but only j is read, for the demo volume.
	/// </summary>
	private int y;
	private int j;
	private int k = 0;
	private bool reset = false;
	/// <summary>
	/// False until the first Counter pass after a start request; Update uses it to schedule the
	/// first measure only once, and StopAll clears it.
	/// </summary>
	private bool first_run = false;
	private double time;
	private int loop_length = 0;
	/// <summary>
	/// Set by Counter in the frame the clock ticks and cleared on its next call. SetVolumes,
	/// StopAll and Counter's own Rock_Play check all read it before it is recomputed, so they act
	/// in the frame after a tick.
	/// </summary>
	private bool in_time = false;
	/// <summary>
	/// Toggled before each new loop so consecutive loops alternate between the 1 and 2 sources of a
	/// layer, leaving the previous clip on the other source instead of restarting it; solos use the
	/// source that matches.
	/// </summary>
	private bool switch_audio_source = false;

    /// <summary>
    /// reset_time is the countdown SetMood runs before leaving forte, and reset_timer is the value
    /// it is reloaded with while an enemy is inside trigger_forte. Start sets them to -0.1 and 5,
    /// so the first soft or med choice applies at once.
    /// </summary>
    public float reset_time;
    public float reset_timer;
    /// <summary>
    /// Set by RandomStructure when a long solo is picked; while it is set, the forte branch keeps
    /// the current picks and plays through PlayLongSolo for two phrases.
    /// </summary>
    private bool play_long_solo = false;
    private bool play_once;

    /// <summary>
    /// While true, Update skips the distance triggers, clears the mood flags and calls StopAll
    /// every frame.
    /// </summary>
    public bool stop_music = false;
    public bool use_triggers = false;

    //Audio distance caclulations
    private bool play_solo;
    public Transform enemy_1;
    public Transform enemy_2;
    public Transform enemy_3;
    public Transform enemy_4;
    public Transform enemy_5;
    public Transform Player;
    /// <summary>
    /// Last computed distances; 5000 stands for no enemy, so that value sorts last.
    /// </summary>
    private float enemy1;
    private float enemy2;
    private float enemy3;
    private float enemy4;
    private float enemy5;
    private float soft_mood;
    private float med_mood;
    private float forte_mood;
    private float soft_distance = 5000f;
    private float med_distance = 5000f;
    private float forte_distance = 5000f;

    /// <summary>
    /// Distance bands for SetMood: farther than trigger_med gives soft, between the two gives med,
    /// and nearer than trigger_forte gives forte. trigger_forte must be the smaller value for the
    /// med band to exist. nearest_enemy is written by CheckDistanceToTrigger.
    /// </summary>
    public float trigger_med;
    public float trigger_forte;
    public float nearest_enemy; 
    private bool soft_trigger = false;
    private bool med_trigger = false;
    private bool forte_trigger = false;

    /// <summary>
    /// Indices into the loop and solo arrays, chosen by RandomStructure; the Set*End methods also
    /// use them to pick the end clip.
    /// </summary>
    private int random_soft = 0;
    private int random_med = 0;
    private int random_forte = 0;
    private int random_melody;
    private int random_play_melody;

	/// <summary>
	/// Nine sources created in Start on this GameObject; each layer has a pair so its loops can
	/// alternate.
	/// </summary>
	private AudioSource
		audio_soft1,
		audio_med1,
		audio_forte1,
        audio_soft2,
        audio_med2,
        audio_forte2,
		audio_end,
		audio_solo1,
		audio_solo2;

	/// <summary>
	/// Mixer volumes in decibels, all starting at 0 and pushed by SetVolumes each frame; -80 is
	/// treated as silent, where fades stop and that layer's sources are stopped.
	/// </summary>
	private float
		audio_guitar_solo_vol,
		audio_soft_vol,
		audio_med_vol,
		audio_forte_vol;

    

    /// <summary>
    /// Requested layers, set by the click handlers or SetMood, each of which leaves at most one of
    /// them true.
    /// </summary>
    public bool soft;
    public bool med;
    public bool forte;

    /// <summary>
    /// Layer actually playing, updated by Rock_Play on a measure and cleared by StopAll; the gap
    /// between the requested and playing flags drives the transitions and fades.
    /// </summary>
    public bool soft_isPlaying;
    public bool med_isPlaying;
    public bool forte_isPlaying;

    /// <summary>
    /// Lets Update run the clock; set by the click handlers and SetMood, and cleared by StopAll.
    /// </summary>
    public bool start;

    private AudioSource audio_demo;

    /// <summary>
    /// Clips are held in the order LoadAll returns them; the Set*End methods read the end arrays at
    /// fixed positions.
    /// </summary>
    private UnityEngine.Object[] AudioArray_soft;
    private UnityEngine.Object[] AudioArray_med;
    private UnityEngine.Object[] AudioArray_forte;
    private UnityEngine.Object[] AudioArray_solo;
    private UnityEngine.Object[] AudioArray_end_soft;
    private UnityEngine.Object[] AudioArray_end_med;
    private UnityEngine.Object[] AudioArray_end_forte;
    private UnityEngine.Object[] AudioArray_demo;

    /// <summary>
    /// Fade rates in decibels per second, scaled by Time.deltaTime in SetVolumes. At run time
    /// SetVolumes overwrites fadeout_main_speed with 10 or 200; at 200 a layer falls from 0 to -80
    /// dB in 0.4 seconds, and at 10 it takes 8 seconds.
    /// </summary>
    public float fadeout_solo_speed = 7f;
    public float fadein_solo_speed = 30f;

    public float fadeout_main_speed = 0.1f;
    public float fadein_main_speed = 200f;
    


    void Start () {
        
        stop_music = false;  
        reset_timer = 5f;
        first_run = false;
        beatsPerMeasure = 4;
        reset_time = -.1f;
 
        i = 0;
        k = 0;
        bpm = 135;
        play_once = true;
        audio_demo = gameObject.AddComponent<AudioSource>();
       
        audio_soft1 = gameObject.AddComponent<AudioSource>();
        audio_med1 = gameObject.AddComponent<AudioSource>();
        audio_forte1 = gameObject.AddComponent<AudioSource>();

        audio_soft2 = gameObject.AddComponent<AudioSource>();
        audio_med2 = gameObject.AddComponent<AudioSource>();
        audio_forte2 = gameObject.AddComponent<AudioSource>();

        audio_solo1 = gameObject.AddComponent<AudioSource>();
        audio_solo2 = gameObject.AddComponent<AudioSource>();

        audio_end = gameObject.AddComponent<AudioSource>();

        // Paths are relative to a Resources folder. Rock_Play and the Set*End methods index these
        // arrays, so each folder needs clips; the forte end folder is read at positions 0 to 5.
        AudioArray_soft = Resources.LoadAll("rock_B_135/soft", typeof(AudioClip));
        AudioArray_med = Resources.LoadAll("rock_B_135/med", typeof(AudioClip));
        AudioArray_forte = Resources.LoadAll("rock_B_135/forte", typeof(AudioClip));
        AudioArray_end_soft = Resources.LoadAll("rock_B_135/soft_end", typeof(AudioClip));
        AudioArray_end_med = Resources.LoadAll("rock_B_135/med_end", typeof(AudioClip));
        AudioArray_end_forte = Resources.LoadAll("rock_B_135/forte_end", typeof(AudioClip));

        AudioArray_solo = Resources.LoadAll("rock_B_135/solo", typeof(AudioClip));

		AudioArray_demo = Resources.LoadAll("demo", typeof(AudioClip));


        // Must come after the loads above, because it sizes its random picks from the array
        // lengths.
        RandomStructure();

        // FindMatchingGroups returns every group whose path matches, and [0] takes the first, so
        // each name must match at least one group.
        audio_end.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("End")[0];
        audio_soft1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Soft")[0];
        audio_med1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Med")[0];
        audio_forte1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Forte")[0];

        audio_soft2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Soft")[0];
        audio_med2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Med")[0];
        audio_forte2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Forte")[0];

		audio_solo1.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Solo")[0];
        audio_solo2.outputAudioMixerGroup = rock_mixer.FindMatchingGroups("Solo")[0];
   

    }


    void Update () {

        // Enemies are measured first so that SetMood sees this frame's nearest distance.
        if (!stop_music & use_triggers) {
                CheckDistanceToTrigger();
                SetMood();
        }
        // Keeps clearing the requests until StopAll reaches a tick and shuts the music down.
        if (stop_music){
                soft = false; 
                med = false;
                forte = false;
                StopAll();
        }
			
        // Runs before Counter, so it sees in_time from the previous frame's tick.
        SetVolumes();

 
        // With nothing requested, the music winds down on the same phrase positions where
        // Rock_Play would act.
        if((y == 1 || y == 5 || y == 9 || y == 10 || y == 11 || y == 12 || y == 13) && soft == false && med == false && forte == false){
            StopAll();
        }

        if (start){   
			// First frame after a start request: fresh picks, and a first measure scheduled two
			// seconds of DSP time ahead, so the first tick comes about one second from now.
			if(!first_run){
                RandomStructure();
				singleMeasureTime = AudioSettings.dspTime + 2f;
				running = true;   //audio PLAY
				i = 0;
				y = 0;
				}
			first_run = true;
			Counter();
		}
	
        
	}

	/// <summary>
	/// Measure clock driven by audio DSP time. It ticks when dspTime comes within one second of
	/// singleMeasureTime, schedules the next measure and raises in_time. Example: starting at
	/// dspTime 10, singleMeasureTime is 12. The first tick comes once dspTime passes 11 and sets y
	/// to 1, the next is due after 12.78, and on the following frame Rock_Play starts the first
	/// loop.
	/// </summary>
	public void Counter(){

		if(!running){
			return;
		}
		
		time = AudioSettings.dspTime;
		
		// Uses in_time from the previous call, so Rock_Play runs one frame after a tick with y
		// already advanced. Position 5 lets a layer change take effect mid-phrase, 9 and 13 start
		// new phrases, and 12 gives a waiting transition one more check.
		if(in_time && (y == 1 || y == 5 || y == 9 || y == 12 || y == 13)){
			Rock_Play();
		}


		if(time + 1 > singleMeasureTime && start){			
			i = i+1;
            y = y+1;
            j = j+1;
            k = k+1;
			
			// Adding to the scheduled time, rather than restarting from now, keeps measures from
			// drifting with frame timing.
			singleMeasureTime += (60f / bpm) * beatsPerMeasure;
			in_time = true;
		}
		else{
			in_time = false;
		}
	}


   
	/// <summary>
	/// Handles the requested layer: marks it playing, ends or leaves the previous layer, and starts
	/// a new random loop when y is 1. That happens every eight measures while a layer holds,
	/// because 9 folds back to 1.
	/// </summary>
	public void Rock_Play(){

        // Same as y == 9 || y == 13: both close a phrase, so playback restarts at position 1.
        if((y == 5 || y == 9 || y == 13) && (y == 9 || y == 13)){
            y = 1;
        }

      if(soft){
            // Dropping from forte or med plays that layer's end clip and moves y past the phrase,
            // to 10 after forte or 11 after med. The soft loop then starts when y reaches 13 and
            // folds to 1, three or two measures later.
            if(forte_isPlaying){
                SetForteEnd();
                y = 10;
            }
            if(med_isPlaying){
                SetMedEnd();
      
                y = 11;
            }
           
            med_isPlaying = false;
            forte_isPlaying = false;
            soft_isPlaying = true;

            if(y == 1 || y == 9){
               RandomStructure();

                switch_audio_source = !switch_audio_source;
                if (switch_audio_source)
                {
                audio_soft1.clip = AudioArray_soft[random_soft] as AudioClip;
                audio_soft1.Play();
                }
                if (!switch_audio_source)
                {
                audio_soft2.clip = AudioArray_soft[random_soft] as AudioClip;
                audio_soft2.Play();
                }
               
            }
        }

        if (med)
        {
            // Unlike the soft branch, med starts at once: after the forte end clip, or straight
            // away when coming from soft.
            if (forte_isPlaying)
            {
                SetForteEnd();
                y = 1;
            }
            if (soft_isPlaying)
            {
                y = 1;
            }
           
            soft_isPlaying = false;
            forte_isPlaying = false;
            med_isPlaying = true;

            if(y == 1 || y == 9){
                RandomStructure();

                switch_audio_source = !switch_audio_source;
                if (switch_audio_source)
                {
                audio_med1.clip = AudioArray_med[random_med] as AudioClip;
                audio_med1.Play();
                }
                if (!switch_audio_source)
                {
                audio_med2.clip = AudioArray_med[random_med] as AudioClip;
                audio_med2.Play();
                }
               
            }
        }

        if (forte)
        {
            // Forte starts at once when leaving soft or med, with no end clip; SetVolumes fades
            // out the old layer.
            if (soft_isPlaying)
            {
                y = 1;
            }
            if (med_isPlaying)
            {
                y = 1;
            }
           
            med_isPlaying = false;
            soft_isPlaying = false;
            forte_isPlaying = true;

            if(y == 1 || y == 9){

                // During a long solo the current picks are kept, so PlayLongSolo replays the same
                // forte loop and melody.
                if (!play_long_solo)
                {
                    RandomStructure();
                }
                if (!play_long_solo)
                {

                    switch_audio_source = !switch_audio_source;
                    if (switch_audio_source)
                    {
                        audio_forte1.clip = AudioArray_forte[random_forte] as AudioClip;
                        audio_forte1.Play();
                    }
                    if (!switch_audio_source)
                    {
                        audio_forte2.clip = AudioArray_forte[random_forte] as AudioClip;
                        audio_forte2.Play();
                    }

                    // Plays a solo only on phrases where play_solo is set, on the solo source that
                    // matches the forte source just used.
                    PlaySolo();
                }
                else
                {

                    PlayLongSolo();
                }

            }
        }

		
		// j is only checked here, so demo volume changes on the first measure where Rock_Play runs
		// once j has reached 8.
		if(j >= 8){
            if (soft) {
                audio_demo.volume = .3f;
            }
            if (med) {
                audio_demo.volume = .5f;
            }
            if (forte) {
                audio_demo.volume = .9f;
            }

            j = 0;
        }
		 
	}


    //------------------------------------------
    //
    // Events
    //
    //------------------------------------------
    public void Stop_onClick() {
        // Update then clears the requests and calls StopAll each frame until the tick on which
        // everything stops.
        reset = true;
        stop_music = true;
    }

	public void Soft_onClick(){
        // Each handler sets exactly one layer and clears stop_music; the audible switch waits for
        // Rock_Play at the next phrase position.
        start = true;
        stop_music = false;
        soft = true;
        med = false;
        forte = false;
    }
	
	public void Med_onClick(){
        start = true;
        stop_music = false;
        med = true;
        soft = false;
        forte = false;
    }
	
	public void Forte_onClick(){
        start = true;
        stop_music = false;
        forte = true;
        med = false;
        soft = false;
    }



	/// <summary>
	/// Called from Start, from Update on the first run and before each new loop. Random.Range with
	/// ints excludes the upper bound, so every index stays within its array. Forte loops 3 and 4
	/// always get a solo, and melody 3 on a solo phrase becomes a long solo, with play_once armed
	/// for PlayLongSolo.
	/// </summary>
	public void RandomStructure(){ //choose which loops and solos are played


        play_solo = !play_solo;
      
        random_soft = UnityEngine.Random.Range(0, AudioArray_soft.Length);
        random_med = UnityEngine.Random.Range(0, AudioArray_med.Length);
        random_forte = UnityEngine.Random.Range(0, AudioArray_forte.Length);
        random_melody = UnityEngine.Random.Range(0, AudioArray_solo.Length);

        //Forte Variations ' MoreGuitar '
        if(random_forte == 3 || random_forte == 4){
            play_solo = true;
           
        }
        if(random_melody == 3 && play_solo){
            play_long_solo = true;
            play_once = true;
        }
        else{
            play_long_solo = false;
        }
    }

	/// <summary>
	/// Acts only in the frame after a tick, so the music ends on a measure. With nothing requested,
	/// it plays the end clip of the layer that is playing, drops med and forte to -80 dB and stops
	/// them, leaving soft to fade in SetVolumes. It then resets the counters and clock so the next
	/// request starts with the two-second lead-in.
	/// </summary>
	public void StopAll(){

		

        if (in_time){

           
		
			if(soft == false && med == false && forte == false){
               
                if (soft_isPlaying)
                {
                    SetSoftEnd();
           
                    soft_isPlaying = false;
                }
                if (med_isPlaying) {
                    SetMedEnd();
              
                    med_isPlaying = false;
                }
                if (forte_isPlaying) {
                    SetForteEnd(); 
                    forte_isPlaying = false;
                   
                }
				
				audio_med_vol = -80f;
				audio_forte_vol = -80f;
                
				audio_med1.Stop();
                audio_med2.Stop();
				audio_forte1.Stop();
                audio_forte2.Stop();
			}
		

            if (!soft && !med && !forte && !soft_isPlaying && !med_isPlaying && !forte_isPlaying) {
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
	/// The y check repeats the one in Rock_Play, so a call outside a phrase start plays nothing.
	/// </summary>
	public void PlaySolo(){
	
		if(play_solo && (y == 1 || y == 9)){
            if (switch_audio_source)
            {
                audio_solo1.clip = AudioArray_solo[random_melody] as AudioClip;
               audio_solo1.Play();
            }
            if (!switch_audio_source)
            {
                audio_solo2.clip = AudioArray_solo[random_melody] as AudioClip;
                audio_solo2.Play();
            }
			
		}
	
	}


    /// <summary>
    /// Runs for two phrases. The first plays the forte loop, adds the solo on the matching source
    /// and disarms play_once; the second replays the forte loop only and clears play_long_solo, so
    /// the following phrase gets new random picks.
    /// </summary>
    public void PlayLongSolo()
    {
        
        switch_audio_source = !switch_audio_source;
        if (switch_audio_source)
        {
            audio_forte1.clip = AudioArray_forte[random_forte] as AudioClip;
            audio_forte1.Play();
        }
        if (!switch_audio_source)
        {
            audio_forte2.clip = AudioArray_forte[random_forte] as AudioClip;
            audio_forte2.Play();
        }


        if (!play_once) {
            play_long_solo = false;
        }
        if (play_once){
            
            if (switch_audio_source)
            {
                audio_solo1.clip = AudioArray_solo[random_melody] as AudioClip;
                audio_solo1.Play();
            }
            if (!switch_audio_source)
            {
                audio_solo2.clip = AudioArray_solo[random_melody] as AudioClip;
                audio_solo2.Play();
            }

            play_once = false;
        }

    }


//---------------------------------------


    
    public void SetVolumes() {
    
        
        // Current values are pushed first, so the adjustments below reach the mixer on the next
        // frame.
        rock_mixer.SetFloat("Solo", audio_guitar_solo_vol);
        rock_mixer.SetFloat("Soft", audio_soft_vol);
        rock_mixer.SetFloat("Med", audio_med_vol);
        rock_mixer.SetFloat("Forte", audio_forte_vol);
        
		//fallback: nothing requested or playing, fade out solo and soft music
         if (soft == false && med == false && forte == false && soft_isPlaying == false && med_isPlaying == false && forte_isPlaying == false) {

		// At 7 dB/s from 0, the solo passes -40 dB, where its sources stop, after about 5.7
		// seconds.
		if(audio_guitar_solo_vol > -80){
            audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
            }

        if (audio_guitar_solo_vol < -40){
                audio_solo1.Stop();
                audio_solo2.Stop();
            }

         if(soft == false){
                if (audio_soft_vol > -80) {
                    // Forces a 10 dB/s fade, so soft falls from -5 to -80 dB in about 7.5 seconds
                    // before its sources stop.
                    fadeout_main_speed = 10;
                    audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
                }
                else {
                    audio_soft1.Stop();
                    audio_soft2.Stop();

                }
         }      
            
    }

      //soft or med is playing and forte is not requested
        if ((soft_isPlaying == true || med_isPlaying == true) && forte == false) {

            //fadeout solo music
            if (audio_guitar_solo_vol > -80) {
                audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
            }

            if (audio_guitar_solo_vol < -40) {
                audio_solo1.Stop();
                audio_solo2.Stop();
            }
        
            // Forte fades only while soft or med holds, and its sources stop once it reaches -80.
            if (audio_forte_vol > -80) {
                audio_forte_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else {
                audio_forte1.Stop();
                audio_forte2.Stop();

            }
        
        }

        //forte or soft is playing and med is not requested
        if ((forte_isPlaying == true || soft_isPlaying == true) && !med) {
            if (audio_med_vol > -80) {
                audio_med_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else {
                audio_med1.Stop();
                audio_med2.Stop();
            }
        }

        // A forte request restores the solo volume at once; solos are then started only by
        // PlaySolo or PlayLongSolo.
        if (forte && audio_guitar_solo_vol < 0) {
            audio_guitar_solo_vol = 0;
        }

        if ((med_isPlaying == true || forte_isPlaying == true) && !soft) {
            if(audio_soft_vol > -80){
                audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else {
                audio_soft1.Stop();
                audio_soft2.Stop();

            }
        }

        // Soft rises to -5 dB as soon as it is requested, while med and forte jump to 0 only in
        // the frame after a tick.
        if (soft && audio_soft_vol < -5) {
            audio_soft_vol = -5;
        }


        // In the frame after a tick, the layer being left fades at 200 dB/s and a requested med or
        // forte layer is set to full volume.
        if (in_time) {

            //fadeout if another piece is played, fadein fast
            if (soft) {

                if (audio_med_vol > -80) {
                    fadeout_main_speed = 200f;
                }

                if (audio_forte_vol > -80) {
                    fadeout_main_speed = 200f;
                }

            }


            if (med) {

                if (audio_med_vol < 0) {
                    audio_med_vol = 0;
                }

                if (audio_forte_vol > -80) {
                    fadeout_main_speed = 200f;
                }

            }

            if (forte) {

                if (audio_forte_vol < 0) {
                    audio_forte_vol = 0;
                }

                if (audio_med_vol > -80) {
                    fadeout_main_speed = 200f;
                }

            }

            if (soft == false && med == false && forte == false) {

                fadeout_main_speed = 200f;
            }

        }
   

		
	}


	//audio-dependent functions

	public void CheckDistanceToTrigger(){

        // Each distance is tried separately, so an unassigned enemy or Player skips only that
        // entry, and the skipped field keeps its previous value.
        try {
            enemy1 = Vector3.Distance(Player.position, enemy_1.position);
        }
        catch { }
        try {
            enemy2 = Vector3.Distance(Player.position, enemy_2.position);
        }
        catch{ }
        try {
            enemy3 = Vector3.Distance(Player.position, enemy_3.position);
        }
        catch { }
        try {
            enemy4 = Vector3.Distance(Player.position, enemy_4.position);
        }
        catch { }
        try {
            enemy5 = Vector3.Distance(Player.position, enemy_5.position);
        }
        catch { }

        // A zero distance or a missing enemy becomes 5000, so it sorts after real distances; with
        // no enemies at all, nearest_enemy is 5000.
        if(enemy1 == 0 || enemy_1 == null){
            enemy1 = 5000;
        }
        if(enemy2 == 0 || enemy_2 == null){
            enemy2 = 5000;
        }
        if(enemy3 == 0 || enemy_3 == null){
            enemy3 = 5000;
        }
        if(enemy4 == 0 || enemy_4 == null){
            enemy4 = 5000;
        }
        if(enemy5 == 0 || enemy_5 == null){
            enemy5 = 5000;
        }


        // The sort is ascending, so the first element is the nearest.
        float[] array = { enemy1, enemy2, enemy3, enemy4, enemy5 };
        Array.Sort(array);

        nearest_enemy = array[0];
    }


	/// <summary>
	/// Maps nearest_enemy to a requested layer and sets start. Soft and med apply only once
	/// reset_time has dropped below zero, and every forte frame reloads it from reset_timer, so
	/// with reset_timer 5, forte holds about five seconds after the enemy leaves trigger_forte. A
	/// distance exactly equal to either trigger matches no band and leaves the flags unchanged.
	/// </summary>
	public void SetMood(){

        //nearest enemy is really far away

        if (nearest_enemy > trigger_med) {

            if (!start) {
                start = true;
            }
       
            if (reset_time >= 0) {
                reset_time -= Time.deltaTime;
            }
            if (reset_time < 0) {
                soft = true;
                med = false;
                forte = false;
            }
        }


        //nearest enemy is close, start faster music
        if (nearest_enemy < trigger_med && nearest_enemy > trigger_forte) {

            if (!start) {
                start = true;
            }
            if (reset_time >= 0) {
                reset_time -= Time.deltaTime;
            }
            if (reset_time < 0) {
                soft = false;
                med = true;
                forte = false;
            }
        }

        //super close to the enemy, really fast music
        if (nearest_enemy < trigger_forte) {

            if (!start) {
                start = true;
            }
            reset_time = reset_timer;
            soft = false;
            med = false;
            forte = true;

        }		

	}

    /// <summary>
    /// Maps the forte loop index to its end clip: 0→0, 1→1, 2 and 7→2, 3 and 4→3, 5→4, 6→5; any
    /// other index keeps audio_end's previous clip. Setting y to 1 restarts the phrase, though
    /// callers may overwrite it afterwards.
    /// </summary>
    public void SetForteEnd() {

        if (random_forte == 0) {
            audio_end.clip = AudioArray_end_forte[0] as AudioClip;
        }
        if (random_forte == 1) {
            audio_end.clip = AudioArray_end_forte[1] as AudioClip;
        }
        if (random_forte == 2 || random_forte == 7) {
            audio_end.clip = AudioArray_end_forte[2] as AudioClip;
        }
        if (random_forte == 3 || random_forte == 4) {
            audio_end.clip = AudioArray_end_forte[3] as AudioClip;
        }
        if (random_forte == 5) {
            audio_end.clip = AudioArray_end_forte[4] as AudioClip;
        }
        if (random_forte == 6) {
            audio_end.clip = AudioArray_end_forte[5] as AudioClip;
        }


        audio_end.PlayOneShot(audio_end.clip, 1);
        y = 1;
    }

    public void SetMedEnd() {
		
        // Med loops 2 and 3 have their own end clips, and every other index uses end clip 0.
        if (random_med == 2) {
            audio_end.clip = AudioArray_end_med[1] as AudioClip;
        }
        if (random_med == 3) {
            audio_end.clip = AudioArray_end_med[2] as AudioClip;
        }
        if (random_med != 2 && random_med != 3) {
            audio_end.clip = AudioArray_end_med[0] as AudioClip;
        }
        


        audio_end.PlayOneShot(audio_end.clip, 1);
        y = 1;
    }

    public void SetSoftEnd() {

        // For soft loop 4, audio_end's previous clip stays in place.
        if(random_soft != 4) {
            audio_end.clip = AudioArray_end_soft[0] as AudioClip;
        }
        
        

        // PlayOneShot lets the ending overlap whatever audio_end is already playing.
        audio_end.PlayOneShot(audio_end.clip, 1);
        y = 1;
    }
   



}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Drives the mood loops from a dspTime measure clock. Each frame, Update reads distances and sets
/// the mood flags, then sets mixer volumes, then runs Counter to advance measures.
/// </summary>
public class rock_100 : MonoBehaviour
{
    //Audio Mixer Snapshot Control
    public AudioMixer rock_mixer;

    private double singleMeasureTime = 0;     //Time of Measure when measure started.
    private double delayEvent = 0;            //Time of Measure when measure started.
    private bool running = false;             //States when the measure started.
    private int i = 0;                        //Counter for full measure, is increased by 1 at the end of the measure.
    /// <summary>
    /// Rock_Play folds 9 and 13 back to 1, so a new loop normally starts every 8 measures, 8 x 2.4
    /// s = 19.2 s at 100 bpm.
    /// </summary>
    private int y = 0;                        //Counter for phrasing of Music. Resets after 16 measures or wraps around every 4 measures
    private int j = 0;                        //Counter for fading the base song. Resets after every forth measure
    private int k = 0;                        //Counter to continuously count the measures.
    private bool reset = false;               //Resets variables when stop button is pressed. 
    private bool first_run = false;           //Used to see if the game has been running for the first time or not. 
    private double time;                      //current dspTime
    private int loop_length;                  //measure length of current (full) loop
    private bool in_time;                     // is true, when in time in BEATS
   
    
    private bool switch_audio_source;         //Alternates between two audio_sources. Is used to continously switch songs with overlapping reverb. For more infos search fo "Double Buffer" in unity.

    public float reset_time = -0.1f;      //Timed Sing Function will be reseted after this time. Used to reset Audio Sources that are used to pitch song during single play.
    public float reset_timer;             //dont trigger timed sing repeatedly
    public bool stop_music = false;       //Stops Music and fadesout.
    public bool use_triggers = true;      //Kind of "disable script". If this bool is false, song can not be changed by code.
    private bool play_solo;               // Select guitar solo
    
    public Transform enemy_1;
    public Transform enemy_2;
    public Transform enemy_3;
    public Transform enemy_4;
    public Transform enemy_5;
    public Transform Player;

    private float enemy1; //distance to enemy_1
    private float enemy2; //distance to enemy_2
    private float enemy3; //distance to enemy_3
    private float enemy4; //distance to enemy_4
    private float enemy5; //distance to enemy_5

    private float soft_mood = 0;
    private float med_mood = 0;
    private float forte_mood = 0;

    public float trigger_med;       //distance at which med triggers deactivates = resets to Soft Track
    public float trigger_forte;     //Forte triggers when distance < trigger_forte

    public float nearest_enemy;

    //logical help variables for switching songs only at switching points
    private bool soft_trigger;
    private bool med_trigger;
    private bool forte_trigger;

    //Random play. 
    private int random_soft;
    private int random_med;
    private int random_forte;
    private int random_melody;
    private int random_play_melody;
  
    //Instantiate Audio Sources for piece parring during runtime
    AudioSource audio_soft1;        //Sources for doubling buffer techique.
    AudioSource audio_med1;
    AudioSource audio_forte1;
    AudioSource audio_soft2;
    AudioSource audio_med2;
    AudioSource audio_forte2;
    AudioSource audio_end;  //end sound when switch happended
    AudioSource audio_solo1; //Melody sounds
    AudioSource audio_solo2;

    private float audio_guitar_solo_vol; //set volume on code side and use it on audio mixer side
    private float audio_soft_vol;
    private float audio_med_vol;
    private float audio_forte_vol;

    //Play one song only for testing purposes
    public bool soft = false;
    public bool med = false;
    public bool forte = false;

    //Interruption techique that stops the basic song if leaving forte where a couple songs without base track are played.
    public bool soft_isPlaying = false;
    public bool med_isPlaying = false;
    public bool forte_isPlaying = false;

    //For testing purposes
    public bool start = false;
    AudioSource audio_demo;             //Plays a demo version of Song to show nuances of the music. 

    /// <summary>
    /// At 100 bpm and 4 beats, one measure is 60 / 100 * 4 = 2.4 s.
    /// </summary>
    float bpm = 100f;                   //exact bpm should be bpm 100 according to AudioExport values, but very little drift in bar duration might compromise sync! Fine tunig seems safer.
    int beatsPerMeasure = 4;            //measure = BAR, 1 measure has 4 beats in COMMONTIME.

    //Distance to enemies that determines mood--> sets song to play
    private float soft_distance = 5000;
    private float med_distance = 5000;
    private float forte_distance = 5000;

    //Variables to fade in/out main song and solo/overlay at changing points instead of cross fading;
    public float fadeout_solo_speed = 7;                //in dB
    public float fadein_solo_speed = 30;
    /// <summary>
    /// Overwritten at runtime: 10 during a full stop (0 to -80 dB in 8 s) and 200 on measure frames
    /// (0.4 s).
    /// </summary>
    public float fadeout_main_speed = 0.1f;               // in dB/second
    public float fadein_main_speed = 200;

    //Arrays for storing Audiofiles
    Object[] AudioArray_soft;
    Object[] AudioArray_med;
    Object[] AudioArray_forte;
    Object[] AudioArray_solo;
    Object[] AudioArray_end_soft;
    Object[] AudioArray_end_med;
    Object[] AudioArray_end_forte;
    Object[] AudioArray_demo;

    // Use this for initialization
    void Start()
    {
        stop_music = false;
        reset_timer = 5;       // reset sound after time in seconds
        first_run = false;
        beatsPerMeasure = 4;
        reset_time = -0.1f; //always start with reset to zero
        i = 0;
        k = 0;
        bpm = 100f;

        //Initialize Audio Sources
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
        //Load Soundfiles

        AudioArray_soft = Resources.LoadAll("rock_100/soft", typeof(AudioClip));
        AudioArray_med = Resources.LoadAll("rock_100/med", typeof(AudioClip));
        AudioArray_forte = Resources.LoadAll("rock_100/forte", typeof(AudioClip));
        AudioArray_end_soft = Resources.LoadAll("rock_100/soft_end", typeof(AudioClip));
        AudioArray_end_med = Resources.LoadAll("rock_100/med_end", typeof(AudioClip));
        AudioArray_end_forte = Resources.LoadAll("rock_100/forte_end", typeof(AudioClip));
        AudioArray_solo = Resources.LoadAll("rock_100/solo", typeof(AudioClip));
        AudioArray_demo = Resources.LoadAll("demo", typeof(AudioClip));

        RandomStructure();

        // Each lookup takes the first matching group and throws if there is none. Both
        // double-buffer sources share a group, so one exposed volume controls both.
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

    // Update is called once per frame
    void Update()
    {
        // stop_music is cleared in Start and by the mood buttons; while it is set, distance no
        // longer changes the mood.
        if (stop_music == false && use_triggers == true) // if not stopped, check for new change triggers and set mood
        {
            CheckDistanceToTrigger();
            SetMood();
        }

        if (stop_music == true) //Stop everything!
        {
            soft = false;
            med = false;
            forte = false;
            StopAll();
        }

        // This runs before Counter, so the in_time it sees comes from the previous frame's measure
        // check.
        SetVolumes();

        //If leaving rock music
        if ((y == 1 || y == 5 || y == 9 || y == 13) && soft == false && med == false && forte == false)
        {
            StopAll();
        }

        //Always play
        if (start)
        {
            if (first_run == false) //first run
            {
                RandomStructure(); //randomizes speeed?, structure easy 0, med 1, hard 2.
                // The first advance comes about one second later, when dspTime + 1 passes this. It
                // moves y from 0 to 1, which starts a loop.
                singleMeasureTime = AudioSettings.dspTime + 2.0; //Prevents resetting the timer. Gives more realibility when switching from single sing to timed sing.   
                running = true;
                i = 0;
                y = 0;
            }
            first_run = true;
            Counter();
        }
    }

    //Counts the measures and adds many counters on top of the main According to the current measure.
    public void Counter()
    {
        if (!running)
        {
            return;
        }

        time = AudioSettings.dspTime;

        // in_time still holds the previous frame's result here. So Rock_Play runs once, on the
        // frame after the counter reached 1, 5, 9 or 13.
        if (in_time == true && (y == 1 || y == 5 || y == 9 || y == 13))
        {
            Rock_Play();
        }

        //add to measure counters and end loop if new start of measure is coming closer than one second.
        //that way we can count additive measures on top of single measures if we use multiple counters.
        if (time + 1.0f > singleMeasureTime && start == true)
        {
            i++;
            y++;
            j++;
            k++;
            singleMeasureTime += (60.0f / bpm) * beatsPerMeasure; //count one bar ahead, that's fixed timing.
            in_time = true;
        }
        else
        {
            in_time = false;
        }
    }

    // Is triggered once per beat by counter. Counts time for phrasing etc.
    public void Rock_Play()
    {
        // Equivalent to y == 9 || y == 13.
        if ((y == 5 || y == 9 || y == 13) && (y == 9 || y == 13))
        {
            y = 1; //reset new phrase
        }

        if (soft) // when distance to nearest enemy farther than trigger_med (is set via inspector)
        {
            //final decay
            if (forte_isPlaying)
            {
                SetForteEnd();
                y = 10; //End sound depending on random sequence
            }

            if (med_isPlaying)
            {
                SetMedEnd();
                y = 11; //End sound depending on random sequence
            }

            med_isPlaying = false;
            forte_isPlaying = false;
            soft_isPlaying = true;

            //Ensures music switching at new phrasing points (Y==1) or new measure (Y==9)
            if (y == 1 || y == 9)
            {
                RandomStructure(); //Play a random structure. If upper is true the lower is false and vice versa.

                // Each new loop goes on the other source, so the previous loop's tail keeps
                // ringing instead of being cut.
                switch_audio_source = !switch_audio_source;

                //plays audio and switches auio source, "double buffering" Technique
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

        if (med) // when distance to nearest enemy between med and forte trigger; ONLY SOFT_END IF COMING FROM FORTE!
        {
            // Rising to med or forte sets y = 1, so the switch happens at this 4-measure point
            // instead of waiting for the phrase end.
            if (forte_isPlaying)
            {
                SetForteEnd();
                y = 1; //End sound depending on random sequence
            }

            if (soft_isPlaying)
            {
                y = 1;
            }

            soft_isPlaying = false;
            forte_isPlaying = false;
            med_isPlaying = true;

            //Ensures music switching at new phrasing points (Y==1) or new measure (Y==9)
            if (y == 1 || y == 9)
            {
                RandomStructure(); //Play a random structure. If upper is true the lower is false and vice versa.

                switch_audio_source = !switch_audio_source;

                //plays audio and switches auio source, "double buffering" Technique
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

        if (forte)  // when distance to nearest enemy smaller than trigger_forte
        {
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

            //Ensures music switching at new phrasing points (Y==1) or new measure (Y==9)
            if (y == 1 || y == 9)
            {
                RandomStructure(); //Play a random structure. If upper is true the lower is false and vice versa.

                switch_audio_source = !switch_audio_source;

                //plays audio and switches auio source, "double buffering" Technique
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

                // Solos start only with a new forte loop, using the play_solo choice rolled just
                // above.
                PlaySolo();
            }
        }


        //Fade out Loops for Demoplay.
        if (j >= 8)
        {
            if (soft == true)
            {
                audio_demo.volume = 0.3f;
            }
            if (med == true)
            {
                audio_demo.volume = 0.5f;
            }
            if (forte == true)
            {
                audio_demo.volume = 0.9f;
            }
            j = 0;
        }
    }

    //-------------------
    //    S T O P
    //-------------------
    public void Stop_onClick()
    {
        reset = true;
        stop_music = true;
    }

    //-------------------
    //   P L A Y
    //-------------------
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
        // Toggles on every call, so solos alternate across loops unless a forte index from 6 to 9
        // forces it off below.
        play_solo = !play_solo; //Select guitar solo felxible or not

        // The int overload excludes the upper bound, so each index is valid for a non-empty array.
        random_soft = Random.Range(0, AudioArray_soft.Length); //Play an easy or med Arrangement depedning on the flag given via random_complexity; replacement = true;
        random_med = Random.Range(0, AudioArray_med.Length); //Play an easy or med Arrangement depedning on the flag given via random_complexity; replacement = true;
        random_forte = Random.Range(0, AudioArray_forte.Length); //Play an easy or med Arrangement depedning on the flag given via random_complexity; replacement = true;
        random_melody = Random.Range(0, AudioArray_solo.Length); //Play a melody at med

        if (random_forte == 6 || random_forte == 7 || random_forte == 8 || random_forte == 9)
        {
            play_solo = false; //Select guitar solo felxible or not         
        }

        if ((random_forte == 2 || random_forte == 3) && random_melody == 0) //0 ist melody, please use different melody when playing forte.
        {
            random_melody = 1;
        }
    }

    public void StopAll()
    {
        // Everything here runs only on a measure frame, so stings and stops land on the boundary.
        if (in_time == true)
        {
            if (soft == false && med == false && forte == false) //if button is not pressed
            {
                if (soft_isPlaying)
                {
                    SetSoftEnd();
                    soft_isPlaying = false;
                }
                if (med_isPlaying)
                {
                    SetMedEnd();
                    med_isPlaying = false;
                }
                if (forte_isPlaying)
                {
                    SetForteEnd();
                    forte_isPlaying = false;
                }

                // Med and forte are cut at once; soft is left to fade in SetVolumes.
                audio_forte_vol = -80;
                audio_med_vol = -80;
                audio_med1.Stop();
                audio_med2.Stop();
                audio_forte1.Stop();
                audio_forte2.Stop();

            }

            // The clock resets only once every loop is marked ended. first_run false makes the
            // next start re-prime singleMeasureTime.
            if (soft == false && med == false && forte == false && soft_isPlaying == false && med_isPlaying == false && forte_isPlaying == false)  //If Perma Stop Request comes or Reset Request comes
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

    public void PlaySolo()
    {
        if (play_solo)
        {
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

    public void SetVolumes()
    {
        //Mixer Vars for Snapshot Control
        rock_mixer.SetFloat("Solo", audio_guitar_solo_vol);
        rock_mixer.SetFloat("Soft", audio_soft_vol);
        rock_mixer.SetFloat("Med", audio_med_vol);
        rock_mixer.SetFloat("Forte", audio_forte_vol);

        // Full stop: soft fades at 10 dB/s, 0 to -80 in 8 s, and its sources stop only after
        // reaching -80.
        if (soft == false && med == false && forte == false && soft_isPlaying == false && med_isPlaying == false && forte_isPlaying == false)
        {
            if (audio_guitar_solo_vol > -80)
            {
                audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
            }

            if (audio_guitar_solo_vol < -40)
            {
                audio_solo1.Stop();
                audio_solo2.Stop();
            }

            if (soft == false)
            {
                if (audio_soft_vol > -80)
                {
                    fadeout_main_speed = 10;
                    audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
                }
                else
                {
                    audio_soft1.Stop();
                    audio_soft2.Stop();
                }
            }
        }

        if ((soft_isPlaying == true || med_isPlaying == true) && forte == false)
        {
            if (audio_guitar_solo_vol > -80)
            {
                audio_guitar_solo_vol -= fadeout_solo_speed * Time.deltaTime;
            }

            if (audio_guitar_solo_vol < -40)
            {
                audio_solo1.Stop();
                audio_solo2.Stop();
            }

            // Fading only lowers the level. The sources stop on a later frame, once the level is
            // at or below -80.
            if (audio_forte_vol > -80)
            {
                audio_forte_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else
            {
                audio_forte1.Stop();
                audio_forte2.Stop();
            }
        }

        if ((forte_isPlaying == true || soft_isPlaying == true) && med == false)
        {
            if (audio_med_vol > -80)
            {
                audio_med_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else
            {
                audio_med1.Stop();
                audio_med2.Stop();
            }
        }

        // Raising a mood is a jump to 0 dB, not a fade. Solo and soft jump on any frame, med and
        // forte only on measure frames.
        if (forte == true && audio_guitar_solo_vol < 0)
        {
            audio_guitar_solo_vol = 0;
        }

        if ((med_isPlaying == true || forte_isPlaying == true) && soft == false)
        {
            if (audio_soft_vol > -80)
            {
                audio_soft_vol -= fadeout_main_speed * Time.deltaTime;
            }
            else
            {
                audio_soft1.Stop();
                audio_soft2.Stop();
            }
        }

        if (soft == true && audio_soft_vol < 0)
        {
            audio_soft_vol = 0;
        }

        // 200 on a measure frame makes the leaving mood fall from 0 to -80 dB in 0.4 s. The speed
        // keeps its last value until set again.
        if (in_time == true)
        {
            if (soft == true)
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

            if (med == true)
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

            if (forte == true)
            {
                if (audio_forte_vol < 0)
                {
                    audio_forte_vol = 0;
                }

                if (audio_med_vol > -80)
                {
                    fadeout_main_speed = 200; //new end sounds have fade on own, but take care of low volumes
                }
            }

            if (soft == false && med == false && forte == false)
            {
                fadeout_main_speed = 200;
            }

        }
    }

    public void CheckDistanceToTrigger()
    {
        //Tryout to find missing enemies
        try
        {
            enemy1 = Vector3.Distance(Player.position, enemy_1.position);
        }
        catch { }

        try
        {
            enemy2 = Vector3.Distance(Player.position, enemy_2.position);
        }
        catch { }

        try
        {
            enemy3 = Vector3.Distance(Player.position, enemy_3.position);
        }
        catch { }

        try
        {
            enemy4 = Vector3.Distance(Player.position, enemy_4.position);
        }
        catch { }

        try
        {
            enemy5 = Vector3.Distance(Player.position, enemy_5.position);
        }
        catch { }



        //compare enemies if destroyed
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

        //Get Distance for mood, this can also be changed to global distance variables if called more often.
        float[] distance = { enemy1, enemy2, enemy3, enemy4, enemy5 };
        System.Array.Sort(distance);
        nearest_enemy = distance[0];
    }

    public void SetMood()
    {

        // A distance exactly equal to a trigger matches no band and keeps the current flags.
        // trigger_forte must be below trigger_med for the med band to exist.
        if (nearest_enemy > trigger_med) //easy when enemies outside medium distance
        {
            if (!start)
            {
                start = true;
            }
            // reset_time starts at -0.1, so the first soft or med choice applies at once.
            if (reset_time >= 0) //fluent countdown - resetted by external if event
            {
                reset_time -= Time.deltaTime;
            }
            if (reset_time < 0) //trigger at reset time
            {
                soft = true;
                med = false;
                forte = false;
            }
            //easy--> listen to triggers and ResetTimer exists since we are referring to time.
        }

        if (nearest_enemy < trigger_med && nearest_enemy > trigger_forte) //medium when enemies are between outer and inner
        {
            if (!start)
            {
                start = true;
            }
            if (reset_time >= 0) //fluent countdown - resetted by external if event
            {
                reset_time -= Time.deltaTime;
            }
            if (reset_time < 0) //trigger at reset time
            {
                soft = false;
                med = true;
                forte = false;
            }
        }

        if (nearest_enemy < trigger_forte) //Hard on close distance
        {
            if (!start)
            {
                start = true;
            }
            // Holds the timer at reset_timer (5 s from Start) while in forte range. After leaving,
            // forte stays until that countdown passes zero.
            reset_time = reset_timer; //permanently reset timer so it will be triggered as soon as condition fails
            soft = false;
            med = false;
            forte = true;
        }
    }

    public void SetForteEnd()
    {
        // The sting follows the forte index rolled when the current loop began. Indices outside
        // these sets keep the previous clip. The folder needs at least three end clips.
        if (random_forte == 0 || random_forte == 1 || random_forte == 2 || random_forte == 3 || random_forte == 4 || random_forte == 5 || random_forte == 9)
        {
            audio_end.clip = AudioArray_end_forte[0] as AudioClip;
        }

        if (random_forte == 6 || random_forte == 7)
        {
            audio_end.clip = AudioArray_end_forte[1] as AudioClip;
        }

        if (random_forte == 8)
        {
            audio_end.clip = AudioArray_end_forte[2] as AudioClip;
        }

        audio_end.PlayOneShot(audio_end.clip, 1f);
        // Every sting resets y to 1, but callers may overwrite it right after.
        y = 1;
    }

    public void SetMedEnd()
    {
        // Med indices 0 to 4 map onto four end clips; a higher index keeps the previous clip.
        if (random_med == 0)
        {
            audio_end.clip = AudioArray_end_med[0] as AudioClip;
        }

        if (random_med == 1)
        {
            audio_end.clip = AudioArray_end_med[1] as AudioClip;
        }

        if (random_med == 2)
        {
            audio_end.clip = AudioArray_end_med[2] as AudioClip;
        }

        if (random_med == 3 || random_med == 4)
        {
            audio_end.clip = AudioArray_end_med[3] as AudioClip;
        }


        audio_end.PlayOneShot(audio_end.clip, 1f);
        y = 1;
    }

    public void SetSoftEnd()
    {
        // Soft indices 0 to 4 map onto three end clips, played at 0.6 volume scale.
        if (random_soft == 0 || random_soft == 1 || random_soft == 4)
        {
            audio_end.clip = AudioArray_end_soft[0] as AudioClip;
        }

        if (random_soft == 2)
        {
            audio_end.clip = AudioArray_end_soft[1] as AudioClip;
        }

        if (random_soft == 3)
        {
            audio_end.clip = AudioArray_end_soft[2] as AudioClip;
        }


        audio_end.PlayOneShot(audio_end.clip, 0.6f);
        y = 1;
    }
}

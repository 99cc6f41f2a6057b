using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 150-bpm drum loops on a dspTime measure clock, driven by MusicManager's flags: one tempo flag
/// (normal, fast, slow) picks the loop set, the intensity flags (ambiant, softer, soft, med, forte)
/// pick the layers. New loops start every 4 measures; layers switched off fade out.
/// </summary>
public class drums_script_150 : MonoBehaviour
{
	//Audio Mixer with one group per layer: Ambiant, Soft, Softer, Med, Forte
	public AudioMixer drums_mixer;

	//Tempo
	public bool normal = false;
	public bool fast = false;
	public bool slow = false;

	//Intensity layers
	public bool ambiant = false;
	public bool softer = false;
	public bool soft = false;
	public bool med = false;
	public bool forte = false;

	public bool start = false;
	public bool reset = false;            //Stops the clock; all layers fade out.

	public float fadeout_speed = 0.5f;    //volume per second

	private double singleMeasureTime = 0; //dspTime at which the next measure is counted.
	private bool running = false;
	private bool in_time;                 //true on the frame after a measure was counted
	private int y = 0;                    //Measure in the phrase, 1 to 4; a new loop starts at 1.
	private bool switch_audio_source;     //Alternates the two sources of each layer ("double buffer").

	/// <summary>
	/// At 150 bpm and 4 beats, one measure is 60 / 150 * 4 = 1.6 s, a loop of 4 measures 6.4 s.
	/// </summary>
	float bpm = 150f;
	int beatsPerMeasure = 4;

	static readonly string[] tempos = { "normal", "fast", "slow" };
	static readonly string[] layers = { "Ambiant", "Soft", "Softer", "Med", "Forte" };

	//Loops per tempo and layer, loaded from Resources/drums_150/<tempo>/<layer>
	Object[,][] AudioArray = new Object[3, 5][];
	AudioSource[] audio1 = new AudioSource[5];
	AudioSource[] audio2 = new AudioSource[5];

	void Start()
	{
		for (int l = 0; l < layers.Length; l++)
		{
			audio1[l] = gameObject.AddComponent<AudioSource>();
			audio2[l] = gameObject.AddComponent<AudioSource>();
			if (drums_mixer)
			{
				audio1[l].outputAudioMixerGroup = drums_mixer.FindMatchingGroups(layers[l])[0];
				audio2[l].outputAudioMixerGroup = audio1[l].outputAudioMixerGroup;
			}
			for (int t = 0; t < tempos.Length; t++)
				AudioArray[t, l] = Resources.LoadAll("drums_150/" + tempos[t] + "/" + layers[l].ToLower(), typeof(AudioClip));
		}
	}

	void Update()
	{
		if (reset)
			StopAll();

		if (start)
		{
			if (!running)
			{
				// The first measure is counted two seconds from now.
				singleMeasureTime = AudioSettings.dspTime + 2.0;
				running = true;
				y = 0;
			}
			Counter();
		}

		SetVolumes();
	}

	// In the order of layers; "Soft" comes before "Softer" so its group lookup does not find "Softer".
	bool[] Layers()
	{
		return new bool[] { ambiant, soft, softer, med, forte };
	}

	public void Counter()
	{
		if (in_time && y == 1)
			Drums_Play();

		if (AudioSettings.dspTime + 1.0 > singleMeasureTime)
		{
			y = y % 4 + 1;
			singleMeasureTime += (60.0f / bpm) * beatsPerMeasure;
			in_time = true;
		}
		else
		{
			in_time = false;
		}
	}

	public void Drums_Play()
	{
		int t = fast ? 1 : (slow ? 2 : 0);
		bool[] on = Layers();
		switch_audio_source = !switch_audio_source;

		for (int l = 0; l < on.Length; l++)
		{
			if (on[l] && AudioArray[t, l].Length > 0)
			{
				AudioSource source = switch_audio_source ? audio1[l] : audio2[l];
				source.clip = AudioArray[t, l][Random.Range(0, AudioArray[t, l].Length)] as AudioClip;
				source.volume = 1f;
				source.Play();
			}
		}
	}

	public void SetVolumes()
	{
		bool[] on = Layers();
		for (int l = 0; l < on.Length; l++)
		{
			if (!running || !on[l])
			{
				Fade(audio1[l]);
				Fade(audio2[l]);
			}
		}
	}

	void Fade(AudioSource source)
	{
		if (!source.isPlaying)
			return;

		source.volume = Mathf.MoveTowards(source.volume, 0f, fadeout_speed * Time.deltaTime);
		if (source.volume == 0f)
			source.Stop();
	}

	public void StopAll()
	{
		reset = false;
		start = false;
		running = false;
		in_time = false;
		y = 0;
		singleMeasureTime = 0;
	}
}

/*
 * Maps a level number and a mood to one of four music players and three or more of its own
 * AudioSources. ActivateMood sets a player's public intensity flags and its start or stop_music
 * flags, and it starts FadeSource coroutines that cross-fade the AudioSources in selfSources.
 * FadeSource instances share the fadeTargets dictionary, so a later fade on a source ends an
 * earlier one. StopMusic stops drums, rockSlow and rockFast through their flags and fades every
 * own source to silence. Level scripts reach the manager through the static instance, which Awake
 * assigns, so calls before that Awake find it unset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

    /// <summary>
    /// Each player is controlled only by writing its public bool fields; which one a call touches
    /// depends on the level number alone.
    /// </summary>
    public drums_script_150 drums;
    public rock_B_135 rockSlow;
    public rock_180 rockFast;
    public rock_120 rockMedium;
    /// <summary>
    /// Holds the most recently awakened manager, so with two in a scene the later Awake wins.
    /// </summary>
    public static MusicManager instance;
    /// <summary>
    /// Indexed directly by ActivateMood: levels 6, 7 and 9 use entries 0 and 1, and level 8 uses 0,
    /// 1 and 2, so level 8 needs at least three entries.
    /// </summary>
    public AudioSource[] selfSources;
    // The volume each own source was last asked to fade to; an older fade on it stops there.
    Dictionary<AudioSource, float> fadeTargets = new Dictionary<AudioSource, float>();

    void Awake(){
        instance = this;
    }

    /// <summary>
    /// Works as a two-level switch, first on level and then on mood; a level with no case (such as
    /// 10) or a mood with no case in that level changes nothing, though most drum and rock levels
    /// still set start afterwards.
    /// </summary>
    public void ActivateMood(MusicMood mood, int level){
        switch (level){
            //Заводская
            case 1:
                // Each mood sets normal plus exactly one of ambiant, softer or soft and clears the
                // other flags. For example, Tension on level 1 leaves normal and softer true and
                // the rest false.
                switch (mood){
                    case MusicMood.Calm:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = true;
                        drums.softer = false;
                        drums.soft = false;
                        drums.med = false;
                        drums.forte = false;
                        break;
                    case MusicMood.Tension:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = false;
                        drums.softer = true;
                        drums.soft = false;
                        drums.med = false;
                        drums.forte = false;
                        break;
                    case MusicMood.Battle:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = false;
                        drums.softer = false;
                        drums.soft = true;
                        drums.med = false;
                        drums.forte = false;
                        break;
                }
                // The guard only writes when start is false, so start is true after any call for
                // this level, whatever the mood.
                if (!drums.start) {
                    drums.start = true;
                }
                break;
            //Канализация
            case 2:
            case 3:
                // Same mapping as level 1 except Battle, which selects med instead of soft.
                switch (mood){
                    case MusicMood.Calm:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = true;
                        drums.softer = false;
                        drums.soft = false;
                        drums.med = false;
                        drums.forte = false;
                        break;
                    case MusicMood.Tension:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = false;
                        drums.softer = true;
                        drums.soft = false;
                        drums.med = false;
                        drums.forte = false;
                        break;
                    case MusicMood.Battle:
                        drums.normal = true;
                        drums.fast = false;
                        drums.slow = false;
                        drums.ambiant = false;
                        drums.softer = false;
                        drums.soft = false;
                        drums.med = true;
                        drums.forte = false;
                        break;
                }
                if (!drums.start) {
                    drums.start = true;
                }
                break;
            //Тюрьма
            case 4:
            case 12:
                // Exactly one of soft, med and forte is left true for the three listed moods; any
                // other mood leaves the flags as they were but still sets start.
                switch (mood) {
                    case MusicMood.Calm:
                        rockSlow.soft = true;
                        rockSlow.med = false;
                        rockSlow.forte = false;
                        break;
                    case MusicMood.Tension:
                        rockSlow.soft = false;
                        rockSlow.med = true;
                        rockSlow.forte = false;
                        break;
                    case MusicMood.Battle:
                        rockSlow.soft = false;
                        rockSlow.med = false;
                        rockSlow.forte = true;
                        break;
                }
                if (!rockSlow.start)
                {
                    rockSlow.start = true;
                }
                break;
            //Канализация2
            case 5:
            case 13:
            case 14:
                // Same three-flag pattern as rockSlow, but on rockFast, for three level numbers.
                switch (mood)
                {
                    case MusicMood.Calm:
                        rockFast.soft = true;
                        rockFast.med = false;
                        rockFast.forte = false;
                        break;
                    case MusicMood.Tension:
                        rockFast.soft = false;
                        rockFast.med = true;
                        rockFast.forte = false;
                        break;
                    case MusicMood.Battle:
                        rockFast.soft = false;
                        rockFast.med = false;
                        rockFast.forte = true;
                        break;
                }
                if (!rockFast.start)
                {
                    rockFast.start = true;
                }
                break;
            //Водопад
            case 6:
                // Calm, Tension and Battle drive rockFast and fade own sources 0 and 1 out;
                // clearing stop_music on start lets a player stopped by the Boss branch resume.
                switch (mood) {
                    case MusicMood.Calm:
                        rockFast.soft = true;
                        rockFast.med = false;
                        rockFast.forte = false;
                        if (!rockFast.start) {
                            rockFast.start = true;
                            rockFast.stop_music = false;
                        }
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        break;
                    case MusicMood.Tension:
                        rockFast.soft = false;
                        rockFast.med = true;
                        rockFast.forte = false;
                        if (!rockFast.start) {
                            rockFast.start = true;
                            rockFast.stop_music = false;
                        }
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        break;
                    case MusicMood.Battle:
                        rockFast.soft = false;
                        rockFast.med = false;
                        rockFast.forte = true;
                        if (!rockFast.start) {
                            rockFast.start = true;
                            rockFast.stop_music = false;
                        }
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        break;
                    // Horror leaves both the player and the own sources unchanged on this level.
                    case MusicMood.Horror:
                        break;
                    // Boss clears every rockFast flag and fades source 0 in to 0.8; source 1 is
                    // not touched here, so a fade running on it keeps going.
                    case MusicMood.Boss:
                        rockFast.soft = false;
                        rockFast.med = false;
                        rockFast.forte = false;
                        rockFast.start = false;
                        rockFast.stop_music = true;
                        StartCoroutine(FadeSource(selfSources[0], 0.8f, true));
                        break;
                }
                break;
            //Бункер   
            case 7:
                // Calm and Battle cross-fade sources 0 and 1 against each other; Tension has no
                // case here and changes nothing.
                switch (mood){
                    case MusicMood.Calm:
                        StartCoroutine(FadeSource(selfSources[0], 0.8f, true));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        break;
                    case MusicMood.Battle:
                        StartCoroutine(FadeSource(selfSources[1], 0.8f, true));
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        break;
                }
                break;
            //Лаборатория
            case 8:
                // Each mood leaves exactly one of sources 0, 1 and 2 rising to 0.8 and fades the
                // other two out.
                switch (mood){
                    case MusicMood.Calm:
                        StartCoroutine(FadeSource(selfSources[0], 0.8f, true));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        StartCoroutine(FadeSource(selfSources[2], 0f, false));
                        break;
                    case MusicMood.Tension:
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        StartCoroutine(FadeSource(selfSources[1], 0.8f, true));
                        StartCoroutine(FadeSource(selfSources[2], 0f, false));
                        break;
                    case MusicMood.Battle:
                        StartCoroutine(FadeSource(selfSources[2], 0.8f, true));
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        StartCoroutine(FadeSource(selfSources[1], 0f, false));
                        break;
                }
                break;
                //Автомойка
            case 9:
                // Only Calm and Battle have cases; Battle fades source 0 back out while rockFast
                // plays at forte.
                switch (mood) {
                    case MusicMood.Calm:
                        // rockFast stops on its next measure, with its ending, as source 0 fades in.
                        rockFast.stop_music = true;
                        StartCoroutine(FadeSource(selfSources[0], 0.8f, true));
                        break;
                    case MusicMood.Battle:
                        rockFast.soft = false;
                        rockFast.med = false;
                        rockFast.forte = true;
                        // Calm sets stop_music without clearing start, so start alone cannot tell
                        // whether the player is stopped; checking stop_music too lets Battle
                        // resume it.
                        if (!rockFast.start || rockFast.stop_music) {
                            rockFast.start = true;
                            rockFast.stop_music = false;
                        }
                        StartCoroutine(FadeSource(selfSources[0], 0f, false));
                        break;
                }
                break;
            //Стройка
            case 11:
                // rockMedium uses the same soft, med and forte pattern, and start only switches on
                // with stop_music cleared.
                switch (mood)
                {
                    case MusicMood.Calm:
                        rockMedium.soft = true;
                        rockMedium.med = false;
                        rockMedium.forte = false;
                        if (!rockMedium.start)
                        {
                            rockMedium.start = true;
                            rockMedium.stop_music = false;
                        }
                        break;
                    case MusicMood.Tension:
                        rockMedium.soft = false;
                        rockMedium.med = true;
                        rockMedium.forte = false;
                        if (!rockMedium.start)
                        {
                            rockMedium.start = true;
                            rockMedium.stop_music = false;
                        }
                        break;
                    case MusicMood.Battle:
                        rockMedium.soft = false;
                        rockMedium.med = false;
                        rockMedium.forte = true;
                        if (!rockMedium.start)
                        {
                            rockMedium.start = true;
                            rockMedium.stop_music = false;
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The if checks use Unity's object bool test, so an unassigned or destroyed player is skipped;
    /// rockMedium is not touched here.
    /// </summary>
    public void StopMusic()
    {
        if (drums) {
            drums.reset = true;
            drums.start = false;
        }
        if (rockSlow){
            rockSlow.stop_music = true;
			rockSlow.start = false;
        }
        if (rockFast){
            rockFast.stop_music = true;
			rockFast.start = false;
        }

        // Every own source is faded to 0 and then stopped, unless a later fade on it takes over
        // first.
        for (int i = 0; i < selfSources.Length; i++){
            StartCoroutine(FadeSource(selfSources[i], 0f, false));
        }
    }

    /// <summary>
    /// Volume moves at 1 unit per second, so fading from 0.8 down to 0 takes about 0.8 s. The loop
    /// waits for an exact match, which MoveTowards reaches when it clamps. A fade started on a
    /// source towards another volume takes over from the one already running there.
    /// </summary>
    IEnumerator FadeSource(AudioSource source, float volume, bool isStart){
        // The target is written before Play, so any fade already running on this source sees the
        // change on its next check and exits without stopping the source.
        fadeTargets[source] = volume;
        if (isStart){
            source.Play();
        }
        // The loop also exits when a newer call has stored a different target; at 1 unit per
        // second a fade from 0.3 to 0.8 takes about 0.5 s, one step per frame.
        while (source.volume != volume && fadeTargets[source] == volume){
            source.volume = Mathf.MoveTowards(source.volume, volume, (1f) * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        // Stop runs only for fade-outs that still own the source, so an interrupted fade-out
        // cannot silence a source that a fade-in has just started.
        if (!isStart && fadeTargets[source] == volume){
            source.Stop();
        }
    }

    #region Музыка для выживания

    /// <summary>
    /// Picks one drum setting by wave: below 4 ambiant, 4 to 9 soft, 10 to 19 med, 20 to 29 forte,
    /// 30 and up the last setting. For example, wave 15 passes the first two tests and stops at
    /// med. It never sets drums.start.
    /// </summary>
    public void ActivateSurvivalMood(int wave)
    {
        if (wave < 4)
        {
            drums.normal = true;
            drums.fast = false;
            drums.slow = false;
            drums.ambiant = true;
            drums.softer = false;
            drums.soft = false;
            drums.med = false;
            drums.forte = false;
            return;
        }
        if (wave < 10)
        {
            drums.normal = true;
            drums.fast = false;
            drums.slow = false;
            drums.ambiant = false;
            drums.softer = false;
            drums.soft = true;
            drums.med = false;
            drums.forte = false;
            return;
        }
        if (wave < 20)
        {
            drums.normal = true;
            drums.fast = false;
            drums.slow = false;
            drums.ambiant = false;
            drums.softer = false;
            drums.soft = false;
            drums.med = true;
            drums.forte = false;
            return;
        }
        if (wave < 30)
        {
            drums.normal = true;
            drums.fast = false;
            drums.slow = false;
            drums.ambiant = false;
            drums.softer = false;
            drums.soft = false;
            drums.med = false;
            drums.forte = true;
            return;
        }
        // From wave 30 on normal is cleared and fast, ambiant and forte are all left true at once.
        drums.normal = false;
        drums.fast = true;
        drums.slow = false;
        drums.ambiant = true;
        drums.softer = false;
        drums.soft = false;
        drums.med = false;
        drums.forte = true;
    }
    #endregion
}

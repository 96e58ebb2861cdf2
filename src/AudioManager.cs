/*
 * Plays all game audio through four AudioSource components: looping music, voice and cheering
 * clips, and one-shot effects and ball sounds. One instance is found lazily through Instance, kept
 * across scenes in Start and cleared in OnDestroy, and its volumes are set in Awake from the
 * profile's toggles. Voice playback is gated by audioPlaying, which the voice play methods set and
 * their coroutines clear once VoiceAudioSource goes silent. Named helpers fetch clips from
 * MyAssetManager and pass them to these play methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    // Audio players components.
    public AudioSource MusicAudioSource;
    public AudioSource VoiceAudioSource;
    public AudioSource SoundEffectAudioSource;
    public AudioSource BallAudioSource;

    private static AudioManager _instance;
    public static AudioManager Instance {
        get {
            return _instance ?? (_instance = FindObjectOfType<AudioManager>());
            
        }
        set {
            _instance = value;
        }
    }

    public void Music (bool on) {
        MusicAudioSource.volume = on ? 1 : 0;
    }
    /// <summary>
    /// Each source gets a fixed level when on (voice 0.5, effects 0.2, ball 0.5); off mutes all
    /// three without stopping them.
    /// </summary>
    public void Sound(bool on) {
        VoiceAudioSource.volume = on ? 0.5f : 0;
        SoundEffectAudioSource.volume = on ? 0.2f : 0;
        BallAudioSource.volume = on ? 0.5f : 0;
    }
    /// <summary>
    /// Persists the object that Instance resolves, which need not be this one if several exist.
    /// </summary>
    private void Start() {
        DontDestroyOnLoad(Instance.gameObject);
    }
    void Awake () {
        Sound(PlayerProfile.Instance.SoundOn);
        Music(PlayerProfile.Instance.MusicOn);
    }

    private bool audioPlaying = false;

    public void PlayMusicClip(AudioClip audioClip) {
        if (audioClip == null)
            return;

        MusicAudioSource.Stop();
        MusicAudioSource.clip = audioClip;
        MusicAudioSource.loop = true;
        MusicAudioSource.Play();
    }

    public void StopMusic() {
        MusicAudioSource.Stop();
    }

    public void PlaySound(AudioClip audioClip) {
        if (audioClip == null)
            return;
        SoundEffectAudioSource.PlayOneShot(audioClip);
    }

    public void PlayBallSound(AudioClip audioClip) {
        if (audioClip == null)
            return;
        BallAudioSource.PlayOneShot(audioClip);
    }

    public void StopSounds() {
        SoundEffectAudioSource.Stop();
        BallAudioSource.Stop();
    }

    public bool AudioIsPlaying() {
        return audioPlaying;
    }

	/// <summary>
	/// Refuses, returning false, when a voice clip is flagged and OVERRIDE is false, or when the
	/// clip is null; with OVERRIDE the clip layers over the current one and another watcher
	/// coroutine starts.
	/// </summary>
	public bool PlayAudioClip(AudioClip audioClip, bool OVERRIDE = false)
    {
        if (audioPlaying && !OVERRIDE)
            return false;

        if (audioClip == null)
            return false;

        audioPlaying = true;
        VoiceAudioSource.PlayOneShot(audioClip);
        StartCoroutine(CheckForEndOFClip());
        return true;
    }

    /// <summary>
    /// Clears the flag only once the voice source has nothing playing, so layered one-shots keep it
    /// set until the last one ends.
    /// </summary>
    IEnumerator CheckForEndOFClip()
    {
        while (VoiceAudioSource.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        audioPlaying = false;
    }


    /// <summary>
    /// A null array changes nothing; an empty one sets the flag and the coroutine clears it at
    /// once.
    /// </summary>
    public void PlayAudiClipSequence(AudioClip[] audioClips, bool OVERRIDE = false)
    {
        if (audioPlaying && !OVERRIDE)
            return;

        if (audioClips == null)
            return;

        audioPlaying = true;
        StartCoroutine(PlayAudioSequence(audioClips));
    }

    IEnumerator PlayAudioSequence(AudioClip[] audioClips)
    {
        for (int i = 0; i < audioClips.Length; i++ )
        {
            // A null entry ends the sequence, and later clips are skipped.
            if (audioClips[i] == null)
                break;

            VoiceAudioSource.PlayOneShot(audioClips[i]);

            while (VoiceAudioSource.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        audioPlaying = false;
    }

    public void StopVoiceAudio()
    {
        VoiceAudioSource.Stop();
    }

    public void StopAll()
    {
        StopMusic();
        StopSounds();
        StopVoiceAudio();
    }

    public void PlayBallHitGround()
    {
        PlaySound(MyAssetManager.Instance.BallHitGroundSound);
    }

    public void PlayBallHitBoard()
    {
        PlaySound(MyAssetManager.Instance.BallHitBoardSound);
    }

    public void PlayBallHitRing()
    {
        PlaySound(MyAssetManager.Instance.BallHitRingSound);
    }

    public void PlayScore()
    {
        PlaySound(MyAssetManager.Instance.ScoreSound);
    }

    private int lastindex;
    private int lastPersonindex;

    /// <summary>
    /// personindex must index CheeringSounds. When the same person cheers twice in a row and has
    /// several clips, the draw repeats until it differs from the last one: with 3 clips and last
    /// index 1, draws of 1 retry until 0 or 2 comes up. Both trackers start at 0.
    /// </summary>
    public void PlayCheering(int personindex)
    {

        if (MyAssetManager.Instance.CheeringSounds[personindex].sounds.Length == 0)
            return;
        int i = Random.Range(0, MyAssetManager.Instance.CheeringSounds[personindex].sounds.Length);
        if (personindex == lastPersonindex)
        {
            while (i == lastindex && MyAssetManager.Instance.CheeringSounds[personindex].sounds.Length > 1)
            {
                i = Random.Range(0, MyAssetManager.Instance.CheeringSounds[personindex].sounds.Length);
            }
        }



        lastPersonindex = personindex;
        lastindex = i;
        // Goes through PlayAudioClip without override, so the cheer is dropped while another voice
        // clip plays.
        PlayAudioClip(MyAssetManager.Instance.CheeringSounds[personindex].sounds[i]);

    }

    public void PlayBooing()
    {
        PlayAudioClip(MyAssetManager.Instance.BooingSound);
    }

    public void PlayGameOver()
    {
        PlaySound(MyAssetManager.Instance.GameOverSound);
    }

    public void PlayCoin()
    {
        PlaySound(MyAssetManager.Instance.CoinSound);
    }

    public void PlayBallTapSound()
    {
        PlaySound(MyAssetManager.Instance.BallTapSound);
    }

    public void PlayBallInNetSound()
    {
        PlaySound(MyAssetManager.Instance.InNetSound);
    }

    public void PlayStartGameWhistle()
    {
        PlaySound(MyAssetManager.Instance.StartGameWhistle);
    }

    public void PlayBackgroundMusic() {
        PlayMusicClip(MyAssetManager.Instance.BackgroundMusic);
    }

    public void OnDestroy() {
        _instance = null;
    }
}

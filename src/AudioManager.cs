/*
 * Plays music and sound effects from one object kept across scenes. Menu music and single clips
 * loop on the music source, while an assigned playlist is played clip by clip by a coroutine that
 * fades between them. Each public method that starts a music coroutine first calls
 * StopAllCoroutines, so only one fade or player sequence drives the music volume at a time.
 * Effects use a separate source, mixer levels are set through exposed parameters, and the music
 * mute flag is both applied and written to the saved data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;


public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;
    public AudioMixer audioMixer;

    // DEBUG
    public bool playClip;
    public bool playPlayer;

    // CLIPS
    public AudioClip menuMusic;
    public AudioClip purchaseSound;
    public AudioClip upgradeSound;
    public AudioClip errorSound;

    // SOURCES
    public AudioSource musicAudioSource;
    public AudioSource sfxAudioSource;

    AudioClip[] playList;
    /// <summary>
    /// Assigning a playlist resets to its first clip and starts the player immediately, fading out
    /// whatever music is playing.
    /// </summary>
    public AudioClip[] Playlist { get { return playList; } set { currentClipIndex = 0; playList = value; StartMusicPlayer(false); } }
    SettingsData settingsData;

    int currentClipIndex;
    /// <summary>
    /// Each fade step of 0.1 s changes volume by 0.1 / fadeSpeed, so 3 gives steps of about 0.033
    /// and a full fade of about 3 seconds.
    /// </summary>
    public float fadeSpeed = 3f;            // 1f = 1 second
    public int startFadeBeforeEnd = 4;      // in seconds
    int muteValue = -80;

    void Awake()
    {
        InitInstance();

        // Takes the AudioSource on this GameObject, replacing any music source assigned in the
        // inspector.
        musicAudioSource = GetComponent<AudioSource>();

        PlayMenuMusic();
    }

    void Start()
    {
        // Applies the saved mute flag; MuteMusic also saves it again.
        MuteMusic(globalUIManager.instance.saveData.muteMusic);
    }

    private void Update()
    {
        // Inspector debug switches are reset as soon as they are read, so one tick runs the action
        // once; playClip plays the second playlist clip, so the playlist needs at least two
        // entries.
        if (playClip == true)
        {
            playClip = false;
            StopPlayerAndPlayClip(playList[1]);
        }

        if (playPlayer == true)
        {
            playPlayer = false;
            StartMusicPlayer(false);
        }
    }

    public void PlayMenuMusic()
    {
        StopPlayerAndPlayClip(menuMusic);
    }

    public void PlaySFXSound(AudioClip clip)
    {
        // A single source is used, so a new effect replaces one still playing.
        sfxAudioSource.clip = clip;
        sfxAudioSource.Play();
    }

    public void PlayPurchaseSound()
    {
        PlaySFXSound(purchaseSound);
    }

    public void PlayUpgradeSound()
    {
        PlaySFXSound(upgradeSound);
    }

    public void PlayErrorSound()
    {
        PlaySFXSound(errorSound);
    }

    public void StopPlayer(bool fadeOut)
    {
        // With fadeOut the volume ramps to zero before stopping; without it the source stops and
        // its volume is set to 0 at once.
        if (fadeOut == true)
        {
            StopAllCoroutines();
            StartCoroutine(FadeOut(true));
        }
        else
        {
            musicAudioSource.Stop();
            musicAudioSource.volume = 0f;
        }
    }

    public void StopPlayerAndPlayClip(AudioClip clip)
    {
        StopAllCoroutines();
        StartCoroutine(PlayClip(clip));
    }

    public void StartMusicPlayer(bool onStart)
    {
        // Looping is off because the player coroutine moves to the next clip itself; with an empty
        // playlist, running coroutines are still stopped and nothing new starts.
        musicAudioSource.loop = false;

        StopAllCoroutines();
        if (playList.Length > 0)
        {
            StartCoroutine(MusicPlayer(onStart));
        }
    }

    /// <summary>
    /// Fades out the current music, then fades the clip in with looping on, for menu music and
    /// other single tracks.
    /// </summary>
    public IEnumerator PlayClip(AudioClip clip)
    {
        yield return FadeOut(false);

        musicAudioSource.loop = true;

        yield return FadeIn(clip);
    }

    public IEnumerator MusicPlayer(bool onStart)
    {
        while (true)
        {
            AudioClip clip = playList[currentClipIndex];

            // The index advances before the fades, so it already points at the next clip; with
            // three clips, index 2 wraps to 0.
            if(++currentClipIndex >= playList.Length)
            {
                currentClipIndex = 0;
            }

            // onStart skips only the first fade-out, then is cleared so later clips fade normally.
            if (!onStart)
            {
                // fade out
                yield return StartCoroutine(FadeOut(false));
            }
            else
            {
                // fade out not required
                onStart = false;
            }

            // fade in
            yield return StartCoroutine(FadeIn(clip));

            // After the fade-in, waits so the next fade-out starts before the clip ends: a 180 s
            // clip with startFadeBeforeEnd 4 and fadeSpeed 3 waits 180 - (4 + 6) = 170 s.
            yield return new WaitForSeconds(clip.length - (startFadeBeforeEnd + (fadeSpeed * 2)));
        }
    }

    public IEnumerator FadeOut(bool stopPlayer = false)
    {
        float constant = 0.1f / fadeSpeed;

        // AudioSource volume stays within 0 to 1, so the last step lands on 0 and ends the loop.
        while (musicAudioSource.volume > 0)
        {
            musicAudioSource.volume -= constant;

            yield return new WaitForSeconds(0.1f);
        }

        musicAudioSource.Stop();

        if(stopPlayer == true)
        {
            musicAudioSource.Stop();
        }
        

        yield return null;
    }

    public IEnumerator FadeIn(AudioClip clip)
    {
        musicAudioSource.volume = 0f;
        musicAudioSource.clip = clip;
        musicAudioSource.Play();

        float constant = 0.1f / fadeSpeed;

        while (musicAudioSource.volume < 1)
        {
            musicAudioSource.volume += constant;

            yield return new WaitForSeconds(0.1f);
        }

        // Set to exactly 1 because the last step may overshoot.
        musicAudioSource.volume = 1f;

        yield return null;
    }

    public void SetMasterVolume(float value)
    {
        // Writes to an exposed mixer parameter; the name must match the one exposed on the
        // AudioMixer, as in the two setters below.
        audioMixer.SetFloat("MasterVolume", value);
    }
    
    public void SetMusicVolume(float value)
    {
        audioMixer.SetFloat("MusicVolume", value);
    }
           
    public void SetSFXVolume(float value)
    {
        audioMixer.SetFloat("SFXVolume", value);
    }
        
    public void MuteMusic(bool mute)
    {
        // Applies the flag and persists it at once through globalUIManager.
        musicAudioSource.mute = mute;
        globalUIManager.instance.saveData.muteMusic = mute;
        globalUIManager.instance.Save();
    }

    void InitInstance()
    {
        if (instance == null)
        {
            instance = this;    // set self as singleton

            DontDestroyOnLoad(gameObject);  // take from prefab, add to the hierarchy and don't destroy
        }
        else if (instance != this)
        {
            Destroy(gameObject);    // there is already one instance, destroy
        }
    }
    
    void InitVolumes()
    {
        float value = 0;
        // A stored volume of -100 marks an unset value; each such value is replaced by the mixer's
        // current level.
        if (settingsData.MasterVolume == -100)
        {
            audioMixer.GetFloat("MasterVolume", out value);
            settingsData.MasterVolume = value;
        }
        if (settingsData.MusicVolume == -100)
        {
            audioMixer.GetFloat("MusicVolume", out value);
            settingsData.MusicVolume = value;
        }
        if (settingsData.SFXVolume == -100)
        {
            audioMixer.GetFloat("SFXVolume", out value);
            settingsData.SFXVolume = value;
        }
    }
}

/*
 * Keeps one persistent audio object with four AudioSources (general effects, pulls, cheers and
 * background music), which any script reaches through static properties instead of a scene
 * reference. The static constructor creates a GameObject and adds this component. AddComponent
 * runs Awake at once, and Awake claims the static instance, adds the sources, zeroes them when
 * sound is off and publishes the on/off flags. Any later duplicate destroys itself. ToggleSound
 * and ToggleMusic flip the mute flags and push the new level to the effects sources or the music
 * source. PlayBgSound and StopBgSound fade music with LeanTween tweens tied to the instance
 * object.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioCenter : MonoBehaviour
{
    /// <summary>
    /// The single live instance. Every static property and method dereferences it, so each relies
    /// on Awake having already run.
    /// </summary>
    public static AudioCenter i;
    /// <summary>
    /// Start resets this to false on every launch; isMutedMusic has no such reset and keeps its
    /// value.
    /// </summary>
    public static bool isMutedSound;
    public static bool isMutedMusic;

    public AudioSource audioSource;
    public AudioSource pullSource;
    public AudioSource cheersSource;
    public AudioSource bgAudioSource;

    /// <summary>
    /// These are the levels the toggles apply and the fades use as their end points. musicVolume
    /// keeps its default of 0 when sound is off, so the music fades then target silence.
    /// </summary>
    private float soundVolume;
    private float musicVolume;

    /// <summary>
    /// Runs once, on the first access to any static member. Because AddComponent calls Awake right
    /// away on the new active object, i is set before that first access continues.
    /// </summary>
    static AudioCenter()
    {
        if (i == null)
        {
            new GameObject { name = "~AudioCenter" }.AddComponent<AudioCenter>();
        }
    }

    void Start()
    {
        isMutedSound = false;

        // The volumes are only the levels the fades return to; the sources themselves are zeroed in
        // Awake.
        if (GlobalConfig.sound)
        {
            soundVolume = musicVolume = 1.0f;
        }
        else
        {
            soundVolume = 0.0f;
        }
    }

    /// <summary>
    /// These static wrappers read or replace the sources on the instance. A replaced source is the
    /// one the toggles and fades then control.
    /// </summary>
    public static AudioSource AudioSource
    {
        set
        {
            i.audioSource = value;
        }
        get
        {
            return i.audioSource;
        }
    }

    public static AudioSource CheersSource
    {
        set
        {
            i.cheersSource = value;
        }
        get
        {
            return i.cheersSource;
        }
    }

    public static AudioSource BgAudioSource
    {
        set
        {
            i.bgAudioSource = value;
        }
        get
        {
            return i.bgAudioSource;
        }
    }

    public static AudioSource PullSource
    {
        set
        {
            i.pullSource = value;
        }
        get
        {
            return i.pullSource;
        }
    }


    /// <summary>
    /// The body is empty. Calling it only forces the static constructor to run on first use, which
    /// creates the instance.
    /// </summary>
    public static void Create()
    {

    }

    void Awake()
    {
        if (i == null)
        {
            // The object survives scene loads, so sounds and music keep playing across scenes.
            DontDestroyOnLoad(gameObject);
            i = this;
            i.audioSource = gameObject.AddComponent<AudioSource>();
            i.cheersSource = gameObject.AddComponent<AudioSource>();
            i.bgAudioSource = gameObject.AddComponent<AudioSource>();
            i.pullSource = gameObject.AddComponent<AudioSource>();

            // Unlike ToggleSound, this zeroes all four sources, including music.
            if (!GlobalConfig.sound)
            {
                AudioCenter.i.soundVolume = 0.0f;
                AudioCenter.i.audioSource.volume = 0.0f;
                AudioCenter.i.cheersSource.volume = 0.0f;
                AudioCenter.i.pullSource.volume = 0.0f;
                AudioCenter.i.bgAudioSource.volume = 0.0f;
            }

            // Both on and off flags are kept so bindings can use either.
            StateCtxHolder.Ctx.SfxOn = true;
            StateCtxHolder.Ctx.SfxOff = false;
            StateCtxHolder.Ctx.MusicOn = true;
            StateCtxHolder.Ctx.MusicOff = false;
        }
        else if (i != this)
        {
            // This destroys the whole duplicate GameObject, not just this component.
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Example: when unmuted, soundVolume becomes 0, isMutedSound becomes true, SfxOn becomes false
    /// and SfxOff becomes true. Only the three effect sources change; music is untouched.
    /// </summary>
    public static void ToggleSound()
    {
        if (isMutedSound)
        {
            i.soundVolume = 1.0f;
        }
        else
        {
            i.soundVolume = 0.0f;
        }
        isMutedSound = !isMutedSound;

        StateCtxHolder.Ctx.SfxOn = !isMutedSound;
        StateCtxHolder.Ctx.SfxOff = isMutedSound;

        i.audioSource.volume = i.soundVolume;
        i.cheersSource.volume = i.soundVolume;
        i.pullSource.volume = i.soundVolume;
    }

    /// <summary>
    /// Affects only bgAudioSource; the effect sources keep their volume.
    /// </summary>
    public static void ToggleMusic()
    {
        if (isMutedMusic)
        {
            i.musicVolume = 1.0f;
        }
        else
        {
            i.musicVolume = 0.0f;
        }
        isMutedMusic = !isMutedMusic;

        StateCtxHolder.Ctx.MusicOn = !isMutedMusic;
        StateCtxHolder.Ctx.MusicOff = isMutedMusic;

        i.bgAudioSource.volume = i.musicVolume;
    }

    /// <summary>
    /// The clip must be non-null, because its name is read in the completion callback.
    /// </summary>
    public static void PlayBgSound(AudioClip clip)
    {
        // Fades out over 0.4 s, switches or resumes the clip, then fades in over 0.4 s. Fades use
        // musicVolume.
        LeanTween.value(i.gameObject, (float vol) =>
        {
            i.bgAudioSource.volume = vol;
        },
          i.musicVolume, 0.0f, 0.4f).setOnComplete(() =>
          {
              // Clips are compared by name. A clip with the same name is resumed with UnPause
              // rather than restarted, so a track paused by StopBgSound continues from where it
              // stopped.
              if (i.bgAudioSource.clip == null || clip.name != i.bgAudioSource.clip.name)
              {
                  i.bgAudioSource.clip = clip;
                  i.bgAudioSource.loop = true;
                  i.bgAudioSource.Play();
              }
              else
              {
                  i.bgAudioSource.UnPause();
              }
              // The fade-in starts only after the switch or resume, so the new clip never plays at
              // full level before it has faded.
              LeanTween.value(i.gameObject, (float vol) =>
          {
              i.bgAudioSource.volume = vol;
          },
                 0.0f, i.musicVolume, 0.4f);
          });
    }

    /// <summary>
    /// The track is paused, not stopped, so a later PlayBgSound with the same clip name resumes it.
    /// </summary>
    public static void StopBgSound()
    {
        LeanTween.value(i.gameObject, (float vol) =>
        {
            i.bgAudioSource.volume = vol;
        },
           i.musicVolume, 0.0f, 0.4f).setOnComplete(() =>
           {
               i.bgAudioSource.Pause();
           });
    }

    public static void ChangeBgSound(AudioClip clip)
    {
        // Plays the clip once, layered over the looping track, at that source's current volume.
        // The looping clip is not replaced.
        i.bgAudioSource.PlayOneShot(clip);
    }
}

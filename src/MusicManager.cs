/*
 * Plays one looping music track at a time on this GameObject's AudioSource, loading clips from
 * Resources under resourcePrefix and unloading the previous clip when the track changes. The mute
 * flag is saved to PlayerPrefs and restored in Start, and while muted the play, fade-in and
 * resume-fade calls return early. Fades tween the source's volume; the fade-out calls name
 * StopMusic or PauseMusic as their completion callback, and those methods finish the job.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public string resourcePrefix = "Audio/";
	
    private string _currentMusicPath = string.Empty;
	
    private AudioClip _currentMusicClip;
	
    private float _volume = 1f;
	
    private bool _isMuted;
	
    private static MusicManager m_instance;
	
    public MusicManager()
    {
        // Instance points at whichever MusicManager was constructed last.
        m_instance = this;
    }
	
    /// <summary>
    /// The getter reads the global listener volume, not _volume, so it returns 0 while muted even
    /// though the stored volume is kept; the setter changes AudioListener.volume, which affects all
    /// audio.
    /// </summary>
    public float volume
    {
        get
        {
            return AudioListener.volume;
        }
		
        set
        {
            _volume = value;
			
            if (_isMuted)
            {
                AudioListener.volume = 0f;
            }
            else
            {
                AudioListener.volume = _volume;
            }
        }
    }
	
    public bool isMuted
    {
        get
        {
            return _isMuted;
        }
		
        // Setting saves the choice, then pauses the source at volume 0 or resumes it at the stored
        // _volume.
        set
        {
            _isMuted = value;

            PlayerPrefs.SetInt("MusicManager_IsMusicMuted", value ? 1 : 0);
			
            if (_isMuted)
            {
                audio.Pause();
                audio.volume = 0f;
            }
            else
            {
                audio.Play();
                audio.volume = _volume;
            }
        }
    }

    public string InGameMusic
    {
        get 
        {
            return "Tales_of_Adventures_and_Epic_Battles__90s_Flowing"; 
        }
    }

    public string MenuMusic
    {
        get
        {
            return "Dark_Epic_Power_Trailer__30s_Instrumental";
        }
    }

    public static MusicManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("MusicManager_IsMusicMuted"))
        {
            isMuted = PlayerPrefs.GetInt("MusicManager_IsMusicMuted") == 1;
        }
    }
	
    public void PlayMusic(string resourceName, float volume)
    {
        PlayMusic(resourceName, volume, true);
    }
	
    /// <summary>
    /// Example: with "Theme" loaded, a call for "Theme" restarts it at the new volume when the flag
    /// is true and leaves it playing when the flag is false. A different name stops and unloads the
    /// old clip first. When the flag is false and a new clip loads, it starts silent and tweens up
    /// to the volume.
    /// </summary>
    public void PlayMusic(string resourceName, float volume, bool shouldRestartIfSameSongIsAlreadyPlaying)
    {
        if (_isMuted)
        {
            return;
        }
		
        string musicResource = resourcePrefix + resourceName;
		
        if (_currentMusicClip != null)
        {
            if (_currentMusicPath == musicResource)
            {
                if (shouldRestartIfSameSongIsAlreadyPlaying)
                {
                    audio.Stop();
                    audio.volume = volume;
                    audio.loop = true;
                    audio.Play();
                }
				
                return;
            }
			
            audio.Stop();
            Resources.UnloadAsset(_currentMusicClip);
            _currentMusicClip = null;
            _currentMusicPath = string.Empty;
        }
		
        _currentMusicClip = Resources.Load(musicResource) as AudioClip;
		
        // A missing clip is logged and leaves nothing loaded, because the old clip was already
        // released.
        if (_currentMusicClip == null)
        {
            Debug.Log("Error! Couldn't find music clip " + musicResource);
        }
        else
        {
            _currentMusicPath = musicResource;
            audio.clip = _currentMusicClip;
            audio.volume = volume;
            audio.loop = true;
            audio.Play();
			
            _volume = volume;
			
            if (!shouldRestartIfSameSongIsAlreadyPlaying)
            {
                audio.volume = 0f;
                iTween.AudioTo(gameObject, _volume, 1f, 3f);
            }
        }
    }
	
    public void PlayMusic(string resourceName)
    {
        PlayMusic(resourceName, 1f);
    }
	
    /// <summary>
    /// Starts the track at volume 0 and tweens it to the target over 2 seconds, ignoring time
    /// scale. Because PlayMusic restarts a track that is already playing, calling this with the
    /// same name starts it from the beginning.
    /// </summary>
    public void FadeStartMusic(string resourceName, float volume = 1f)
    {
        if (_isMuted)
        {
            return;
        }
		
        PlayMusic(resourceName, 0f);
		
        iTween.AudioTo(gameObject, iTween.Hash(
            "volume", volume,
            "time", 2f,
		    "ignoretimescale", true
            ));
    }
	
    public void FadeStopMusic()
    {
        iTween.AudioTo(gameObject, iTween.Hash(
            "volume", 0,
            "oncomplete", "StopMusic",
            "time", 2f,
		    "ignoretimescale", true
        ));
    }
	
    public void FadePauseMusic()
    {
        iTween.AudioTo(gameObject, iTween.Hash(
            "volume", 0,
            "oncomplete", "PauseMusic",
            "time", 2f,
		    "ignoretimescale", true
        ));
    }
	
    public void FadeResumeMusic(float volume = 1f)
    {
        if (_isMuted)
        {
            return;
        }
		
        audio.Play();
		
        iTween.AudioTo(gameObject, iTween.Hash(
            "volume", volume,
            "time", 2f,
		    "ignoretimescale", true
            ));
    }
	
    public void StopMusic()
    {
        audio.Stop();
        // The clip is unloaded as its reference is dropped, so nothing keeps it in memory.
        UnloadMusic();
    }
	
    public void PauseMusic()
    {
        audio.Pause();
    }
	
    public void ResumeMusic()
    {
        audio.Play();
    }
	
    public void UnloadMusic()
    {
        if (_currentMusicClip != null)
        {
            Resources.UnloadAsset(_currentMusicClip);
            _currentMusicClip = null;
            _currentMusicPath = string.Empty;
        }
    }
}

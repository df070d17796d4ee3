using UnityEngine;

/// <summary>
/// Plays one clip on its AudioSource: a sound effect once (then it goes), a sound looped until it is stopped, or the
/// music track, with fades in and out. A sound can follow the object that makes it.
/// </summary>
[RequireComponent( typeof( AudioSource ) )]
public class Component_PlayingAudio : MonoBehaviour
{
	//
	// CONSTANTS
	//
	const float k_softVolumePercent = 0.3f;
	const float k_unPauseFadeInSeconds = 1f;

	public AudioSource m_source;
	public float m_baselineVolume = 1f;
	public int m_clipLoopID = -1;

	float m_prefabVolume = 1f;
	bool m_isLooped = false;
	bool m_isMusic = false;
	AudioStateID m_audioState = AudioStateID.NotStarted;

	GameObject m_sourceObject = null;
	bool m_followsSourceObject = false;
	bool m_killWhenSourceDies = false;

	Timer m_startDelay = new Timer( 0f );
	Timer m_fadeDelay = new Timer( 0f );
	bool m_fading = false;
	float m_fadeSeconds = 0f;
	float m_fadeElapsed = 0f;
	float m_fadeFromVolume = 0f;
	float m_fadeToVolume = 0f;
	bool m_pauseAtFadeOutEnd = false;

	//
	// ACCESSORS
	//
	public bool IsLooped {
		get { return m_isLooped; }
	}

	public AudioStateID AudioState {
		get { return m_audioState; }
	}

	void Awake()
	{
		m_source = GetComponent<AudioSource>();
		m_prefabVolume = m_source.volume;
	}

	//
	// STARTING
	//

	/// <summary>A sound effect played once where the source object is, following it.</summary>
	public void Init( AudioClip clip, GameObject sourceObject, float percentOfBaselineVolume )
	{
		m_sourceObject = sourceObject;
		m_followsSourceObject = true;
		transform.position = sourceObject.transform.position;
		Begin( clip, percentOfBaselineVolume, false );
	}

	/// <summary>A sound effect played once at a spot.</summary>
	public void Init( AudioClip clip, Vector3 location, float percentOfBaselineVolume )
	{
		transform.position = location;
		Begin( clip, percentOfBaselineVolume, false );
	}

	/// <summary>A looped sound, at the source object (following it) or, without one, at the location; it plays until killed.</summary>
	public void InitLoop( AudioClip clip, GameObject sourceObject, Vector3 location, int clipLoopID, bool killSoundWhenSourceDies )
	{
		m_clipLoopID = clipLoopID;
		m_isLooped = true;
		m_killWhenSourceDies = killSoundWhenSourceDies;
		if ( sourceObject != null )
		{
			m_sourceObject = sourceObject;
			m_followsSourceObject = true;
			transform.position = sourceObject.transform.position;
		}
		else
			transform.position = location;

		Begin( clip, 1f, true );
	}

	/// <summary>The music track, looping, started after a delay and faded in if asked. The player stays for the next track.</summary>
	public void InitMusic( AudioClip track, float volume, float delayBeforeStart, bool fadeIn, float fadeInTime )
	{
		m_isMusic = true;
		m_fading = false;
		m_baselineVolume = volume;

		m_source.Stop();
		m_source.clip = track;
		m_source.loop = true;
		m_source.volume = fadeIn ? 0f : volume;
		m_audioState = AudioStateID.PlayingNormally;

		m_startDelay.Set( delayBeforeStart );
		if ( m_startDelay.Done )
			m_source.Play();

		if ( fadeIn )
			StartFade( fadeInTime, volume, 0f );		// Update waits out the start delay first
	}

	void Begin( AudioClip clip, float percentOfBaselineVolume, bool loop )
	{
		m_baselineVolume = m_prefabVolume * percentOfBaselineVolume;
		m_source.clip = clip;
		m_source.loop = loop;
		m_source.volume = m_baselineVolume;
		m_source.Play();
		m_audioState = AudioStateID.PlayingNormally;
	}

	//
	// FADES, PAUSE AND STOP
	//

	/// <summary>Fades (back) up to the baseline volume, from where it is or from silence, playing again if it had stopped.</summary>
	public void FadeIn( float seconds, bool fromSilence = false )
	{
		if ( m_audioState == AudioStateID.Paused )
			m_source.UnPause();
		else if ( !m_source.isPlaying && m_startDelay.Done )
			m_source.Play();

		if ( fromSilence )
			m_source.volume = 0f;

		m_audioState = AudioStateID.PlayingNormally;
		StartFade( seconds, m_baselineVolume, 0f );
	}

	/// <summary>Fades out after the delay; then it pauses (to go on later) or stops (a sound effect goes).</summary>
	public void FadeOut( float seconds, float delaySeconds = 0f, bool pauseAtEnd = false )
	{
		m_audioState = AudioStateID.FadingOut;
		m_pauseAtFadeOutEnd = pauseAtEnd;
		StartFade( seconds, 0f, delaySeconds );
	}

	/// <summary>Fades down to a soft volume and keeps playing (behind a menu, say).</summary>
	public void FadeToSoft( float seconds )
	{
		m_audioState = AudioStateID.PlayingNormally;
		StartFade( seconds, m_baselineVolume * k_softVolumePercent, 0f );
	}

	public void UnPause( bool fadeIn )
	{
		if ( m_audioState != AudioStateID.Paused )
			return;

		m_source.UnPause();
		m_audioState = AudioStateID.PlayingNormally;
		if ( fadeIn )
			StartFade( k_unPauseFadeInSeconds, m_baselineVolume, 0f );
		else
		{
			m_fading = false;
			m_source.volume = m_baselineVolume;
		}
	}

	/// <summary>Stops at once. A sound effect or loop tells the AudioManager and goes; the music player stays.</summary>
	public void KillAudioManually()
	{
		m_fading = false;
		m_source.Stop();
		m_audioState = AudioStateID.NotStarted;
		if ( m_isMusic )
			return;

		Singleton<AudioManager>.Instance.AudioStopped( this );
		Destroy( gameObject );
	}

	void StartFade( float seconds, float toVolume, float delaySeconds )
	{
		m_fadeDelay.Set( delaySeconds );
		m_fadeSeconds = seconds;
		m_fadeElapsed = 0f;
		m_fadeFromVolume = m_source.volume;
		m_fadeToVolume = toVolume;
		m_fading = true;
	}

	void FadeOutComplete()
	{
		if ( m_pauseAtFadeOutEnd )
		{
			m_source.Pause();
			m_audioState = AudioStateID.Paused;
		}
		else if ( m_isMusic )
		{
			m_source.Stop();
			m_audioState = AudioStateID.NotStarted;
		}
		else
		{
			KillAudioManually();
			return;
		}

		if ( m_isMusic )
			Singleton<MusicManager>.Instance.Event_FadeOutComplete();
	}

	//
	// UPDATE
	//
	void Update()
	{
		// Sound plays on while the game is paused: real time.
		float deltaTime = Time.unscaledDeltaTime;

		if ( m_startDelay.Going )
		{
			m_startDelay.Update( deltaTime );
			if ( m_startDelay.Going )
				return;
			m_source.Play();
		}

		if ( m_followsSourceObject )
		{
			if ( m_sourceObject != null )
				transform.position = m_sourceObject.transform.position;
			else if ( m_killWhenSourceDies )
			{
				KillAudioManually();
				return;
			}
		}

		if ( m_fading )
		{
			if ( m_fadeDelay.Going )
			{
				m_fadeDelay.Update( deltaTime );
				m_fadeFromVolume = m_source.volume;
			}
			else
			{
				m_fadeElapsed += deltaTime;
				float percent = m_fadeSeconds > 0f ? Mathf.Clamp01( m_fadeElapsed / m_fadeSeconds ) : 1f;
				m_source.volume = Mathf.Lerp( m_fadeFromVolume, m_fadeToVolume, percent );
				if ( percent >= 1f )
				{
					m_fading = false;
					if ( m_audioState == AudioStateID.FadingOut )
					{
						FadeOutComplete();
						return;
					}
				}
			}
		}

		// A sound effect that has played to its end goes.
		if ( !m_isMusic && ( m_audioState == AudioStateID.PlayingNormally || m_audioState == AudioStateID.FadingOut ) && !m_source.isPlaying )
			KillAudioManually();
	}
}

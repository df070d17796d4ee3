using UnityEngine;

/// <summary>
/// Singleton MonoBehaviour .. put one of these in each scene, or more than one, both are fine with it.
/// constructor will warn you if you forget to put one of these in the scene.
/// </summary>
public class MusicManager: Singleton<MusicManager> {
	//
	// CONSTANTS
	//
	public AudioClip[] MUSIC_Home;
	public AudioClip[] MUSIC_Level;
	public AudioClip[] MUSIC_World;
	public float[] VOLUME_Home;
	public float[] VOLUME_Level;
	public float[] VOLUME_World;

	public Component_PlayingAudio m_audioPlayer;
	public AudioSource CurrentMusicSource = null;
	AudioClip CurrentMusicTrack = null;
	AudioClip m_nextTrack = null;
	float m_nextTrackVolume = 0.5f;
	float m_delayBetweenTracks = 0f;
	bool m_fadeInNextTrack = false;
	float m_fadeInNextTrackTime = 1f;

	[HideInInspector] public bool IsMusicOn = true;
	
	//
	// ACCESSORS
	//

	/// <summary>
	/// The current music "track"'s audio player component
	/// </summary>
	public static Component_PlayingAudio AudioPlayer {
		get { return Singleton<MusicManager>.Instance.m_audioPlayer; }
	}
	
	//
	// Could add IsMusicMuted() and Unmute() as well, if that makes more sense for someone's implementation.
	// 
	public bool IsMusicOff {
		get { return !IsMusicOn; }
	}

	//
	// EVENT HANDLERS FOR GLOBAL EVENTS
	//
	public void MusicToggled( bool isOn ) {
		IsMusicOn = isOn;
		UpdateMute();
	}

	void UpdateMute() {
		CurrentMusicSource.mute = IsMusicOff;
	}


	



	//
	// AUDIO STATE QUERIES
	//
	
	public static bool Is( AudioStateID state ) { return Singleton<MusicManager>.Instance.m_audioPlayer.AudioState == state; }

	/// <summary>
	/// Home and world tracks are picked at random, while away levels use the level's
	/// MusicTrackIndex. The same index reads the VOLUME array, so each VOLUME array must be at
	/// least as long as its MUSIC array.
	/// </summary>
	public void StartTrack()
	{
		float volume = 0.5f;
		AudioClip requestedTrack = null;

		if ( Game.InAHomeArea && MUSIC_Home != null && MUSIC_Home.Length > 0 )
		{
			int splrnd = Globals.RandomInt( 0, MUSIC_Home.Length - 1 );
			requestedTrack = MUSIC_Home[ splrnd ];
			volume = VOLUME_Home[ splrnd ];

			// With no active monsters the home track is still requested, but at volume 0, so it
			// becomes the current track and a later request for the same clip is ignored.
			if ( Monster.ActiveMonsters.Count == 0 )
				RequestTrack( requestedTrack, 0f, true, 1f, 3f, false, 1f );
			else
				RequestTrack( requestedTrack, volume, true, 1f, 3f, false, 1f );
		}
		else if ( Game.InAwayLevel && MUSIC_Level != null && MUSIC_Level.Length > 0 )
		{
			int splrnd = Game.Instance.CurrentLevel.Data.MusicTrackIndex;
			requestedTrack = MUSIC_Level[ splrnd ];
			volume = VOLUME_Level[ splrnd ];
			RequestTrack( requestedTrack, volume, true, 1f, 3f, false, 1f );
		}
		else if ( Game.InWorld && MUSIC_World != null && MUSIC_World.Length > 0 )
		{
			int splrnd = Globals.RandomInt( 0, MUSIC_World.Length - 1 );
			requestedTrack = MUSIC_World[ splrnd ];
			volume = VOLUME_World[ splrnd ];

			// World music starts with no pause and fades in over 3 seconds, unlike home and level
			// music, which wait 3 seconds and start without a fade.
			RequestTrack( requestedTrack, volume, true, 1f, 0f, true, 3f );
		}
		else { GuiManager.ErrorMessage( "Trying to start a music track from an unhandled scene in MusicManager." ); }
	}

	// ENABLING START / CONTINUE I.E, DRUM BEAT TRACK :) 
	public void TryStartOrContinueTrack()
	{
		// States are checked in this order. A track that is playing at or above its baseline
		// volume, or is in any other state, is left alone.
		if ( Is( AudioStateID.Paused ) )
			AudioPlayer.UnPause( true );
		else if ( Is( AudioStateID.NotStarted ) )
			StartTrack();
		else if ( Is( AudioStateID.FadingOut ) )
			AudioPlayer.FadeIn( 1f, false );
		else if ( Is( AudioStateID.PlayingNormally ) && m_audioPlayer.m_source.volume < m_audioPlayer.m_baselineVolume )
			AudioPlayer.FadeIn( 1f, false );
	}

	/// <summary>
	/// A null clip, or the clip already current, is ignored, so requesting the playing track never
	/// restarts it. The settings are stored because a fade-out finishes later, in
	/// Event_FadeOutComplete.
	/// </summary>
	public void RequestTrack( AudioClip requestedMusicTrack, float volume, bool fadeOutCurrentTrack = true, float fadeOutTime = 1f, float pauseBetweenTracks = 3f, bool fadeInNextTrack = false, float fadeInTime = 1f )
	{
		if ( requestedMusicTrack == null )
			return;

		// We are already playing this track
		if ( CurrentMusicTrack == requestedMusicTrack )
			return;

		m_nextTrack = requestedMusicTrack;
		m_nextTrackVolume = volume;
		m_delayBetweenTracks = pauseBetweenTracks;
		m_fadeInNextTrack = fadeInNextTrack;
		m_fadeInNextTrackTime = fadeInTime;

		// With a fade-out, the next track only starts when the fade completes. Otherwise the
		// current track is killed and the next one starts at once.
		if ( fadeOutCurrentTrack && CurrentMusicTrack != null )
			m_audioPlayer.FadeOut( fadeOutTime, 0f, false );
		else
		{
			if ( CurrentMusicTrack != null )
				m_audioPlayer.KillAudioManually();
			
			BeginNextTrack( fadeInNextTrack, fadeInTime );
		}
	}

	private void BeginNextTrack( bool fadeIn = false, float fadeInTime = 1f )
	{
		// Cleared before the null check, so a failed start leaves no current track and a later
		// request for the same clip is not ignored.
		CurrentMusicTrack = null;
		if ( m_nextTrack == null )
		{
			GuiManager.ErrorMessage( "BeginNextTrack() in MusicManager cannot play next track because m_nextTrack is null." );
			return;
		}

		m_audioPlayer.InitMusic( m_nextTrack, m_nextTrackVolume, m_delayBetweenTracks, fadeIn, fadeInTime );
		CurrentMusicTrack = m_nextTrack;
		m_nextTrack = null;
		// Reapplied after every start so a new track respects IsMusicOn.
		UpdateMute();
	}


	/// <summary>AudioStateManager calls this function after each music fade out is complete!</summary>
	public void Event_FadeOutComplete()
	{
		// A fade-out with no pending track starts nothing.
		if ( m_nextTrack != null )
			BeginNextTrack( m_fadeInNextTrack, m_fadeInNextTrackTime );
	}
}

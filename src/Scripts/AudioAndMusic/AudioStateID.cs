// State of the music player's track.
public enum AudioStateID
{
	NotStarted,
	PlayingNormally,
	FadingOut,
	Paused
}

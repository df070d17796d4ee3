using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Music tracks through MusicManager on its player (Component_PlayingAudio), in real time.</summary>
	public class MusicAndSoundTests : PlayerLoopFixture
	{
		static AudioClip Clip(string name, float seconds)
		{
			return new AudioClip { name = name, length = seconds };
		}

		MusicManager MakeMusicManager()
		{
			// as the scene holds it: the manager, with the music player it keeps for every track
			MusicManager music = new GameObject("MusicManager").AddComponent<MusicManager>();
			music.m_audioPlayer = new GameObject("Music Player").AddComponent<Component_PlayingAudio>();
			music.CurrentMusicSource = music.m_audioPlayer.m_source;
			return music;
		}

		[Fact]
		public void ANewTrackWaitsForTheOldToFadeOutAndThePauseBetweenThenFadesIn()
		{
			MusicManager music = MakeMusicManager();
			AudioSource source = music.CurrentMusicSource;
			AudioClip home = Clip("Home", 60f), world = Clip("World", 60f);

			music.RequestTrack(home, 0.6f, true, 1f, 0f, false, 1f);
			PlayerLoop.Step();
			Assert.True(source.isPlaying);
			Assert.Equal(0.6f, source.volume);

			music.RequestTrack(world, 0.8f, true, 1f, 0.5f, true, 1f);
			PlayerLoop.Step(15);
			Assert.Same(home, source.clip);
			Assert.InRange(source.volume, 0.2f, 0.4f);

			PlayerLoop.Step(16);		// faded out: the next track is set, silent, and waits
			Assert.Same(world, source.clip);
			Assert.False(source.isPlaying);

			PlayerLoop.Step(16);
			Assert.True(source.isPlaying);
			PlayerLoop.Step(31);
			Assert.Equal(0.8f, source.volume, 4);
			Assert.True(MusicManager.Is(AudioStateID.PlayingNormally));

			music.MusicToggled(false);
			Assert.True(source.mute);
		}

		[Fact]
		public void MusicPausedByAFadeGoesOnWhereItWasAndSoftensBehindAMenu()
		{
			MusicManager music = MakeMusicManager();
			AudioSource source = music.CurrentMusicSource;
			music.RequestTrack(Clip("Level", 60f), 0.5f, false, 1f, 0f, false, 1f);
			PlayerLoop.Step(10);

			MusicManager.AudioPlayer.FadeOut(1f, 0f, true);		// a dragon goes home
			PlayerLoop.Step(35);
			Assert.True(MusicManager.Is(AudioStateID.Paused));
			Assert.False(source.isPlaying);

			music.TryStartOrContinueTrack();
			PlayerLoop.Step(35);
			Assert.True(source.isPlaying);
			Assert.Equal(0.5f, source.volume, 4);

			MusicManager.AudioPlayer.FadeToSoft(1f);			// the level options menu opens
			PlayerLoop.Step(35);
			Assert.Equal(0.15f, source.volume, 4);
			MusicManager.AudioPlayer.FadeIn(1f);				// and closes
			PlayerLoop.Step(35);
			Assert.Equal(0.5f, source.volume, 4);
			Assert.True(source.isPlaying);
		}
	}
}

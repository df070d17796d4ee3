using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Music tracks through MusicManager and sounds on their players (Component_PlayingAudio), in real time.</summary>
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

		[Fact]
		public void AOneShotSoundGoesWhenItEndsALoopWhenItsSourceDies()
		{
			GameObject player = new GameObject("AudioPlayer3D");
			player.AddComponent<AudioSource>().volume = 0.5f;		// the prefab's volume
			Component_PlayingAudio shot = player.AddComponent<Component_PlayingAudio>();
			shot.Init(Clip("Kaching", 0.5f), new Vector3(1f, 2f, 0f), 0.8f);
			Assert.Equal(0.4f, shot.m_source.volume, 4);

			GameObject dragon = new GameObject("Dragon");
			Component_PlayingAudio loop = new GameObject("AudioPlayer3D").AddComponent<Component_PlayingAudio>();
			loop.InitLoop(Clip("Fireball Burn", 0.5f), dragon, Vector3.zero, 7, true);

			PlayerLoop.Step(14);
			Assert.True(shot);
			PlayerLoop.Step(3);
			Assert.False(shot);

			dragon.transform.position = new Vector3(5f, 6f, 0f);
			PlayerLoop.Step(30);
			Assert.True(loop.m_source.isPlaying);
			Assert.Equal(new Vector3(5f, 6f, 0f), loop.transform.position);

			Object.Destroy(dragon);
			PlayerLoop.Step(2);
			Assert.False(loop);
		}

		[Fact]
		public void WithSoundOffAudioManagerMakesNoPlayers()
		{
			new GameObject("Main Camera").AddComponent<CameraManager>();
			AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
			audio.SoundToggled(false);

			audio.Play(Clip("Button Click", 0.2f));
			audio.PlayAt(new[] { Clip("Swoop", 0.3f) }, BundlePlayTypeID.Random, new GameObject("Dragon"));
			Assert.Equal(-1, audio.LoopAt(Clip("Channel Magic", 1f), Vector3.zero, true));

			Assert.Null(Object.FindObjectOfType(typeof(Component_PlayingAudio)));
		}
	}
}

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>Sounds through AudioManager with sound on: each on its own AudioPlayer3D from the prefab, gone (and off the manager's lists) when done.</summary>
	public class AudioManagerTests : PlayerLoopFixture
	{
		readonly AudioManager m_audio;

		public AudioManagerTests()
		{
			PrefabDB.NameToPrefabMap.Clear();
			new GameObject("Main Camera").AddComponent<CameraManager>().CenterAt(3f, 4f);
			m_audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		}

		static AudioClip Clip(string name, float seconds)
		{
			return new AudioClip { name = name, length = seconds };
		}

		static Component_PlayingAudio[] Players()
		{
			return Object.FindObjectsOfType<Component_PlayingAudio>();
		}

		object Field(string name)
		{
			return typeof(AudioManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_audio);
		}

		[Fact]
		public void AOneShotPlaysAtTheCameraOrItsSourceAndLeavesThePlayingListWhenItsClipEnds()
		{
			GameObject dragon = new GameObject("Dragon");
			dragon.transform.position = new Vector3(-2f, 1f, 5f);

			m_audio.Play(Clip("Button Click", 0.3f));
			m_audio.PlayAt(new[] { Clip("Swoop", 0.6f) }, BundlePlayTypeID.Random, dragon);

			Component_PlayingAudio[] players = Players();
			Assert.Equal(2, players.Length);
			Assert.Equal(2, ((List<Component_PlayingAudio>)Field("m_playingAudio")).Count);
			Component_PlayingAudio click = players[0].m_source.clip.name == "Button Click" ? players[0] : players[1];
			Component_PlayingAudio swoop = click == players[0] ? players[1] : players[0];
			Assert.Equal(new Vector3(3f, 4f, 0f), click.transform.position);
			Assert.True(click.m_source.isPlaying && !click.IsLooped);

			dragon.transform.position = new Vector3(6f, 1f, 5f);
			PlayerLoop.Step(12);
			Assert.False(click);
			Assert.Equal(new Vector3(6f, 1f, 5f), swoop.transform.position);		// follows the dragon
			Assert.Single((List<Component_PlayingAudio>)Field("m_playingAudio"));

			PlayerLoop.Step(10);
			Assert.Empty(Players());
			Assert.Empty((List<Component_PlayingAudio>)Field("m_playingAudio"));
		}

		[Fact]
		public void ALoopPlaysPastItsClipUntilStoppedByItsIdOrItsSourceDies()
		{
			GameObject enemy = new GameObject("Enemy");
			int channel = m_audio.LoopAt(Clip("Channel Magic", 0.5f), new Vector3(1f, 1f, 0f), true);
			int burn = m_audio.LoopAt(Clip("Fireball Burn", 0.5f), enemy, true);
			UberDictionary<int, Component_PlayingAudio> loops = (UberDictionary<int, Component_PlayingAudio>)Field("m_loopedSounds");
			Assert.NotEqual(channel, burn);
			Assert.Equal(2, loops.Count);

			PlayerLoop.Step(60);
			Assert.Equal(2, Players().Length);
			Assert.True(loops[channel].m_source.isPlaying);

			m_audio.StopLoop(channel);
			PlayerLoop.Step();
			Assert.False(loops.ContainsKey(channel));
			Component_PlayingAudio burning = Assert.Single(Players());
			Assert.Equal(burn, burning.m_clipLoopID);
			m_audio.StopLoop(channel);		// stopped already: nothing happens

			Object.Destroy(enemy);
			PlayerLoop.Step(2);
			Assert.Empty(Players());
			Assert.Empty(loops);
		}
	}
}

/*
 * Checks that volume changes reach the audio sources at once, and that the kept values update only
 * after a change has stood a while and survive an engine reset.
 */
using UnityEngine;
using Xunit;

public class VolumeTests : EngineTest
{
	[Fact]
	public void VolumesApplyAtOnceAndAreKeptForTheNextRunOnceTheSliderSettles()
	{
		GameScene.Main();
		var audio = SingletonMonoBehaviour<AudioManager>.Instance;
		EngineHost.Step(Frame);
		// The first frame loads the default music volume of 0.5.
		Assert.Equal(0.5f, audio.GetBGMVolume());

		audio.ChangeBGMVolume(0.2f);
		audio.ChangeSEVolume(0.3f);
		Run(0.3f);
		audio.ChangeBGMVolume(0.8f);
		Assert.Equal(0.8f, ((AudioSource)GameScene.Get(audio, "BgmAudioSource")).volume);
		Assert.Equal(0.3f, ((AudioSource)GameScene.Get(audio, "SeAudioSource")).volume);
		Run(0.3f);
		// Only 0.3 seconds after the change to 0.8, the kept music volume is still 0.5. Sound
		// effects, unchanged for 0.6 seconds, already report 0.3.
		Assert.Equal(0.5f, audio.GetBGMVolume());
		Assert.Equal(0.3f, audio.GetSEVolume());
		Run(0.3f);

		EngineHost.Reset();
		GameScene.Manager();
		GameScene.Main();
		audio = SingletonMonoBehaviour<AudioManager>.Instance;
		Assert.Equal(0.8f, audio.GetBGMVolume());
		Assert.Equal(0.3f, audio.GetSEVolume());
	}

	[Fact]
	public void FadingTheMusicOutStopsItAndRestoresTheSavedVolume()
	{
		GameScene.Main();
		var audio = SingletonMonoBehaviour<AudioManager>.Instance;
		var bgm = (AudioSource)GameScene.Get(audio, "BgmAudioSource");
		// The clip is registered under the lowercased path key so PlayBGM can find it.
		audio.AudioDictionary.Add("_game/audio/bgm/" + AudioManager.BGM_PLAY.ToLower(), new AudioClip { name = AudioManager.BGM_PLAY });
		audio.PlayBGM(AudioManager.BGM_PLAY);
		Run(1f);
		Assert.True(bgm.isPlaying);

		audio.FadeOutBGM();
		Run(1f);
		// One second in, the fade is still playing at a lowered volume. By two seconds the music
		// stops and the volume returns to 0.5.
		Assert.True(bgm.isPlaying);
		Assert.True(bgm.volume < 0.5f);
		Run(1f);
		Assert.False(bgm.isPlaying);
		Assert.Equal(0.5f, bgm.volume);
	}
}

/*
 * Plays a named sound on the music or effect source once the matching player setting allows it;
 * other code reaches it through instance, which the latest Awake sets.
 */
using UnityEngine;

/// <summary>
/// Plays music and sounds, each only while the settings allow it.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundType
	{
		bgm,
		effect,
		character
	}

	public enum effectSoundName
	{
		btn_main,
		slotmachine_lever
	}

	public enum characterSoundName
	{
		none,
		boss_1
	}

	public enum bgmSoundName
	{
		ingame_basic,
		ingame_boss
	}

	public static SoundManager instance;

	public AudioSource bgmSource;
	public AudioSource effectSource;

	void Awake()
	{
		instance = this;
	}

	public void PlaySound(SoundType type, string soundName, bool loop)
	{
		// Only bgm follows the music setting; effect and character sounds follow the effects
		// setting and share effectSource.
		if (!(type == SoundType.bgm ? PlayerPrefsManager.IsOnMusic() : PlayerPrefsManager.IsOnSFX()))
			return;
		AudioSource source = type == SoundType.bgm ? bgmSource : effectSource;
		source.clip = new AudioClip() { name = soundName };
		source.loop = loop;
		source.Play();
	}

	public void PlayUISound(SoundType type, string soundName, bool loop = false)
	{
		PlaySound(type, soundName, loop);
	}
}

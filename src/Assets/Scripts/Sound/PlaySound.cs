/*
 * Plays or stops one configured sound: BGM takes precedence over SE, playback can start
 * automatically on enable, and ticking _reset in the inspector clears every setting through
 * OnValidate.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	[SerializeField]
	private bool _onEnable;
	[SerializeField]
	private bool _reset = false;
	[SerializeField]
	private SoundName.Bgm _bgm = SoundName.Bgm.None;
	[SerializeField]
	private SoundName.Se _se = SoundName.Se.None;

	void OnValidate()
	{
		if(_reset)
		{
			_reset = false;
			_bgm	= SoundName.Bgm.None;
			_se		= SoundName.Se.None;
			_onEnable = false;
		}
	}

	void OnEnable()
	{
		if(_onEnable)
		{
			Play();
		}
	}

	public void Play()
	{
		if(_bgm != SoundName.Bgm.None)
		{
			// The enum member's name is passed as the sound name.
			SoundManager.PlayBgm(_bgm.ToString());
		}
		else if(_se != SoundName.Se.None)
		{
			SoundManager.PlaySe(_se.ToString());
		}
	}

	public void Stop()
	{
		if(_bgm != SoundName.Bgm.None)
		{
			SoundManager.StopBgm();
		}
		else if(_se != SoundName.Se.None)
		{
			SoundManager.StopSe(_se.ToString());
		}
	}
}

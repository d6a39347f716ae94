using UnityEngine;

/// <summary>
/// サウンド用リソース
/// </summary>
public class SoundPool : ScriptableObject
{

	/// <summary>
	/// BGM
	/// </summary>
	[SerializeField]
	private AudioClip[] _bgm;
	/// <summary>
	/// SE
	/// </summary>
	[SerializeField]
	private AudioClip[] _se;

	/// <summary>
	/// BGM
	/// </summary>
	public AudioClip[] Bgm
	{
		get
		{
			// Returns the serialized array itself, so changing its elements changes this asset.
			return _bgm;
		}
	}

	/// <summary>
	/// SE
	/// </summary>
	public AudioClip[] Se
	{
		get
		{
			return _se;
		}
	}

}

using UnityEngine;
using UnityEngine.EventSystems;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// ボタン等からのSE（タップ音）再生呼び出し
/// 音名から再生
/// </summary>
public class TapSeCall : MonoBehaviour
		, IPointerClickHandler
{
	
	[SerializeField]
	private SoundName.Se _se;
	[SerializeField]
	private bool _reset;
	[SerializeField]
	private bool _once;
	private bool called;

	private void OnValidate()
	{
		if (_reset)
		{
			_reset = false;
			_once = false;
			_se = (SoundName.Se)int.MinValue;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_once && called)
		{ 
			return;
		}
		SoundManager.PlaySe(_se.ToString());	
		called = true;
	}

}

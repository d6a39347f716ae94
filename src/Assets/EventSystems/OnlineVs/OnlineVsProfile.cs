/*
 * Shows one player's name from an OnlineDto and turns on the blue name frame (list index 0) or the
 * red one (index 1).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class OnlineVsProfile : MonoBehaviour
{
	//ユーザーネーム
	[SerializeField]
	Text userNameText;

	//青・赤のネームフレーム
	[SerializeField]
	List<Image> nameFrameImageList;

	public void Initialize(OnlineDto dto, bool blue)
	{
		try {
			userNameText.text = dto.name;
			nameFrameImageList [0].gameObject.SetActive (blue ? true : false);
			nameFrameImageList [1].gameObject.SetActive (blue ? false : true);
		}
		catch(UnityException e) {
			Debug.LogError (e);
		}
	}
}

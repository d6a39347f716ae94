/*
 * Fills the profile screen's texts from SaveData and shows the player's character model frozen in
 * one pose. Start runs Initialize once, and Initialize can be called again to refresh the values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileManager : MonoBehaviour
{
	[SerializeField] private Text playerNameText;
	[SerializeField] private Text trophyNumText;
	[SerializeField] private Text laneNumText;
	[SerializeField] private Text totalGamesText;
	[SerializeField] private Text winText;
	[SerializeField] private Text winRateText;
	[SerializeField] private Text perfectText;
	[SerializeField] private Text bestScoreText;
	[SerializeField] private Text averageText;

	[SerializeField] private CharacterModelController headerCharacterModelController1;

	private void Start()
	{
		this.Initialize();
	}

	/// <summary>
	/// The lane shows StageMax + 1, so the zero-based stage index is counted from 1. Win rate is
	/// wins / games * 100 truncated to an int: 3 wins in 8 games gives 37.5 and shows "37%". With
	/// zero wins it shows "0%" without dividing.
	/// </summary>
	public void Initialize()
	{
		// プレイヤー名
		if (string.IsNullOrEmpty(SaveData.UserName))
		{
			this.playerNameText.text = "-";
		}
		else
		{
			this.playerNameText.text = SaveData.UserName;
		}
		// トロフィー
		this.trophyNumText.text = SaveData.AllRate.ToString();
		// レーン
		this.laneNumText.text = (SaveData.StageMax + 1).ToString();
		// プレイ回数
		this.totalGamesText.text = SaveData.OnlineCountAll.ToString();
		// 勝利数
		this.winText.text = SaveData.OnlineCountWin.ToString();
		// 勝率
		this.winRateText.text = (SaveData.OnlineCountWin == 0
			? "0" 
			: ((int)((float)SaveData.OnlineCountWin / SaveData.OnlineCountAll * 100)).ToString()) + "%";
		// パーフェクト
		this.perfectText.text = SaveData.PerfectGameCount.ToString();
		// ベストスコア
		bestScoreText.text = SaveData.HighScore.ToString();
		// アベレージ
		averageText.text = SaveData.ScoreAverageGet.ToString();

		
		this.headerCharacterModelController1.StencilModelShaderSet(PlayerParameter.MyCharacterID, PlayerParameter.MyHearColor, true);
		// Speed 0 stops the animator, so the header model holds a still pose.
		this.headerCharacterModelController1.NowAnimator.speed = 0;
	}
}

/// <summary>
/// 宝箱から獲得したリワードの情報
/// </summary>
public class RewardInfo
{
    /// <summary>リワードナンバー(0=コイン,1=ダイヤ,2=キャラクター,3=装備,4=ボール)</summary>
    public int rewardNumber;
    /// <summary>リワードID</summary>
    public int rewardId;
    /// <summary>獲得数</summary>
    public int rewardCount;
    /// <summary>獲得前の値</summary>
    public int oldExp;
    /// <summary>獲得後の値</summary>
    public int nowExp;
    /// <summary>レアリティ</summary>
    public int rarity;
    /// <summary>コインに変換された数</summary>
    public int coinChangeCount;

    /// <summary>
    /// Sets every field except coinChangeCount, which keeps its default 0 until GachaResult records
    /// a coin conversion. ReturnStCheck creates entries with all six values 0.
    /// </summary>
    public RewardInfo( int rewardNumber, int rewardId, int rewardCount, int oldExp, int nowExp, int rarity )
    {
        this.rewardNumber = rewardNumber;
        this.rewardId = rewardId;
        this.rewardCount = rewardCount;
        this.oldExp = oldExp;
        this.nowExp = nowExp;
        this.rarity = rarity;
    }
}

/// <summary>
/// マッチング待ち人数 (レート帯Num1～Num2に何人いるか)
/// </summary>
public class MatchingNumberPoint
{
	public int Num1 { get; private set; }
	public int Num2 { get; private set; }
	public int Point { get; private set; }

	public MatchingNumberPoint(int num1, int num2, int point)
	{
		Num1 = num1;
		Num2 = num2;
		Point = point;
	}

	/// <summary>
	/// レートが帯に入っていれば人数を数える
	/// </summary>
	public void AddNumJudge(int rate)
	{
		// Both bounds are inclusive: with Num1 1000 and Num2 1199, rates 1000 and 1199 count but
		// 1200 does not.
		if(Num1 <= rate && rate <= Num2)
		{
			Point++;
		}
	}
}

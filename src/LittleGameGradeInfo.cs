/// <summary>
/// Plain record of one mini-game result: an id, whether it was won and its grade.
/// </summary>
public class LittleGameGradeInfo
{
	public int id;
	public bool isWin;
	public int grade;
}

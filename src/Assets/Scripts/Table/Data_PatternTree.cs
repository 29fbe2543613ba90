/// <summary>
/// Groups up to five pattern IDs (0 meaning none) under Diff_ID, with a Gap and Delay that SetEvent
/// scales into its waits.
/// </summary>
[System.Serializable]
public class Data_PatternTree {
	public int ID;
	public int Diff_ID;
	public float Delay;
	public float Gap;
	public int Tree1;
	public int Tree2;
	public int Tree3;
	public int Tree4;
	public int Tree5;
}

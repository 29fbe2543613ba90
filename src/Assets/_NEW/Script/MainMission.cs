// main mission types, as SceneManager.MainMissionCheck counts them
public class MainMission {
	public const int CAR_UPGRADE = 5;
}

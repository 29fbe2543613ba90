using UnityEngine;

public class SpeedGaugeEffect : MonoBehaviour {
	public UIProgressBar Speed_Bar;
	private float MaxSpeed;		// 스피드 바 최대치
	private float NowSpeed;		// 현재 스피드

	// Use this for initialization
	void Start () {
		// Read once; later changes to maxSpeed are not reflected.
		MaxSpeed = SceneManager.instance.playerC.maxSpeed + 110;		// 부스터 ON 상태의 속도 최대치
		NowSpeed = 0f;			// 현재 스피드는 초기 0
	}
	
	// Update is called once per frame
	void Update () {
		NowSpeed = SceneManager.instance.playerC.currentSpeed;	// 현재 스피드 지속적으로 갱신
		SetSpeedGauge(NowSpeed, MaxSpeed);	// 매 프레임
	}

	public void SetSpeedGauge(float fCurSpeedGauge, float fMaxSpeedGauge)
	{
		// Ratio of current to maximum, e.g. 150 of 300 gives 0.5.
		Speed_Bar.Value = fCurSpeedGauge/fMaxSpeedGauge;
	}
}

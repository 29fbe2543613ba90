/*
 * Moves a chase camera that follows the player car's CameraLook child, choosing distance, height
 * and pitch from the car's state. Update smooths the car's horizontal velocity into a travel
 * direction. Once the scene has loaded, LateUpdate eases currentCam toward a per-state preset and
 * places the camera that far back along that direction. Outside standby, currentCam.x is the
 * distance behind the target, y the height above it and z the pitch in degrees.
 */
using UnityEngine;


public class PlayerCamera : MonoBehaviour
{
	private Player player;
	private Transform target;
	private Vector3 newTargetPos;
	
	public Vector3 standbyCam = new Vector3(-1.0f, 5f, 24);
	public Vector3 runCam = new Vector3(9.5f, 10.5f, 24);
	public Vector3 destroyCam = new Vector3(9f, 5f, 24);
	public Vector3 boosterCam = new Vector3(13.5f, 12f, 24);
	public Vector3 crashCam = new Vector3(0.5f, 5f, 0);
	private Vector3 currentCam = Vector3.zero;
	private Vector3 prevCam = Vector3.zero;
	private Vector3 wantCam = Vector3.zero;
	public float speed = 1.5f;
	public Vector3 currentVelocity = Vector3.zero;
	private Vector3 prevVelocity = Vector3.zero;
	private Vector3 newPos;
	public float[] boosterOffsets = new float[]{13.5f, 16f, 20f, 25f};
	private float currentBoosterDistance;
	
	void Awake() {
		camera.cullingMask = 1 << LayerMask.NameToLayer("Default");
	}

	// Use this for initialization
	void Start () {
		FindCameraLook();
		currentBoosterDistance = boosterOffsets[0];
		prevVelocity = currentVelocity;
		// Gives a forward direction to trail along before the car moves.
		currentVelocity.Set(0, 0, 1);
	}
	
	// Update is called once per frame
	void Update () {
		if (!target || !player) {
			if (!FindCameraLook())
				return;
		}
		
		if (target && target.parent) {
			// Each frame closes a deltaTime fraction of the gap to the parent rigidbody's
			// velocity, about 1/60 at 60 fps.
			currentVelocity = Vector3.Lerp(prevVelocity, target.parent.rigidbody.velocity, Time.deltaTime);
			currentVelocity.y = 0;	//현재 위치에서 Velocity.Y 강제 봉쇄
			prevVelocity = currentVelocity;
		}
	}
	
	void LateUpdate() {
		if (!SceneManager.instance.endLoading)	//로드가 끝나지 않았다면 처리 안함.
			return;
		
		if (target) {
			currentVelocity = currentVelocity.normalized;
			
			// Reads currentCam.y from the previous frame, because the switch below updates it
			// afterwards.
			newTargetPos = target.position + Vector3.up * currentCam.y;
			
			// At 60 fps speedD is about 0.025, so each Lerp closes roughly 2.5% of the remaining
			// gap.
			float speedD = speed * Time.deltaTime;
			
			switch (player.state) {
			case CarState.standby:
				// In standby, x holds a world z position rather than a distance, and it is copied
				// into newPos.z below.
				wantCam.Set(newTargetPos.z - standbyCam.x, standbyCam.y, standbyCam.z);
				currentCam = Vector3.Lerp(prevCam, wantCam, speedD);
				prevCam = currentCam;
				
				newPos = newTargetPos;
				newPos.z = currentCam.x;
				break;
			
			case CarState.run:
				// An x above 25, such as a world z value left from standby, snaps back to
				// standbyCam.x.
				if (currentCam.x > 25f) {
					currentCam.x = standbyCam.x;
					prevCam.x = currentCam.x;
				}
				
				if (player.carCrash) {
					wantCam.x = crashCam.x;
					wantCam.y = crashCam.y;
					speedD *= 2;
				}
				else if (player.speedUp) {
					wantCam.x = boosterCam.x;
					wantCam.y = boosterCam.y;
				}
				else {
					wantCam.x = runCam.x;
					wantCam.y = runCam.y;
				}
				wantCam.z = runCam.z;

				currentCam = Vector3.Lerp(prevCam, wantCam, speedD);
				prevCam = currentCam;
				break;
				
			case CarState.stop:
				currentCam.x = Mathf.Lerp(prevCam.x, boosterOffsets[0], speedD);
				prevCam.x = currentCam.x;
				currentCam.y = runCam.y;
				currentCam.z = runCam.z;
				wantCam = currentCam;
				break;
				
			case CarState.destroy:
				currentCam = Vector3.Lerp(prevCam, destroyCam, speedD);
				prevCam = currentCam;
				break;
				
			case CarState.booster:
			case CarState.fever:
				if (player.state == CarState.fever) {
					if (currentBoosterDistance != boosterOffsets[3])
						currentBoosterDistance = boosterOffsets[3];
				}
				else {	//총 말뚝 개수, 0~3 까지 점프대 4개, 기본 거리(0번째 말뚝) 13.5f
					// With the default offsets, combo 0–3 gives 13.5, 4–10 gives 16 and above 10
					// gives 20, while fever uses 25.
					int len = (int)player.currentCombo;
					if (len > 3) {
						if (len > 10) {
							if (currentBoosterDistance != boosterOffsets[2])
								currentBoosterDistance = boosterOffsets[2];
						}
						else
							if (currentBoosterDistance != boosterOffsets[1])
								currentBoosterDistance = boosterOffsets[1];
					}
					else
						if (currentBoosterDistance != boosterOffsets[0])
							currentBoosterDistance = boosterOffsets[0];
				}
				
				wantCam.Set(currentBoosterDistance, boosterCam.y, boosterCam.z);
				currentCam = Vector3.Lerp(prevCam, wantCam, speedD);
				prevCam = currentCam;
				break;
				
			default:
				break;
			
			}

			// Places the camera x units back along the unit travel direction; x and y are then
			// pinned to the target, so only z keeps the offset.
			if (player.state != CarState.standby)
				newPos = newTargetPos - (currentVelocity * currentCam.x);
			
			newPos.x = newTargetPos.x;
			newPos.y = newTargetPos.y;
			transform.position = newPos;
			
			transform.LookAt(newTargetPos);		//부모 객체로 셋팅하면 똑같이 따라가므로 수동셋팅.
			
			//충돌 시, 화면 핑퐁 효과
			if (player.state != CarState.stop && player.state != CarState.destroy && player.carCrash) {
				// The added 0–1.5 degrees goes into currentCam but not prevCam, so the next Lerp
				// starts from prevCam and the shake does not build up.
				float offset = Mathf.PingPong(Time.time * 35f, 1.5f);
				currentCam.z += offset;
			}
			
			transform.rotation = Quaternion.Euler(currentCam.z, 0, 0);
		}
	}
	
	/// <summary>
	/// Returns false when there is no player or no CameraLook-tagged transform (the player's own
	/// transform included), and Update then retries every frame.
	/// </summary>
	bool FindCameraLook() {
		player = SceneManager.instance.playerC;
		if (player != null) {
			Transform[] childs = player.GetComponentsInChildren<Transform>();
			foreach(Transform child in childs) {
	            if (child.tag == "CameraLook") {
					target = child;
					return true;
				}
		    }
		}
		
		return false;
	}
}

/*
 * Moves a fever background along z relative to the player's car during a timed fever. FeverStart
 * places it 300 units ahead of the car and starts the countdown; Update slides it back toward a
 * point 10 units behind the car, runs a short bounce through FeverLastEffect when it arrives, and
 * then follows that point. When the countdown falls to 1.1 s it calls player.FeverReduce once;
 * FeverEnd and Reset finish the cycle by setting end.
 */
using UnityEngine;
using System.Collections;

public class FeverBackground : MonoBehaviour
{
	public Player player;

	public float durationTime;
	public bool feverStart;
	public bool moveing;
	public bool lastEffect;
	public bool end;
	public float playerPosZ;
	
	private bool once = false;
	public Vector3 position = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
		durationTime = 0f;
		moveing = false;
		feverStart = false;
		end = false;
		once = false;
	}

	public void Reset()
	{
		durationTime = 0f;
		moveing = false;
		feverStart = false;
		end = true;
		once = false;
		StopCoroutine("FeverLastEffect");
		StopCoroutine("FeverEnd");
	}
	// Update is called once per frame
	void Update ()
	{
		// The countdown stops once durationTime reaches 1.1 or less, so a 10 s fever runs this
		// branch for about 8.9 s.
		if(durationTime > 1.1f)
		{
			durationTime -= Time.deltaTime;
		
			playerPosZ = player.carPos.z - 10f;
			// 移動開始判定
			if(playerPosZ < this.transform.localPosition.z)
			{
				if(!moveing)
				{
					// While the bounce runs, moving is not restarted even if the object is ahead
					// again.
					if(!lastEffect)
					{
						moveing = true;
					}
				}
			}
						// 移動終了判定
			else
			{
				if(moveing)
				{
					moveing = false;
					// Started by name, so Reset can stop it with StopCoroutine.
					StartCoroutine("FeverLastEffect");
				}
			}
				
			if(lastEffect)
			{
				// PingPong of time times 50 over 1.0 swings z between playerPosZ and playerPosZ +
				// 1 many times a second.
				float t = Mathf.PingPong(Time.time * 50f, 1.0f);	// 往復
				position.z = playerPosZ + t;
				this.transform.localPosition = position;
			}
			else if(moveing)
			{
				position.z -= Time.deltaTime * 50f;
				this.transform.localPosition = position;
			}
			else
			{
				position.z = playerPosZ;
				this.transform.localPosition = position;
			}
		}
		else if(!end)
		{
			if(moveing)
			{
				position.z -= Time.deltaTime * 40f;
				this.transform.localPosition = position;
			}
			
			// once limits FeverReduce to a single call per fever; FeverStart clears it.
			if(once == false)
			{
				once = true;
				// フィーバー終了メソッド
				player.FeverReduce();
			}
		}
	}

	// フィーバースタート
	public void FeverStart(float sec)
	{
		// プレイヤーの現在位置を基準にしてフィーバー開始位置を決める
		if(player)
		{
			player.UseFever();
			
			// フィーバー時間をセットする
			durationTime = sec;
			moveing = true;
			feverStart = true;
			end = false;
			once = false;
			// とりあえず速度が速い分離す
			position = this.transform.localPosition;
			position.z = player.carPos.z + 300f;
			this.transform.localPosition = position;
		}
	}

	// フィーバー終了
	public IEnumerator FeverEnd()
	{
		moveing = true;
		// Keeps the background sliding for 0.1 s before end stops every further position update in
		// Update.
		yield return new WaitForSeconds(0.1f);
		moveing = false;
		end = true;
		once = true;
		
		if(player)
		{
			player.StopFever();
		}
		
		player.boosterC.BoosterUpgrade();
	}

	// 最終エフェクト
	private IEnumerator FeverLastEffect()
	{
		lastEffect = true;
		yield return new WaitForSeconds(0.1f);
		lastEffect = false;
	}
}

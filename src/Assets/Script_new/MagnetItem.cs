/*
 * Acts as a spinning magnet: each frame it finds coin triggers within 25 units and eases them
 * toward a point just ahead of itself on z, and on trigger contact it collects them. Collection
 * plays a sound, credits coins through the in-game UI, shows the trigger's effect and deactivates
 * it. Both paths accept only objects tagged AssistTrigger whose TriggerEvent type is None, Coin1
 * or Coin10.
 */
using UnityEngine;

public class MagnetItem : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if(gameObject.active)
		{
			// Rad2Deg degrees per second is one radian per second, about 57.3 degrees.
			transform.Rotate(Vector3.forward * Time.deltaTime * Mathf.Rad2Deg);
			// objectから指定数値のオフセットの間にいるコリジョンを取得する
			Collider[] hitCollider = Physics.OverlapSphere (transform.position, 25);
			for (int i = 0; i < hitCollider.Length; i++)
			{
				GameObject hitObject = hitCollider[i].transform.gameObject;
				if(hitObject)
				{
					if(hitObject.tag == "AssistTrigger")
					{
						TriggerEvent te = hitObject.GetComponent<TriggerEvent>();
						if(te)
						{
							// 衝突したのがコインの時
							if(    te.type == TriggerType.None 
								|| te.type == TriggerType.Coin1 
								|| te.type == TriggerType.Coin10)
							{
								// 目標位置を取得
								Vector3 targetPos = this.transform.position;
								// The target leads by 3 units on z below speed 500 and by 6 units
								// at or above it.
								if(SceneManager.instance.playerC.currentSpeed < 500f)
								{
									// 速度が通常のとき
									targetPos.z += 3f;
								}
								else
								{
									// 速度が早いとき
									targetPos.z += 6f;
								}
								// 目標位置へ引き寄せる
								hitObject.transform.position = Vector3.Lerp(hitObject.transform.position, targetPos, Time.deltaTime * 10);
							}
						}
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		Transform hitObject = other.gameObject.transform;	// 衝突相手のオブジェクトを格納
		if(hitObject)
		{
			if(hitObject.tag == "AssistTrigger")
			{
				TriggerEvent te = hitObject.GetComponent<TriggerEvent> ();	// 衝突相手のスクリプトを格納
				if(te)
				{
					if(		te.type == TriggerType.None 
						||  te.type == TriggerType.Coin1 
						||  te.type == TriggerType.Coin10)
					{
						// 状態によって音と取得量を決める
						if(te.type == TriggerType.None)
						{
							SoundManager.instance.PlaySFX("get_item_coin");
							SceneManager.instance.inGameUI.GetBoosterItem();
							SceneManager.instance.inGameUI.GetCoinItem(1);
						}
						else if(te.type == TriggerType.Coin1)
						{
							SoundManager.instance.PlaySFX("get_item_coin");
							SceneManager.instance.inGameUI.GetCoinItem(10);
						}
						else if(te.type == TriggerType.Coin10)
						{
							SoundManager.instance.PlaySFX("get_item_bigcoin");
							SceneManager.instance.inGameUI.GetCoinItem(100);
						}
					
						te.ShowEffect();
						// Deactivating the trigger keeps it from being pulled or collected again.
						te.gameObject.SetActiveRecursively(false);
					}
				}
			}
		}
	}
}

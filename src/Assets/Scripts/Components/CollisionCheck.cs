/*
 * Resolves contact between cars when another car's "CarCollider" enters this trigger, choosing the
 * outcome from the root tags of both objects (Player, Npc or Boss). For each pair it works out the
 * side each car is on, a remapped lateral gap and a forward speed, then hands these to
 * ClashProcessing on both cars. When the player is boosting or in fever, the other car is
 * destroyed through DestroyedByCrash. Destroyer NPCs can also cost the player a shield or a life,
 * or destroy the player or other NPCs.
 */
using UnityEngine;
public class CollisionCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		
		//충돌처리
		if(other.name != "CarCollider")return;				
		if(other.transform.root != null)
		{
			Boss boss = transform.root.GetComponent<Boss>();
			Npc npc = transform.root.GetComponent<Npc>();
			// A trigger on a non-Boss car acts only when that car has an Npc component with liftUp
			// at 0; a lifted NPC takes no collisions.
			if(boss == null)
			{
				if(npc == null || npc.liftUp != 0) {
					return;
				}
			}
			
			float horizontalDist = 0;
			float verticalSpeed = 0;
			Transform target = other.transform.root;
			if(target.tag == "Player")
			{
				if(transform.root.tag == "Npc")
				{
					// Direction codes: on x, the car with the greater x gets 2 and the other gets
					// 1; on z, the car ahead gets 1 and the one behind gets 2. Equal coordinates
					// leave both codes at 0 and the gap at 0.
					int myCarDir = 0;
					int carDir = 0; 
					int myVertDir = 0;				
					int vertDir = 0;					
					Player player = target.GetComponent<Player>();
					if(player)
					{					
						if(!player.gameObject.active)return;
						// Unless the player is in fever, a destroyer NPC first removes the shield
						// if present. Otherwise it takes a life and starts the protective coat,
						// or, with no lives left and not unbeatable, destroys the player and stops
						// here.
						if(npc.destroyer)
						{
						    if(player.protect)
							{
								if(player.state != CarState.fever)
								{
									EventManager.instance.RemoveShildEvent();
								}
							}else {								
								if(player.state != CarState.fever)
								{
									if(player.currentLife > 0)
									{
										SceneManager.instance.inGameUI.Damaged();
										player.currentLife--;
										StartCoroutine(player.ProtectiveCoatActive());
									}else if(!player.unbeatable){								
										player.MyDestroy();
										return;							
									}														
								}
							}							
						}
						// x 방향 충돌 처리하기				
						if(npc.carPos.x > player.carPos.x)
						{
							horizontalDist = Mathf.Abs(npc.carPos.x - player.carPos.x);
							// The gap is remapped so overlapping cars push harder: under 1.5 it
							// becomes 3 minus the gap (0.5 gives 2.5), from 1.5 to 3 it is halved
							// (2 gives 1), and above 3 it is left as is.
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 2;				
							myCarDir = 1;
						}else if(npc.carPos.x < player.carPos.x)
						{
							horizontalDist = Mathf.Abs(player.carPos.x - npc.carPos.x);
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 1;		
							myCarDir = 2;		
							
						}						
						//y방향 충돌
						if(npc.carPos.z > player.carPos.z)
						{
							myVertDir = 2;
							vertDir = 1;
							// The forward speed comes from whichever car is further along z; when
							// both are level the player's speed is used.
							verticalSpeed = npc.rigidbody.velocity.z;
						}else if(npc.carPos.z < player.carPos.z)
						{
							myVertDir = 1;
							vertDir = 2;
							verticalSpeed = player.rigidbody.velocity.z;
						}else{
							myVertDir = 0;
							vertDir = 0;
							verticalSpeed = player.rigidbody.velocity.z;
						}
						// In booster or fever the player destroys the NPC outright. The last
						// argument to NpcDestory is 2 for a destroyer NPC and 1 otherwise.
						if(player.state == CarState.booster || player.state == CarState.fever)
						{
							if(npc.destroyer)
							{
								player.NpcDestory(myCarDir,myVertDir,2);
							}else{
								player.NpcDestory(myCarDir,myVertDir,1);							
							}											
							npc.DestroyedByCrash(carDir);
						}else{
							// In a normal crash both cars get the same gap and speed but opposite
							// direction codes, so each reacts from its own side.
							SoundManager.instance.PlaySFX("car_crash");													
							npc.ClashProcessing(carDir,vertDir,horizontalDist,verticalSpeed);
							player.ClashProcessing(myCarDir,myVertDir,horizontalDist,verticalSpeed);						
						}
					}
				}else if(transform.root.tag == "Boss"){					
					// A boss in the Null or RunAway state ignores contact with the player.
					if(boss.bossState == Boss.BossState.Null
									|| boss.bossState == Boss.BossState.RunAway)
						return;
					int myCarDir = 0;
					int carDir = 0; 
					int myVertDir = 0;				
					int vertDir = 0;					
					Player player = target.GetComponent<Player>();
					if(player && !player.gameObject.active)return;
					// x 방향 충돌 처리하기				
					if(boss.carPos.x > player.carPos.x)
					{
						horizontalDist = Mathf.Abs(boss.carPos.x - player.carPos.x);						
						if(horizontalDist < 1.5f)
						{
							horizontalDist = 1.5f 
								+ (1.5f- horizontalDist);							
						}else if (horizontalDist <= 3f)
						{
							horizontalDist *= 0.5f;
						}
						carDir = 2;				
						myCarDir = 1;							
					}else if(boss.carPos.x < player.carPos.x)
					{
						horizontalDist = Mathf.Abs(player.carPos.x - boss.carPos.x);							
						if(horizontalDist < 1.5f)
						{
							horizontalDist = 1.5f 
								+ (1.5f- horizontalDist);							
						}else if (horizontalDist <= 3f)
						{
							horizontalDist *= 0.5f;
						}
						carDir = 1;		
						myCarDir = 2;										
					}
					//y방향 충돌
					if(boss.carPos.z > player.carPos.z)
					{
						myVertDir = 2;							
						vertDir = 1;
						verticalSpeed = boss.rigidbody.velocity.z;
					}else if(boss.carPos.z < player.carPos.z)
					{
						myVertDir = 1;							
						vertDir = 2;
						verticalSpeed = player.rigidbody.velocity.z;
					}else{
						myVertDir = 0;
						vertDir = 0;
						verticalSpeed = player.rigidbody.velocity.z;
					}
					if(player.state == CarState.booster || player.state == CarState.fever)
					{
						// isCrash is set before DestroyedByCrash is called, so the boss is already
						// flagged when the destruction runs.
						boss.isCrash = true;
						if(boss.destroyer)
						{
							player.NpcDestory(myCarDir,myVertDir,2);
						}else{
							player.NpcDestory(myCarDir,myVertDir,1);							
						}										
						boss.DestroyedByCrash(carDir);
					}else{
						SoundManager.instance.PlaySFX("car_crash");						
						boss.ClashProcessing(carDir,vertDir,horizontalDist,verticalSpeed);
						player.ClashProcessing(myCarDir,myVertDir,horizontalDist,verticalSpeed);						
					}
				}
			}else if(target.tag == "Boss")
			{
				if(transform.root.tag == "Npc")
				{
					// An NPC hitting a boss is always destroyed. Only the x side is worked out,
					// and an NPC level with the boss on x passes direction 0.
					Boss targetBoss = target.GetComponent<Boss>();
					if(targetBoss)
					{					
						int carDir = 0; 	
						if(npc.carPos.x > targetBoss.carPos.x)
						{
							horizontalDist = Mathf.Abs(npc.carPos.x - targetBoss.carPos.x);						
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 2;																
						}else if(npc.carPos.x < targetBoss.carPos.x)
						{
							horizontalDist = Mathf.Abs(targetBoss.carPos.x - npc.carPos.x);
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 1;											
						}						
						npc.DestroyedByCrash(carDir);							
					}					
				}else if(transform.root.tag == "Player")
				{
					
					if(boss.bossState == Boss.BossState.Null
									|| boss.bossState == Boss.BossState.RunAway)
						return;
					int myCarDir = 0;
					int carDir = 0; 
					int myVertDir = 0;				
					int vertDir = 0;					
					Player player = target.GetComponent<Player>();
					if(player && !player.gameObject.active)return;
					// x 방향 충돌 처리하기				
					if(boss.carPos.x > player.carPos.x)
					{
						horizontalDist = Mathf.Abs(boss.carPos.x - player.carPos.x);						
						if(horizontalDist < 1.5f)
						{
							horizontalDist = 1.5f 
								+ (1.5f- horizontalDist);							
						}else if (horizontalDist <= 3f)
						{
							horizontalDist *= 0.5f;
						}
						carDir = 2;				
						myCarDir = 1;							
					}else if(boss.carPos.x < player.carPos.x)
					{
						horizontalDist = Mathf.Abs(player.carPos.x - boss.carPos.x);							
						if(horizontalDist < 1.5f)
						{
							horizontalDist = 1.5f 
								+ (1.5f- horizontalDist);							
						}else if (horizontalDist <= 3f)
						{
							horizontalDist *= 0.5f;
						}
						carDir = 1;		
						myCarDir = 2;										
					}
					//y방향 충돌
					if(boss.carPos.z > player.carPos.z)
					{
						myVertDir = 2;							
						vertDir = 1;
						verticalSpeed = boss.rigidbody.velocity.z;
					}else if(boss.carPos.z < player.carPos.z)
					{
						myVertDir = 1;							
						vertDir = 2;
						verticalSpeed = player.rigidbody.velocity.z;
					}else{
						myVertDir = 0;
						vertDir = 0;
						verticalSpeed = player.rigidbody.velocity.z;
					}
					if(player.state == CarState.booster || player.state == CarState.fever)
					{
						boss.isCrash = true;
						if(boss.destroyer)
						{
							player.NpcDestory(myCarDir,myVertDir,2);
						}else{
							player.NpcDestory(myCarDir,myVertDir,1);							
						}										
						boss.DestroyedByCrash(carDir);
					}else{
						SoundManager.instance.PlaySFX("car_crash");						
						boss.ClashProcessing(carDir,vertDir,horizontalDist,verticalSpeed);
						player.ClashProcessing(myCarDir,myVertDir,horizontalDist,verticalSpeed);						
					}
				}
			}else if(target.tag == "Npc"){
				if(transform.root.tag == "Boss"){
					Npc targetNpc = target.GetComponent<Npc>();
					if(targetNpc)
					{					
						// A lifted NPC is skipped, so a boss does not destroy it.
						if(targetNpc.liftUp != 0)return;
						int carDir = 0; 	
						if(targetNpc.carPos.x > boss.carPos.x)
						{
							horizontalDist = Mathf.Abs(targetNpc.carPos.x - boss.carPos.x);						
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 2;																
						}else if(targetNpc.carPos.x < boss.carPos.x)
						{
							horizontalDist = Mathf.Abs(boss.carPos.x - targetNpc.carPos.x);
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 1;											
						}						
						targetNpc.DestroyedByCrash(carDir);							
					}
				}else if(transform.root.tag == "Npc"){
					int myCarDir = 0;
					int carDir = 0; 
					int myVertDir = 0;				
					int vertDir = 0;					
					Npc target_npc = target.GetComponent<Npc>();
					if(target_npc)
					{
						// As with the trigger owner's check, a lifted target NPC takes part in no
						// NPC-to-NPC collision.
						if(target_npc.liftUp != 0)return;							
						// x 방향 충돌 처리하기				
						if(npc.carPos.x > target_npc.carPos.x)
						{
							horizontalDist = Mathf.Abs(npc.carPos.x - target_npc.carPos.x);						
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 2;				
							myCarDir = 1;
						}else if(npc.carPos.x < target_npc.carPos.x)
						{
							horizontalDist = Mathf.Abs(target_npc.carPos.x - npc.carPos.x);
							if(horizontalDist < 1.5f)
							{
								horizontalDist = 1.5f 
									+ (1.5f- horizontalDist);
							}else if (horizontalDist <= 3f)
							{
								horizontalDist *= 0.5f;
							}
							carDir = 1;		
							myCarDir = 2;		
							
						}						
						//y방향 충돌
						if(npc.carPos.z > target_npc.carPos.z)
						{
							myVertDir = 1;
							vertDir = 2;
							verticalSpeed = npc.rigidbody.velocity.z;
						}else if(npc.carPos.z < target_npc.carPos.z)
						{
							
							myVertDir = 2;
							vertDir = 1;
							verticalSpeed = target_npc.rigidbody.velocity.z;
						}else{
							myVertDir = 0;
							vertDir = 0;
							verticalSpeed = target_npc.rigidbody.velocity.z;
						}
						
						// Destroyer rules: two destroyers both clash, a destroyer and a normal NPC
						// leave the normal one destroyed and the destroyer clashing, and two
						// normal NPCs both clash.
						if(npc.destroyer)
						{
							if(target_npc.destroyer)
							{
								target_npc.ClashProcessing(myCarDir,vertDir, horizontalDist, verticalSpeed);
							}else{
								target_npc.MyDestroy();
							}
							npc.ClashProcessing(carDir,myVertDir, horizontalDist, verticalSpeed);												
						}else{
							if(target_npc.destroyer)
							{
								npc.MyDestroy();
								target_npc.ClashProcessing(myCarDir,vertDir, horizontalDist, verticalSpeed);
							}else{
								target_npc.ClashProcessing(myCarDir,vertDir, horizontalDist, verticalSpeed);
								npc.ClashProcessing(carDir,myVertDir, horizontalDist, verticalSpeed);							
							}
						}
					}
				}
			}
		}
	}
}

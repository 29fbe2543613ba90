/*
 * Turns left and right steering input into calls on the player car. Update samples input every
 * frame into leftMove and rightMove. FixedUpdate then applies those flags to the Player on the
 * physics step, so the two methods share state only through the public flags.
 */
using UnityEngine;

public class MoveController : MonoBehaviour {
	
	public UIButton BtnLeft;
	public UIButton BtnRight;

	public bool leftMove;
	public bool rightMove;
	Player player;

	void Start()
	{
		player = SceneManager.instance.playerC;
	}

	public void SetPlayer(Player p)
	{
		player = p;
	}

	void Update () {
		if(null == player || !SceneManager.instance.gameStart)
		{
			return;
		}

		if (BtnLeft && BtnRight)
		{            
			// The flags are cleared every frame, so a released key or lifted finger stops steering
			// on the next physics step.
			leftMove = false;
			rightMove = false;

			if (Application.isEditor)
			{
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					leftMove = true;
				}

				if (Input.GetKey(KeyCode.RightArrow))
				{
					rightMove = true;
				}

			}
			else
			{
				foreach (Touch t in Input.touches)
				{
					RaycastHit hit;

					// Each touch is cast from the UI camera, so two fingers can set both flags at
					// once.
					if (Physics.Raycast(SceneManager.instance.inGameUI.CamUI.ScreenPointToRay(t.position), out hit, UIManager.instance.rayDepth, UIManager.instance.rayMask.value))
					{
						if (hit.collider == BtnLeft.collider)
						{
							leftMove = true;
						}
						if (hit.collider == BtnRight.collider)
						{
							rightMove = true;
						}
					}
				}            
			}
		}
	}

    /// <summary>
    /// USE FIXED UPDATE : MOVE!!!!
    /// </summary>

	void FixedUpdate()
	{
		if(player == null || !SceneManager.instance.gameStart)
		{
			return;
		}

		// Steering input is ignored once lapTime has run out.
		if(SceneManager.instance.lapTime <= 0)
		{
			return;
		}

		// Holding both directions or neither zeroes the steer value and clears both direction
		// flags on the Player.
		if (leftMove && rightMove)
		{
			if (player.moveSteer != 0)
			{
				player.moveSteer = 0;
			}
			player.moveLeft = false;
			player.moveRight = false;
		}
		else if (leftMove && !rightMove)
		{
			player.moveRight = false;
			player.moveLeft = true;
			player.LeftMove();
		}
		else if (!leftMove && rightMove)
		{
			player.moveLeft = false;
			player.moveRight = true;
			player.RightMove();
		}
		else
		{
			if (player.moveSteer != 0)
			{
				player.moveSteer = 0;
			}
			player.moveLeft = false;
			player.moveRight = false;
		}
	}
}

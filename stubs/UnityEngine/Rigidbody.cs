// Stand-in for UnityEngine's Rigidbody (Unity 3 API): a velocity that Physics.Simulate moves the object by each fixed
// step, and AddForce by ForceMode. Plainness choice: no gravity, no drag, no rotation (the game drives its cars by
// velocity and never needs them), so useGravity is not simulated.
namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			default: velocity += force; break;
			}
		}
	}
}

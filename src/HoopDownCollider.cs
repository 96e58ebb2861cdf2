/*
 * Forwards every trigger entry on this collider to the hoop's lower-collider check.
 */
using UnityEngine;

public class HoopDownCollider : MonoBehaviour
{
	public Hoop ThisHoop;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		print("Down");
		ThisHoop.LowerCollider();
	}
}

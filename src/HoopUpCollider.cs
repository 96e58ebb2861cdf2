/*
 * Marks the hoop's upper opening as passed whenever anything enters this trigger.
 */
using UnityEngine;

public class HoopUpCollider : MonoBehaviour
{
	public Hoop ThisHoop;

	private void OnTriggerEnter2D(Collider2D collider)
	{
		ThisHoop.UpperCollider();
	}
}

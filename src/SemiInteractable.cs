/*
 * Lets something pass through a solid collider: the first contact turns it into a trigger, and it
 * becomes solid again once the object leaves.
 */
using UnityEngine;

public class SemiInteractable : MonoBehaviour
{
	private Collider2D collider;

	private void Awake()
	{
		collider = GetComponent<Collider2D>();
	}

	private void OnCollisionEnter2D(Collision2D collision2D)
	{
		collider.isTrigger = true;
	}

	private void OnTriggerEnter2D(Collider2D collider2D)
	{
	}

	private void OnTriggerExit2D(Collider2D collider2D)
	{
		collider.isTrigger = false;
	}
}

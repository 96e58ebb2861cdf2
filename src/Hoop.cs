/*
 * Moves one hoop in from the screen edge, records how the ball touches it, and tells GameManager
 * when a basket is made. Spawned places the hoop offscreen and slides it in with its colliders
 * off, pointing the DrawLine for its side at its points. Finished slides the hoop back out and
 * destroys it. HoopPart and the up and down collider scripts report contacts, which set the flags
 * that GetComboType reads when AddScore asks for them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Hoop : MonoBehaviour
{
	private EDir dir;
	public Transform Anchor, Hinge;

	public Transform[] CoinLocs;
	public Collider2D[] AllCollider2Ds;
	public List<LineRenderer> lineRenderers;

	public Transform[] starts;
	public Transform[] ends;

	/// <summary>
	/// Offscreen and resting x positions for a 9:16 screen; Spawned scales both by the real aspect
	/// ratio.
	/// </summary>
	private float start = 6.15f;
	private float end = 3.4f;
	private float currentAspect;
	private float refrenceAspect = 9f / 16f;
	private bool upperColliderHit = false;
	private bool active = false;
	public float CleanShotResetTime = 1f;
	private float cleanShotTimer = 0;

	private bool cleanShot = true;
	private bool hitBackHoop = false;
	private float HitBackResetTime = 1f;
	private float hitBackTimer = 0f;
	private bool hitFrontRing = false;
	private bool hitBackRing = false;
	private bool ballInVicinity = false;

	public void Spawned(EDir dir, bool coin = false)
	{
		currentAspect = Camera.main.aspect;
		// With an aspect of 0.5 the factor is 0.5 / 0.5625 ≈ 0.89, so start becomes about 5.47 and
		// end about 3.02.
		start *= currentAspect / refrenceAspect;
		end *= currentAspect / refrenceAspect;
		active = true;
		this.dir = dir;

		transform.position = new Vector2(dir == EDir.Right ? start : -start, Random.Range(-2.5f, 2.8f));

		if (coin)
		{
			var index = Random.Range(0, CoinLocs.Length);
			GameObject go = Instantiate(MyAssetManager.Instance.CoinPrefab, CoinLocs[index], false);
			go.transform.localPosition = Vector3.zero;
		}

		// The colliders stay off until the slide-in ends, so the ball cannot hit a moving hoop or
		// score on it.
		for (int i = 0; i < AllCollider2Ds.Length; i++)
		{
			AllCollider2Ds[i].enabled = false;
		}
		StartCoroutine(ISpawned());
	}

	private IEnumerator ISpawned()
	{
		if (dir == EDir.Left)
		{
			DrawLine.LeftInstance.End();
			DrawLine.LeftInstance.Use(starts, ends);
		}
		else
		{
			DrawLine.RightInstance.End();
			DrawLine.RightInstance.Use(starts, ends);
		}
		float target = dir == EDir.Right ? end : -end;
		int speed = 5;
		Vector3 pos = transform.position;
		float timer = 1f;
		// Waits one physics step and then 1 scaled second, then slides in at 5 units per second;
		// the line after the loop snaps the hoop onto the target, because the last step can
		// overshoot it.
		yield return new WaitForFixedUpdate();
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (dir == EDir.Right)
		{
			while (transform.position.x > target)
			{
				pos.x -= speed * Time.deltaTime;
				transform.position = pos;
				yield return new WaitForEndOfFrame();
			}
		}
		else if (dir == EDir.Left)
		{
			while (transform.position.x < target)
			{
				pos.x += speed * Time.deltaTime;
				transform.position = pos;
				yield return new WaitForEndOfFrame();
			}
		}
		transform.position = new Vector2(target, transform.position.y);
		for (int i = 0; i < AllCollider2Ds.Length; i++)
		{
			AllCollider2Ds[i].enabled = true;
		}
	}

	private IEnumerator IFinished()
	{
		double target = dir == EDir.Right ? 5.2 : -5.2;
		int speed = 10;
		Vector3 pos = transform.position;
		float timer = 1f;

		while (timer > 0)
		{
			timer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (dir == EDir.Right)
		{
			while (transform.position.x < target)
			{
				pos.x += speed * Time.deltaTime;
				transform.position = pos;
				yield return new WaitForEndOfFrame();
			}
		}
		else if (dir == EDir.Left)
		{
			while (transform.position.x > target)
			{
				pos.x -= speed * Time.deltaTime;
				transform.position = pos;
				yield return new WaitForEndOfFrame();
			}
		}
		if (dir == EDir.Left)
		{
			// The line on this side is ended only if it still uses this hoop's first start point,
			// so a newer hoop that has taken over the line keeps it.
			if (starts[0] == DrawLine.LeftInstance.starts[0])
			{
				DrawLine.LeftInstance.End();
			}
		}
		else
		{
			if (starts[0] == DrawLine.RightInstance.starts[0])
			{
				DrawLine.RightInstance.End();
			}
		}
		transform.position = new Vector2(dir == EDir.Right ? 5.2f : -5.2f, transform.position.y);
		Destroy(gameObject);
	}

	public void Finished()
	{
		StartCoroutine(IFinished());
	}

	public void UpperCollider()
	{
		upperColliderHit = true;
	}

	public void LowerCollider()
	{
		// A score needs the ball to have passed the upper trigger first, and clearing active lets
		// each hoop score at most once.
		if (upperColliderHit & active)
		{
			active = false;
			GameManager.Instance.AddScore();
		}
	}

	public void HoopBackHit()
	{
		cleanShotTimer = 0;
		cleanShot = false;
		hitBackHoop = true;
		hitBackTimer = 0;
		AudioManager.Instance.PlayBallHitBoard();
	}

	public void RingFrontHit()
	{
		// A front-ring touch also clears hitBackHoop, so a board touch followed by a front-ring
		// touch gives no combo.
		hitFrontRing = true;
		cleanShotTimer = 0;
		cleanShot = false;
		hitBackHoop = false;
		AudioManager.Instance.PlayBallHitRing();
	}

	public void RingBackHit()
	{
		cleanShotTimer = 0;
		cleanShot = false;
		hitBackRing = true;
		hitBackHoop = false;
		AudioManager.Instance.PlayBallHitRing();
	}

	private void Update()
	{
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		// Any collider leaving this hoop's trigger resets all touch flags, so only touches made
		// since the last exit count toward the combo.
		cleanShot = true;
		hitBackHoop = false;
		hitBackRing = false;
		hitFrontRing = false;
	}

	/// <summary>
	/// CleanShot wins when nothing was touched since the last exit. BackHit needs a board touch
	/// that no ring touch followed and no front-ring touch at all; any other mix gives None.
	/// </summary>
	public EComboType GetComboType()
	{
		if (cleanShot)
		{
			return EComboType.CleanShot;
		}
		if (hitBackHoop && !hitFrontRing)
		{
			return EComboType.BackHit;
		}
		return EComboType.None;
	}
}

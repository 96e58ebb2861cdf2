/*
 * Runs a slot-machine flicker of locked ball sprites until the player presses the button. The
 * press unlocks a random locked ball, saves the profile, and reports this slot's index to
 * MysteryBallsOfferPopup.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MysteryBall : MonoBehaviour
{
	private MysteryBallsOfferPopup popup;
	public Image BallImage;
	public GameObject QuestionMark;
	public Button BallButton;

	private int index;

	private bool finished = true;
	public bool Finished
	{
		get
		{
			return finished;
		}
	}

	private void Awake()
	{
		finished = true;
		BallImage.sprite = MyAssetManager.Instance.LockedBall;
	}

	public void Activate(MysteryBallsOfferPopup popup, int index)
	{
		this.index = index;
		finished = false;
		this.popup = popup;
		QuestionMark.SetActive(true);
		finished = false;
		StartCoroutine(RandomBallSlotMachineAnim());
	}

	/// <summary>
	/// Waits on real time, so the flicker keeps running when timeScale is 0; it loops until
	/// StopAllCoroutines in Button ends it.
	/// </summary>
	public IEnumerator RandomBallSlotMachineAnim()
	{
		var ballSprites = new List<int>();
		for (int i = 0; i < PlayerProfile.Instance.Balls.Length; i++)
		{
			if (!PlayerProfile.Instance.Balls[i])
			{
				ballSprites.Add(i);
			}
		}
		while (true)
		{
			yield return new WaitForSecondsRealtime(.1f);
			int random = Random.Range(0, ballSprites.Count);
			BallImage.sprite = MyAssetManager.Instance.Balls[ballSprites[random]];
		}
	}

	public void Button()
	{
		// Only one unlock is allowed per Activate, because finished is cleared there and set again
		// here.
		if (finished)
		{
			return;
		}
		QuestionMark.SetActive(false);
		StopAllCoroutines();

		var ballSprites = new List<int>();
		for (int i = 0; i < PlayerProfile.Instance.Balls.Length; i++)
		{
			if (!PlayerProfile.Instance.Balls[i])
			{
				ballSprites.Add(i);
			}
		}
		// The unlocked ball is drawn fresh, separate from whichever sprite the flicker was showing
		// at the press.
		var ballIndex = Random.Range(0, ballSprites.Count);
		PlayerProfile.Instance.UnlockBall(ballSprites[ballIndex]);
		PlayerProfile.SaveProfile();
		BallImage.sprite = MyAssetManager.Instance.Balls[ballSprites[ballIndex]];
		finished = true;
		MysteryBallsOfferPopup.Instance.BallUnlocked(index);
	}
}

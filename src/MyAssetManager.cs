/*
 * Holds the assets assigned to this scene object (prefabs, sprites, materials and sounds) behind a
 * lazily found singleton. It also deals cheering-view indexes without repeats until every index
 * has been used. Awake and Init both register the instance, and OnDestroy clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyAssetManager : MonoBehaviour
{
	#region Soundarray Class

	[System.Serializable]
	public class SoundArray
	{
		public AudioClip[] sounds;
	}
	#endregion

	#region Singleton
	private static MyAssetManager _instance;

	public static MyAssetManager Instance
	{
		get
		{
			return _instance ?? (_instance = FindObjectOfType<MyAssetManager>());
		}
	}
	#endregion

	#region InspectorShit

	[Space(10)]
	public GameObject CoinPrefab;

	[Space(10)]
	public MeshRenderer[] CheeringView;

	[Space(10)]
	public Material[] CheeringMaterials;

	[Space(10)]
	public Sprite[] BackGrounds, Balls;
	public Sprite LockedBall;

	[Space(10)]
	public Sprite[] ShopBackLocked, ShopBackUnLocked;

	[Space(10)]
	public Sprite[] CoinPackSprites;
	public Sprite RandomBallPack;

	[Space(10)]
	public Sprite LeftTabOrange;
	public Sprite MiddleTabOrange, RightTabOrange, LeftTabGreen, MiddleTabGreen, RightTabGreen;

	[Space(10)]
	public AudioClip BackgroundMusic;

	public AudioClip BallHitGroundSound;
	public AudioClip BallHitBoardSound;
	public AudioClip BallHitRingSound;
	public AudioClip ScoreSound;
	public AudioClip GameOverSound;
	public AudioClip CoinSound;
	public AudioClip InNetSound;
	public AudioClip BuySound;
	public AudioClip StartGameWhistle, BallTapSound;
	public SoundArray[] CheeringSounds;

	public AudioClip BooingSound;
	#endregion

	public List<int> availableCheeringPeople;

	public GameObject lineRenderer;

	/// <summary>
	/// Refills the pool with every index from 0 to CheeringView.Length - 1.
	/// </summary>
	public void ResetAvailabelCheeringPeople()
	{
		if (availableCheeringPeople != null)
		{
			availableCheeringPeople.Clear();
		}
		else
		{
			availableCheeringPeople = new List<int>();
		}
		for (int i = 0; i < CheeringView.Length; i++)
		{
			availableCheeringPeople.Add(i);
		}
	}

	/// <summary>
	/// Draws a random index and removes it from the pool, refilling the pool when it is empty; with
	/// three views it might deal 2, 0, 1 before the pool refills.
	/// </summary>
	public int GetCheeringIndex()
	{
		if (availableCheeringPeople == null || availableCheeringPeople.Count <= 0)
		{
			ResetAvailabelCheeringPeople();
		}
		var index = Random.Range(0, availableCheeringPeople.Count);
		var result = availableCheeringPeople[index];
		// Removing by value is enough here, because the pool holds each index only once.
		availableCheeringPeople.Remove(availableCheeringPeople[index]);
		return result;
	}

	public Material GetCheeringMaterial()
	{
		int index = Random.Range(0, CheeringMaterials.Length);
		return CheeringMaterials[index];
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	private void Awake()
	{
		_instance = this;
	}

	public void Init()
	{
		_instance = this;
	}
}

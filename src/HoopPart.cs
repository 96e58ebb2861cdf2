/*
 * Reports each collision on a hoop part to its Hoop, calling the board, back-ring or front-ring
 * handler according to the part type set on it.
 */
using UnityEngine;

public class HoopPart : MonoBehaviour
{
	public enum EHoopPartType
	{
		RingBack = 0,
		RingFront = 1,
		Back = 2
	};

	public EHoopPartType HoopPartType;
	public Hoop Hoop;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (HoopPartType == EHoopPartType.Back)
		{
			Hoop.HoopBackHit();
		}
		else if (HoopPartType == EHoopPartType.RingBack)
		{
			Hoop.RingBackHit();
		}
		else if (HoopPartType == EHoopPartType.RingFront)
		{
			Hoop.RingFrontHit();
		}
	}
}

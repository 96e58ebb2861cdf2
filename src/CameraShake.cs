/*
 * Shakes the object it sits on. Shake records the resting local position only when no shake is
 * running, then restarts the coroutine. Each frame the coroutine offsets x and y by up to amount
 * either way and counts duration down by the frame time, and at the end it restores the resting
 * position. StopAllCoroutines leaves shaking true, so a Shake during a running one extends it from
 * the same origin.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the camera about for a while, then puts it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake _instance;
    private Vector3 origin;
    private bool shaking;

    public static CameraShake Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<CameraShake>());
        }
    }

    public void Shake(float amount, float duration)
    {
        if (!shaking)
        {
            origin = transform.localPosition;
        }
        StopAllCoroutines();
        StartCoroutine(IShake(amount, duration));
    }

    private IEnumerator IShake(float amount, float duration)
    {
        shaking = true;
        while (duration > 0)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
            duration -= Time.deltaTime;
            yield return null;
        }
        transform.localPosition = origin;
        shaking = false;
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}

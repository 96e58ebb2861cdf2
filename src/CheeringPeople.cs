/*
 * Spawns and animates a spectator. Join picks a person index from MyAssetManager, records it in
 * GameManager's list when that list exists, instantiates the matching view under ViewParrent and
 * starts MoveTo. MoveTo plays the walking animation and slides the object along local x to
 * Location.x, then snaps it into place and switches back to standing. Cheer fires the view's cheer
 * animation and needs Join to have set Animator first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheeringPeople : MonoBehaviour
{

    public Transform ViewParrent;
    public Vector3 Location;
    public GameObject View;
    public Animator Animator;
    public ECheerState CheerState = ECheerState.Standing;
    public enum ECheerState : int
    {
        Standing, Walking
    }

    #region Public Methods

    public void Join(Vector3 target)
    {
        Location = target;
        int personIndex = MyAssetManager.Instance.GetCheeringIndex();
        if (GameManager.Instance.cheeringIndexes != null)
            GameManager.Instance.cheeringIndexes.Add(personIndex);
        View = Instantiate(MyAssetManager.Instance.CheeringView[personIndex].gameObject, ViewParrent);
        Animator = View.GetComponent<Animator>();

        StartCoroutine(MoveTo());
    }

    public void Cheer()
    {

        Animator.SetTrigger("Cheer");
    }

    #endregion
    #region Private Methods

    public IEnumerator MoveTo()
    {
        Animator.SetBool("Walking", true);
        CheerState = ECheerState.Walking;
        
        // Facing is set by multiplying the parent's x scale by dir, so a leftward walk flips
        // whatever sign the scale already had.
        int dir = Location.x - transform.position.x > 0 ? 1 : -1;
        Vector3 scale = ViewParrent.localScale;
        scale.x = dir * scale.x;
        ViewParrent.localScale = scale;
        Vector3 pos = this.transform.localPosition;
        // One unit per second, so a walk from x 0 to 2 takes about two seconds.
        int moveSpeed = 1;
        if (dir > 0)
        {
            while (pos.x < Location.x)
            {
                pos.x += dir * moveSpeed * Time.deltaTime;
                this.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (pos.x > Location.x)
            {
                pos.x += dir * moveSpeed * Time.deltaTime;
                this.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }
        }

        // Snapping removes the overshoot left by the last frame's step.
        pos.x = Location.x;
        this.transform.localPosition = pos;
        CheerState = ECheerState.Standing;
        Animator.SetBool("Walking", false);
    }

    #endregion
}

/*
 * Shows a chick as a random child of an ObjectSequence, hops it to a point with a DOTween jump and
 * can bob its body afterwards. state is JUMPING from the jump's start until that bobbing ends, and
 * callers poll it to gate input.
 */
using UnityEngine;
using System.Collections;
using EduUtils.Visual;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.GameUtil;

public class Chicken : ObjectSequence
{
    [Header("References")]
    public GameObject body;

    [Header("Idle moving anim settings")]
    public float y_default;
    public float y_bottom;
    public float duration;

    [Header("Jump settings")]
    public float jumpPower;
    public float jumpDuration;
    public Ease jumpEasy = Ease.Linear;

    public State state;

    public enum State
    {
        READY, JUMPING
    }

    public int animLength = 4;

    public void Awake()
    {
        SetRandomChild ();
    }

    public void SetRandomChild()
    {
        setRandomCurrentChildIndex();

        // The bobbing body is the second child of the chosen child, so every child needs at least
        // two children.
        body = CurrentChild.transform.GetChild(1).gameObject;
    }

    public void Jump(Vector3 jumpPosition, bool makeAnimation)
    {
        state = State.JUMPING;

        // state returns to READY only through DoChickenAnimation, so a jump without the animation
        // leaves it JUMPING.
        transform.DOJump(jumpPosition, jumpPower, 1, jumpDuration).SetEase(jumpEasy).OnComplete(delegate()
        {
            if (makeAnimation)
                StartCoroutine (DoChickenAnimation(animLength));
        });
    }

    private IEnumerator DoChickenAnimation(float length)
    {
        // Each pass moves down and back up, and one last move down follows, so the run takes (2 ×
        // length + 1) × duration plus a frame: with 4 and 0.2 s that is 1.8 s.
        for (int i = 0; i < length; i++) 
        {
            body.transform.DOLocalMoveY (y_bottom, duration).SetEase (Ease.Linear);
            yield return new WaitForSeconds (duration);
            body.transform.DOLocalMoveY (y_default, duration).SetEase (Ease.Linear);
            yield return new WaitForSeconds (duration);
        }
        body.transform.DOLocalMoveY (y_bottom, duration).SetEase (Ease.Linear);
        yield return new WaitForSeconds (duration);
        yield return new WaitForEndOfFrame ();
        state = State.READY;
    }
}

using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Visual;

/// <summary>
/// A kangaroo of the photo game. Its object holds an ObjectSequence (its variant); the first
/// ObjectSequence in the current variant child (or that child itself) is its head: child 0 the
/// plain face, child 1 the photo face. Show rises riseHeight over moveTime, holds the pose for
/// the given duration, goes back down, then raises SimulationDone.
/// </summary>
public class Kangaroo : MonoBehaviour
{
    public bool isActive;
    public bool isInCorrectPosition;
    public float riseHeight = 1f;
    public float moveTime = 0.3f;

    public event UnityAction SimulationDone;

    float _downY;

    public void Show(float duration)
    {
        if (!isActive) _downY = transform.localPosition.y;
        Stop();
        isActive = true;
        SetFace(0);
        transform.DOLocalMoveY(_downY + riseHeight, moveTime).OnComplete(() =>
        {
            isInCorrectPosition = true;
            Invoke("GoDown", duration);
        });
    }

    public void ChangeHead()
    {
        SetFace(1);
    }

    public void DoKill()
    {
        Stop();
        if (isActive)
        {
            Vector3 p = transform.localPosition;
            p.y = _downY;
            transform.localPosition = p;
        }
        isActive = false;
        SetFace(0);
    }

    void GoDown()
    {
        isInCorrectPosition = false;
        transform.DOLocalMoveY(_downY, moveTime).OnComplete(() =>
        {
            isActive = false;
            if (SimulationDone != null) SimulationDone();
        });
    }

    void Stop()
    {
        transform.DOKill();
        CancelInvoke();
        isInCorrectPosition = false;
    }

    void SetFace(int index)
    {
        GetComponent<ObjectSequence>().CurrentChild.GetComponentInChildren<ObjectSequence>().setCurrentChildIndex(index);
    }
}

/*
 * Stores which way an animal faces and its x position at start.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils;

public class FaceLook : MonoBehaviour {
    public FaceLookEnum faceLook;

    public float originalPositionX;

    public void Start()
    {
        originalPositionX = transform.position.x;
    }
}

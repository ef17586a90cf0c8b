/*
 * Sets the capitol indicator to the child matching the current chapter index when the object
 * awakes.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Interface.CapitolInterface;

public class TaffInterfaceCapitol : CapitolInterface
{
    public ObjectSequence capIndicator;
    public void Awake()
    {
        capIndicator.setCurrentChildIndex(InterfacePlayList.ActionList.currentChapterIndex);
    }
}

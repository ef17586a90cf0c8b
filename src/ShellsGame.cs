/*
 * Runs rounds in which the player finds the odd shell among four. DoAsk spawns one shell showing
 * child 0 and three showing a single other child, in shuffled spawn slots. Clicking the child-0
 * shell jumps it, plays the good sound and spawns stars. When the stars finish, the round counter
 * rises and either the game ends with a win or the fade screen covers the scene. At full cover the
 * old shells are destroyed and the next round is built, and clicks return once the fade clears.
 * Wrong shells shake and turn gray, but clicking stays enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;
using EduUtils.Visual.FadeScreen;
using EduUtils.Common;

public class ShellsGame : GenericMainGameScript<ObjectSequence>
{
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public ParticleSystemCleaner starsFX;
    public ObjectSequence shellPrefab;
    public Transform[] spawnPositions;
    public int toAsk;
    /// <summary>
    /// Shown in the inspector but changed only by code. It counts finished rounds against toAsk.
    /// </summary>
    [ReadOnly]
    public int asked;
    private Randomizer otherShellRandom;
    const int goodSheelIndex = 0; //ALWAYS ZERO IN THIS GAME!
    FadeScreen FSCreen;
    List<ObjectSequence> shellsList;
    SoundManager sManager;
    SoundClip goodFXSoundclip;
    SoundClip badFXSoundclip;
    bool canClick = true;

    public void Start()
    {

        SoundManager.reset();
        sManager = SoundManager.getInstance();

        // Adding sounds for programatically implemented sound effects
        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        badFXSoundclip = sManager.addSound(badFXClip, "SFX");

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        //Ok. Do game here!
		otherShellRandom = new Randomizer(shellPrefab.children, false);

		DoAsk();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else
        if(state == FadeState.VISIBLE)
        {
            // The screen is fully covered here, so swapping the shells cannot be seen.
            foreach(ObjectSequence t in shellsList)
            {
                Destroy(t.gameObject);
            }

            DoAsk();
        }


    }

    private void DoAsk()
    {
        shellsList = new List<ObjectSequence>();

        // The rule is reset before goodSheelIndex is blocked, so every round draws its distractor
        // under the same single block.
        otherShellRandom.randomRule.Reset();
        otherShellRandom.randomRule.addBlock(goodSheelIndex);
        int otherShellIndex = otherShellRandom.getRandom();

        // Example: distractor 2 gives {0, 2, 2, 2}. After shuffling, for instance to {2, 0, 2, 2},
        // the good shell lands at spawnPositions[1]. spawnPositions needs at least four entries.
        int[] shellTypes = {goodSheelIndex, otherShellIndex, otherShellIndex, otherShellIndex};

        ArrayUtils.randomize<int>(ref shellTypes);

		for(int i = 0; i < shellTypes.Length; i ++)
		{
			//SETUP UP
			ObjectSequence spawn = Instantiate(shellPrefab);
			spawn.transform.position = spawnPositions[i].position;
            spawn.setCurrentChildIndex(shellTypes[i]);
            // The handler is attached to the shown child, so clicks arrive with that child as
            // their target.
            spawn.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnShellClick;
            shellsList.Add(spawn);
		}

        ResetBadAnswers();
	}

    private void OnShellClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK && canClick)
        {
            // transform.root reaches the spawned ObjectSequence because shells are instantiated
            // without a parent.
            ObjectSequence clickedShell = target.transform.root.GetComponent<ObjectSequence>(); //Since it's on hot box child, we securely do this.

            if(clickedShell.CurrentChildIndex == goodSheelIndex)
            {
                //Do shell it
                clickedShell.transform.DOShakePosition(1, 1, 10);
                clickedShell.transform.DOJump(clickedShell.transform.position, 1.5f, 1, 1).SetEase(Ease.OutBack);
                
                canClick = false; //Disable all from clicking until we said so!

                Debug.Log("Good!");

                goodFXSoundclip.Play();

                // Stars play at the world origin, and the round only advances from their
                // ParticleSystemDone event.
                ParticleSystemCleaner fx = Instantiate(starsFX, Vector3.zero, transform.rotation);
                fx.ParticleSystemDone += ShellsGame_ParticleSystemDone;
            }
            else
            if(IsUniqueBadAnswer(clickedShell))
            {
                //We needed this if so when we click on the bad anser multiple times, we don't get 3 wrongs on fuckall.
                RegisterBadAnswer(clickedShell);

                clickedShell.transform.DOShakePosition(1, 1, 10);
                // Only the clicked child is grayed, marking the wrong choice while canClick stays
                // true.
                target.AddComponent<_2dxFX_GrayScale>();

                Debug.Log("Bad!");

                badFXSoundclip.Play();
            }
        }
    }

    private void ShellsGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        asked ++;

        if(asked >= toAsk)
        {
            Debug.Log("GAME DONE!");
            die((uint)ExitCode.WIN);
        }
        else
        {
            FSCreen.FadeInOut(0.7f, 0.5f);
        }

    }
}

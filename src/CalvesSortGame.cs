/*
 * Runs a matching game in which a calf is shown and the player clicks the one of three cows whose
 * child index matches it. DoAsk draws a calf type, gives one cow that type and the other two
 * different types, and shuffles them. A right click slides the calf under the cow and plays stars.
 * When the stars finish, either every calf type has been used and the game is won, or the fade
 * screen covers the scene, DoAsk builds the next round while it is opaque, and clicks resume once
 * it clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EduUtils;
using EduUtils.Common;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.ResourceManagement;
using EduUtils.XMLData;
using EduUtils.Visual.FadeScreen;
using _2dxFX;
using EduUtils.Events;

public class CalvesSortGame : GenericMainGameScript<uint>
{
    Randomizer cowsTypeRandomnes;
    Randomizer vealPrefabTypeRandomnes;
    Randomizer goodCowPositionRandmnes;
    public AudioClip[] gameClips;
    public ParticleSystemCleaner starsFX;
    public ObjectSequence[] cows;
    public ObjectSequence vealPrefab;
    ObjectSequence veal;

    bool canClick = true;


    FadeScreen FSCreen;

    //Sound
    SoundManager sManager;
    List<SoundClip> gameClipsList;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        gameClipsList = sManager.addSounds(gameClips, "SFX");
		
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        vealPrefabTypeRandomnes = new Randomizer(vealPrefab.children);
        goodCowPositionRandmnes = new Randomizer(cows);

        foreach (ObjectSequence os in cows)
        {
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnCowClick;
        }
        DoAsk();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if (state == FadeState.VISIBLE)
        {
            DoAsk();
        }
    }

    private void OnCowClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            // The cow is right when its child index equals the calf's, so cow and calf sequences
            // must list their types in the same order.
            if (target.CurrentChildIndex == veal.CurrentChildIndex)
            {
                Debug.Log("GOOD!");
                gameClipsList[0].Play();
                // Clicks stay off until the fade screen turns invisible again; the calf moves to
                // 0.5 units below the cow in 0.5 s.
                canClick = false;
                float upDistance = 0.5f;
                float upTimer = 0.5f;
                Vector3 targetPosition = new Vector3(target.transform.position.x, target.transform.position.y - upDistance);
                veal.transform.DOMove(targetPosition, upTimer).SetEase(Ease.Linear);
                ParticleSystemCleaner particleC = Instantiate(starsFX, target.transform.position, transform.rotation);
                particleC.ParticleSystemDone += CalvesSortGame_ParticleSystemDone;
            }
            else if (IsUniqueBadAnswer(target.CurrentChildIndex))
            {
                RegisterBadAnswer(target.CurrentChildIndex);
                Debug.Log("BAD!");
                gameClipsList[1].Play();
                target.transform.DOShakePosition(0.3f, new Vector3(0.3f, 0, 0)).SetEase(Ease.Linear);
            }
        }
    }

    private void CalvesSortGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        // Calf types are drawn from vealPrefab's children, so the game lasts one round per child
        // type.
        if (!vealPrefabTypeRandomnes.randomRule.hasNumbersLeft())
        {
            Debug.Log("GAME DONE!");
            die((uint)ExitCode.WIN);
            return;
        }
        FSCreen.FadeInOut(0.7f, 0.5f);
    }

    private void DoAsk()
    {
        ResetBadAnswers();

        if (veal)
        {
            Destroy(veal.gameObject);
        }

        veal = Instantiate(vealPrefab);
        veal.setCurrentChildIndex(vealPrefabTypeRandomnes.getRandom());

        if (!goodCowPositionRandmnes.randomRule.hasNumbersLeft())
        {
            goodCowPositionRandmnes.randomRule.Reset();
        }

        // getLastBlock is taken as the calf type just drawn; blocking it in a fresh Randomizer
        // each round makes the two filler cows draw other types.
        cowsTypeRandomnes = new Randomizer(cows[0].children);
        cowsTypeRandomnes.randomRule.addBlock(vealPrefabTypeRandomnes.randomRule.getLastBlock());

        
        int[] cowTypes = new int[3] {vealPrefabTypeRandomnes.randomRule.getLastBlock() ,cowsTypeRandomnes.getRandom(), cowsTypeRandomnes.getRandom()};
        ArrayUtils.randomize(ref cowTypes);
        // Only the first three cows are set, one per entry of cowTypes, so cows needs at least
        // three entries.
        for (int i = 0; i < cowTypes.Length; i++)
        {
            cows[i].setCurrentChildIndex(cowTypes[i]);
        }

    }
}

/*
 * Runs a listening game in rounds: each round a voice names a banana's size and color, the player
 * clicks a banana, and a right pick makes the dino walk over and eat it. Start registers sounds
 * and click handlers, shuffles the banana colors and calls DoGame, which picks an uneaten banana
 * and plays its size clip and then its color clip through PlayClips. canClick gates input and is
 * set only partway into the clips or after the sad pause. A right click chains tweens and
 * callbacks (BananaClicked, DinoMoveEnd, EatBanana, then the particle callback), which ends in a
 * win once every banana is eaten or else starts the next round.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class EatBananasGame : GenericMainGameScript<GameObject>
{
    public AudioClip[] gameClips;
    public GameObject relistenButton;
    public AudioClip[] sizeBananaClips;
    public AudioClip[] colorBananaClips;
    public ParticleSystemCleaner starsFX;
    public ObjectSequence dinoSequence;
    public Transform dinoTransform;
    public Transform dinoNosePoint;
    public ObjectSequence[] bananaSequences;
    public float sadStateDuration = 2.0f;
    public float timeCalcMoveDuration = 0.5f;
    public float timeCalcMoveDistance = 1.0f;

    /// <summary>
    /// Child name of the last banana asked for, so the next round tries not to ask for the same
    /// name again.
    /// </summary>
    private string previousBananaName = string.Empty;
    private SoundManager sManager;
    private List<SoundClip> sizeBananaClipsList;
    private List<SoundClip> colorBananaClipsList;
    private List<SoundClip> gameClipsList;
    private Randomizer bananaRandomizer;
    private Randomizer smallBananaColorRandomizer;
    private Randomizer bigBananaColorRandomizer;
    /// <summary>
    /// Index into bananaSequences of the banana the player must find this round.
    /// </summary>
    private int currentBananaIndex;
    /// <summary>
    /// Indexes of bananas already eaten; DoGame never picks them again.
    /// </summary>
    private List<int> usedIndexes = new List<int>();
    private bool canClick;
    private TimeCalculator timeCalc;
    private int numberOfGame;
    private int sizeBananaClipIndex;
    private int colorBananaClipIndex;
    /// <summary>
    /// True in Start and after each right pick, so DoGame draws a new banana; when false, DoGame
    /// asks about the current one again.
    /// </summary>
    private bool canAskNewColor = true;

    private void Start()
    {
        canClick = false;
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        sizeBananaClipsList = sManager.addSounds(sizeBananaClips, "VOICE");
        colorBananaClipsList = sManager.addSounds(colorBananaClips, "VOICE");
        gameClipsList = sManager.addSounds(gameClips, "SFX");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
        timeCalc = new TimeCalculator(timeCalcMoveDistance, timeCalcMoveDuration);
        bananaRandomizer = new Randomizer(bananaSequences, true);
        // Big bananas draw color children from the lower half of the child indexes and small ones
        // from the upper half; with 10 bananas, big use 0 to 4 and small use 5 to 9.
        bigBananaColorRandomizer = new Randomizer(0, bananaSequences.Length / 2 - 1, true);
        smallBananaColorRandomizer = new Randomizer(bananaSequences.Length / 2, bananaSequences.Length - 1, true);

        foreach (var item in bananaSequences)
        {
            item.gameObject.AddComponent<MouseEventSystem>().MouseEvent += BananaClicked;
        }

        // Colors must be set before DoGame, which reads the CurrentChild names.
        ShuffleBananaColors();
        DoGame();
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while input is open and neither voice clip is still playing, so the clips
        // never overlap.
        if (type == MouseEventType.CLICK && canClick == true && !sManager.IsPlaying(sizeBananaClipsList[sizeBananaClipIndex]) && !sManager.IsPlaying(colorBananaClipsList[colorBananaClipIndex]))
        {
            StartCoroutine(PlayClips());
        }
    }

    private void DoGame()
    {
        if (canAskNewColor == true)
        {
            // The same name twice in a row is avoided for 100 draws; then it gives way, since the
            // bananas left may all show that name.
            int iterations = 0;
            do
            {
                iterations++;
                currentBananaIndex = bananaRandomizer.getRandom(false);
            } while ((bananaSequences[currentBananaIndex].CurrentChild.name == previousBananaName && iterations < 100) || usedIndexes.Contains(currentBananaIndex));
            previousBananaName = bananaSequences[currentBananaIndex].CurrentChild.name;
            canAskNewColor = false;
        }

        // Silences any sound left over from the previous round before the new question.
        sManager.CleanUp();
        sManager.StopAll();
        BananaType currentBananaType = bananaSequences[currentBananaIndex].GetComponent<BananaType>();

        // Size clip 1 is used for big bananas and size clip 2 for small ones.
        if (currentBananaType.bananaType == BananaType.BananaTypes.Big)
        {
            sizeBananaClipIndex = 1;
        }
        else
        {
            sizeBananaClipIndex = 2;
        }

        // The color clip follows the banana's child index, and children from 5 up fold back by 5,
        // so child 7 plays color clip 2.
        colorBananaClipIndex = (int)bananaSequences[currentBananaIndex].CurrentChildIndex;
        if (colorBananaClipIndex >= 5)
        {
            colorBananaClipIndex -= 5;
        }

        StartCoroutine(PlayClips());
        // Input opens halfway into the color clip: with a 1.2 s size clip and a 0.8 s color clip,
        // clicks count after 1.6 s.
        Invoke("CanClick", sizeBananaClipsList[sizeBananaClipIndex].Length + (colorBananaClipsList[colorBananaClipIndex].Length / 2f));
        Debug.Log(bananaSequences[currentBananaIndex].CurrentChild.name);
    }

    /// <summary>
    /// Gives every banana a random color child and redraws all of them, up to 100 times, while any
    /// neighbours in bananaSequences order share a color; after the cap the last draw stands.
    /// </summary>
    private void ShuffleBananaColors()
    {
        int iterations = 0;
        do
        {
            iterations++;
            foreach (var item in bananaSequences)
            {
                BananaType bananaType = item.GetComponent<BananaType>();
                if (bananaType.bananaType == BananaType.BananaTypes.Small)
                {
                    item.setCurrentChildIndex(smallBananaColorRandomizer.getRandom(false));
                }
                else
                {
                    item.setCurrentChildIndex(bigBananaColorRandomizer.getRandom(false));
                }
            }
        } while (TwoSameColorsAreNearEachOther() && iterations < 100);
    }

    private bool TwoSameColorsAreNearEachOther()
    {
        for (int i = 0; i < bananaSequences.Length - 1; i++)
        {
            // The color is the second underscore-separated part of the child name, so a name of
            // the form x_y_z yields y; a name without an underscore throws here.
            string bananaColor1 = bananaSequences[i].CurrentChild.name.Split('_')[1];
            string bananaColor2 = bananaSequences[i + 1].CurrentChild.name.Split('_')[1];
            if (bananaColor1 == bananaColor2)
            {
                return true;
            }
        }

        return false;
    }

    private void CanClick()
    {
        canClick = true;
    }

    private System.Collections.IEnumerator PlayClips()
    {
        sizeBananaClipsList[sizeBananaClipIndex].Play();
        // Waits for the length of the size clip, so the color clip starts right after it ends.
        yield return new WaitForSeconds(sizeBananaClipsList[sizeBananaClipIndex].Length);
        colorBananaClipsList[colorBananaClipIndex].Play();
    }

    private void BananaClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick == true)
        {
            // Closed at once so one pick cannot count twice; after a right pick it stays closed
            // until the next round's CanClick.
            canClick = false;
            if (target == bananaSequences[currentBananaIndex].gameObject)
            {
                Debug.Log("Good!");
                gameClipsList[0].Play();
                numberOfGame++;
                usedIndexes.Add(currentBananaIndex);
                canAskNewColor = true;

                // Turns the dino toward the banana: x scale -1 when the dino is right of the
                // banana's parent, and a zero-length tween makes the change instant.
                if (dinoTransform.position.x > bananaSequences[currentBananaIndex].transform.parent.position.x)
                {
                    if (dinoTransform.localScale.x != -1.0f)
                    {
                        dinoTransform.DOScaleX(-1.0f, 0.0f);
                    }
                }
                else
                {
                    if (dinoTransform.localScale.x != 1.0f)
                    {
                        dinoTransform.DOScaleX(1.0f, 0.0f);
                    }
                }
                float dinoDestinationtime = timeCalc.calcTime(dinoTransform.position, bananaSequences[currentBananaIndex].transform.position);
                // Only x is tweened here; the bounce below moves y at the same time, and
                // DinoMoveEnd runs on arrival.
                dinoTransform.DOMoveX(bananaSequences[currentBananaIndex].transform.position.x, dinoDestinationtime).SetEase(Ease.InQuad).OnComplete(DinoMoveEnd);
                // Each call moves up 0.4 and back down in 0.2 s in total, matching the repeat
                // rate, until DinoMoveEnd cancels it.
                InvokeRepeating("MoveDinoUpAndDown", 0.0f, 0.2f);
            }
            else
            {
                Debug.Log("Bad!");
                SoundManager.getInstance().StopAll();
                gameClipsList[1].Play();
                // Puts the dino on child 1 for sadStateDuration seconds; EndSadState restores
                // child 0 and reopens input.
                dinoSequence.setCurrentChildIndex(1);
                Invoke("EndSadState", sadStateDuration);
            }
        }
    }

    private void MoveDinoUpAndDown()
    {
        dinoTransform.DOMoveY(dinoTransform.position.y + 0.4f, 0.1f).OnComplete(() =>
        {
            dinoTransform.DOMoveY(dinoTransform.position.y - 0.4f, 0.1f);
        });
    }

    private void DinoMoveEnd()
    {
        CancelInvoke("MoveDinoUpAndDown");
        // Child 2 stays on while the banana drops; EatBanana sets child 0 again.
        dinoSequence.setCurrentChildIndex(2);
        // Unparenting keeps the banana's world position, so it can then move on its own.
        bananaSequences[currentBananaIndex].transform.parent = null;
        float bananaDestinationtime = timeCalc.calcTime(bananaSequences[currentBananaIndex].transform.position, dinoNosePoint.position);
        // Only y changes, so the banana drops straight to the height of the dino's nose.
        bananaSequences[currentBananaIndex].transform.DOMoveY(dinoNosePoint.position.y, bananaDestinationtime).SetEase(Ease.InQuad).OnComplete(EatBanana);
    }

    private void EatBanana()
    {
        gameClipsList[2].Play();
        bananaSequences[currentBananaIndex].gameObject.SetActive(false);
        dinoSequence.setCurrentChildIndex(0);
        Vector3 starsPosition = new Vector3(dinoNosePoint.position.x, dinoNosePoint.position.y - 1, dinoNosePoint.position.z);
        // The stars appear one unit below the nose, and the next step waits until the effect
        // finishes.
        Instantiate(starsFX, starsPosition, transform.rotation).ParticleSystemDone += EatBanana_ParticleSystemDone;
    }

    private void EatBanana_ParticleSystemDone(ParticleSystemEvent target)
    {
        // numberOfGame goes up once per right pick, so reaching the banana count means that every
        // banana has been eaten.
        if (numberOfGame >= bananaSequences.Length)
        {
            Debug.Log("END GAME GOOD!");
            die((uint)ExitCode.WIN);
        }
        else
        {
            DoGame();
        }
    }

    private void EndSadState()
    {
        dinoSequence.setCurrentChildIndex(0);
        canClick = true;
    }
}

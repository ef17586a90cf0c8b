/*
 * Runs rounds in which the player must find the intruders among the animals. CreateSequence
 * shuffles the animals, turns the first _intruderCount into intruders and the rest into normal
 * animals, and gives each a random look and a click handler. Clicking an intruder sends it running
 * off screen the way it faces. Once every intruder of the round has run, EndRound either wins
 * after _rounds rounds or fades the screen, and while it is opaque the runners are put back and
 * the next round is built.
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
using EduUtils.Events;
using _2dxFX;

public class ZooIntruderGame : GenericMainGameScript<GameObject>
{
    const string INTRUDER = "intruder";

    /// <summary>
    /// Intruders per round; the inspector value holds for the first two rounds, after which it is
    /// rerolled each round.
    /// </summary>
    public int _intruderCount = 1;
    public int _rounds;

    int intruderFound = 0;

    int roundIndex = 0;


    public AudioClip[] gameClips;
    public ParticleSystemCleaner ParticleSystemCleaner;

    List<FaceLook> movedIntrudersFaceLooks = new List<FaceLook>();

    /// <summary>
    /// Passed to TimeCalculator in Start, which turns the distance an intruder runs into its run
    /// time.
    /// </summary>
    public float timeCalcDistance = 1f;
    public float timeCalcDuration = 0.07f;
    
    Randomizer intruderAnimalRandom;
    Randomizer normalAnimalRandom;

    TimeCalculator timeCalc;

    public ObjectSequence[] animals;

    FadeScreen FSCreen;

    bool canClick = true;

    //Sound
    SoundManager sManager;
    List<SoundClip> gameClipsList;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        gameClipsList = sManager.addSounds(gameClips, "SFX");

        timeCalc = new TimeCalculator(timeCalcDistance, timeCalcDuration);
        // Both pools come from animals[0]: its child 0 holds the intruder looks and child 1 the
        // normal looks, and every animal is used with this same layout.
        intruderAnimalRandom = new Randomizer(animals[0].children[0].GetComponent<ObjectSequence>().children);
        normalAnimalRandom = new Randomizer(animals[0].children[1].GetComponent<ObjectSequence>().children);

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;
		CreateSequence();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if (state == FadeState.VISIBLE)
        { // move the intruders back
            foreach (FaceLook faceLook in movedIntrudersFaceLooks)
            {
                // The FaceLook sits on the intruder that ran off, so that object is moved back to
                // its saved x.
                Transform animalTransform = faceLook.transform;
                animalTransform.position = new Vector3(faceLook.originalPositionX, animalTransform.position.y, animalTransform.position.z);
            }

            movedIntrudersFaceLooks.Clear();

            CreateSequence();
        }
    }

    private void CreateSequence()
    {
        ResetBadAnswers();
        ArrayUtils.randomize(ref animals);

        // roundIndex counts finished rounds, so from the third round on the count is 2 or 3, as
        // Random.Range excludes its int maximum.
        if (roundIndex > 1)
        {
            _intruderCount = Random.Range(2, 4);
        }

        for (int i = 0; i < animals.Length; i++)
        {
            // Child 0 is the intruder sequence, child 1 the normal one; the click handler tells
            // them apart by the intruder sequence's name.
            if(i < _intruderCount)
            {
                animals[i].setCurrentChildIndex(0);
            }
            else
            {
                animals[i].setCurrentChildIndex(1);
            }

            ObjectSequence os = animals[i].CurrentChild.GetComponent<ObjectSequence>();

            // A pool with no numbers left is reset before drawing, so later rounds can keep
            // drawing looks.
            if(!intruderAnimalRandom.randomRule.hasNumbersLeft())
            {
                intruderAnimalRandom.randomRule.Reset();
            }

            if (!normalAnimalRandom.randomRule.hasNumbersLeft())
            {
                normalAnimalRandom.randomRule.Reset();
            }

            os.setCurrentChildIndex(i < _intruderCount ? intruderAnimalRandom.getRandom() : normalAnimalRandom.getRandom());
            // GetOrAdd reuses the component; the handler is removed before it is added, so it is
            // registered once however many rounds reuse the animal.
            os.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent -= OnAnimalCLick;
            os.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnAnimalCLick;
        }

        intruderFound = 0;
    }

    private void OnAnimalCLick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            // The clicked object is a look inside an animal's inner sequence; that sequence's name
            // decides whether it is an intruder.
            ObjectSequence animal = target.transform.parent.GetComponent<ObjectSequence>();
            if (animal != null)
            {
                if (animal.name == INTRUDER)
                {
                    // Clicks stay off until the run ends; removing the handler keeps this intruder
                    // from counting twice, and CreateSequence adds it back next round.
                    canClick = false;
                    target.GetComponent<MouseEventSystem>().MouseEvent -= OnAnimalCLick;
                    Debug.Log("Good!");
                    gameClipsList[0].Play();
                    Instantiate(ParticleSystemCleaner, Vector3.zero, transform.rotation);
                    intruderFound++;
                    FaceLook faceLook = target.GetComponent<FaceLook>();
                    movedIntrudersFaceLooks.Add(faceLook);
                    float xMovePos;
                    // A left-facing intruder runs to x = -12, any other to x = 12; its FaceLook is
                    // kept so the fade can restore its saved x.
                    if (faceLook.faceLook == FaceLookEnum.FACELOOK_LEFT)
                    {
                        xMovePos = -12f;
                    }
                    else
                    {
                        xMovePos = 12f;
                    }

                    Vector3 targetPosition = new Vector3(xMovePos, target.transform.position.y, target.transform.position.z);
                    // The run time comes from timeCalc and the distance to the edge, so a runner
                    // farther from the edge takes longer.
                    float calculatedTime = timeCalc.calcTime(target.transform.position, targetPosition);

                    target.transform.DOMoveX(xMovePos, calculatedTime).SetEase(Ease.InQuad).OnComplete(IntruderMoveDone);
                    target.transform.DOShakeRotation(calculatedTime, 30.0f, 10, 90f);
                }
                else if (IsUniqueBadAnswer(target))
                {
                    RegisterBadAnswer(target);
                    Debug.Log("BAD!");
                    gameClipsList[1].Play();
                    target.transform.DOShakePosition(0.5f, new Vector3(0.3f, 0, 0));
                }
            }
        }
    }

    private void IntruderMoveDone()
    {
        // After the last intruder of the round, EndRound runs 1 s later with clicks still off;
        // otherwise clicks come back for the next search.
        if (intruderFound >= _intruderCount)
        {
            Debug.Log("Sequence done!");
            Invoke("EndRound", 1f);
        }
        else
        {
            canClick = true;
        }

    }

    private void EndRound()
    {
        // With _rounds at 3, the third EndRound raises roundIndex to 3 and wins; earlier ones
        // fade, and FSCreen_FadeEvent rebuilds the round.
        roundIndex++;
        if (roundIndex >= _rounds)
        {
            Debug.Log("END GAME!");
            die((uint)ExitCode.WIN);
            return;
        }
        FSCreen.FadeInOut(0.7f, 0.5f);
    }
}

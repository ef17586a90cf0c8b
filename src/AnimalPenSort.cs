/*
 * Runs a sorting game where the shown shape animal must be sent to the small or large pen by
 * clicking one of the sides. Start greys out and hides every pen animal, CreateSequence switches
 * on five of each size and builds a shuffled pool of their child indexes, and DoAsk draws the next
 * shape look from that pool. OnSideClick checks the clicked side against the shape's child name,
 * tints the matching pen animal on success and asks again. When the pool has no numbers left,
 * clicks stop and the win is reported once the big flower effect finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils;
using EduUtils.Common;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.ResourceManagement;
using EduUtils.XMLData;
using EduUtils.Events;
using _2dxFX;
using DG.Tweening;

public class AnimalPenSort : GenericMainGameScript<GameObject>
{
    public AudioClip[] gameClips;
    public GameObject[] sides;
    public ParticleSystemCleaner flowersFX;
    public ParticleSystemCleaner bigFlowersFX;
    /// <summary>
    /// Number of animals of each size shown per game; _numbers holds twice this many entries, one
    /// per shown small and large animal.
    /// </summary>
    const int _sequenceCount = 5;
    public ObjectSequence[] smallAnimals;
    public ObjectSequence[] largeAnimals;
    public ObjectSequence shapePrefab;
    public Color fullColor;
    public Color disabledColor;
    /// <summary>
    /// Child indexes of the shown animals, small ones first then large, then shuffled; the shape's
    /// look is picked from here.
    /// </summary>
    int[] _numbers;
    ObjectSequence shapeAnimal;
    Randomizer animalRandom;

    SoundManager sManager;
    List<SoundClip> gameClipsList;

    /// <summary>
    /// Cleared while a wrong side shakes and after the final answer, so clicks in those spans are
    /// ignored.
    /// </summary>
    bool canClick = true;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        // The list keeps the order of gameClips: entry 0 plays on a right answer, 1 on a wrong one
        // and 2 when the game is won.
        gameClipsList = sManager.addSounds(gameClips, "SFX");
        
        foreach (GameObject side in sides)
        {
            side.AddComponent<MouseEventSystem>().MouseEvent += OnSideClick;
        }

        foreach (ObjectSequence smallAnimal in smallAnimals)
        {
            // Each animal starts greyed, tinted with disabledColor and hidden; a right answer
            // later tints the matching one with fullColor.
            smallAnimal.gameObject.AddComponent<_2dxFX_AL_GrayScale>();
            smallAnimal.CurrentChild.GetComponent<SpriteRenderer>().color = disabledColor;
            smallAnimal.gameObject.SetActive(false);
        }
        foreach (ObjectSequence largeAnimal in largeAnimals)
        {
            largeAnimal.gameObject.AddComponent<_2dxFX_AL_GrayScale>();
            largeAnimal.CurrentChild.GetComponent<SpriteRenderer>().color = disabledColor;
            largeAnimal.gameObject.SetActive(false);
        }

        CreateSequence();
        DoAsk();
    }

    private void OnSideClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            bool isGood = false;
            ObjectSequence animal = null;
            // A shape whose current child's name starts with "2" belongs on sides[1], any other on
            // sides[0]; the pen animal to light up is the first in the matching array whose child
            // index equals the shape's.
            if (shapeAnimal.CurrentChild.name.StartsWith("2"))
            {
                isGood = System.Array.IndexOf(sides, target) + 1 == 2;
                animal = largeAnimals.Where(temp => { return temp.CurrentChildIndex == shapeAnimal.CurrentChildIndex; })
                    .FirstOrDefault();
            }
            else
            {
                isGood = System.Array.IndexOf(sides, target) + 1 == 1;
                animal = smallAnimals.Where(temp => { return temp.CurrentChildIndex == shapeAnimal.CurrentChildIndex; }).FirstOrDefault();
            }

            if (isGood)
            {
                Debug.Log("GOOD!");
                gameClipsList[0].Play();
                animal.CurrentChild.GetComponent<SpriteRenderer>().color = fullColor;
                DoAsk();
            }
            else if (IsUniqueBadAnswer(target))
            {
                // Reached only when IsUniqueBadAnswer accepts this side, so repeat clicks on the
                // same wrong side stay silent until DoAsk calls ResetBadAnswers.
                RegisterBadAnswer(target);
                Debug.Log("BAD!");
                gameClipsList[1].Play();
                StartCoroutine(ShakeAnimalShape(target.transform));
            }
        }
    }

    private void CreateSequence()
    {
        // Shuffling both arrays makes the first five of each, the ones switched on below, a random
        // pick.
        ArrayUtils.randomize(ref smallAnimals);
        ArrayUtils.randomize(ref largeAnimals);
        _numbers = new int[_sequenceCount * 2];

        for (int i = 0; i < _sequenceCount; i++)
        {
            smallAnimals[i].gameObject.SetActive(true);
            largeAnimals[i].gameObject.SetActive(true);
        }

        int count = 0;

        // Start switched every animal off, so only the five just switched on per array pass this
        // test and count ends at ten, filling _numbers.
        for (int i = 0; i < smallAnimals.Length; i++)
        {
            if (smallAnimals[i].gameObject.activeSelf)
            {
                _numbers[count] = (int)smallAnimals[i].CurrentChildIndex;
                count++;
            }
        }

        for (int i = 0; i < largeAnimals.Length; i++)
        {
            if (largeAnimals[i].gameObject.activeSelf)
            {
                _numbers[count] = (int)largeAnimals[i].CurrentChildIndex;
                count++;
            }
        }
        ArrayUtils.randomize(ref _numbers);
        // DoAsk uses each draw as a position in _numbers and, once hasNumbersLeft turns false,
        // ends the game instead of asking.
        animalRandom = new Randomizer(_numbers);
        canClick = true;
    }

    private void DoAsk()
    {
        ResetBadAnswers();
        // The null check covers a call before CreateSequence; after the last draw clicks stop, the
        // win sound plays and BigFlowers_ParticleSystemDone reports the win when the flowers
        // finish.
        if (animalRandom != null && !animalRandom.randomRule.hasNumbersLeft())
        {
            canClick = false;
            gameClipsList[2].Play();
            Instantiate(bigFlowersFX, Vector3.zero, transform.rotation).ParticleSystemDone += BigFlowers_ParticleSystemDone;
            return;
        }

        // The previous shape is destroyed before a new one is spawned, so only one shape exists at
        // a time.
        if (shapeAnimal)
        {
            Destroy(shapeAnimal.gameObject);
        }

        shapeAnimal = Instantiate(shapePrefab);
        shapeAnimal.setCurrentChildIndex(_numbers[animalRandom.getRandom()]);
    }

    private void BigFlowers_ParticleSystemDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        die((uint)ExitCode.WIN);
    }

    /// <summary>
    /// Shakes the clicked side: three passes of 0.2 units right and back at 0.07 s each way, one
    /// pass per 0.14 s wait, so clicks are blocked for about 0.42 s.
    /// </summary>
    private IEnumerator ShakeAnimalShape(Transform animalShapeTransform)
    {
        canClick = false;
        float originalAnimalShapeTransformX = animalShapeTransform.position.x;
        for (int i = 0; i < 3; i++)
        {
            animalShapeTransform.DOMoveX(originalAnimalShapeTransformX + 0.2f,
                0.07f).SetEase(Ease.Linear).OnComplete(() =>
            {
                animalShapeTransform.DOMoveX(originalAnimalShapeTransformX, 0.07f).SetEase(Ease.Linear);
            });
            yield return new WaitForSeconds(0.14f);
        }
        canClick = true;
    }
}

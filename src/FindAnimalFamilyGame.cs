/*
 * Runs a matching game in rounds. One animal from animalSequence is shown, and the player clicks
 * the family box whose family shows the same animal. DoGame picks the animal and the index of the
 * correct box, and ShuffleFamilies fills each family with either that animal or a different one. A
 * correct click tweens the animal to that box's go point and spawns stars; when they finish, the
 * game either ends with a win or resets the animal and starts the next round. A wrong click shakes
 * its box and blocks clicks until the shake ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class FindAnimalFamilyGame : GenericMainGameScript<GameObject>
{
    /// <summary>
    /// Number of correct answers that ends the game. With 5, the fifth correct match calls die with
    /// WIN after its stars finish.
    /// </summary>
    public int numberOfGames = 5;
    public AudioClip[] gameClips;
    public ParticleSystemCleaner starsFX;
    public float timeCalcTime = 0.5f;
    public float timeCalcDistance = 1f;

    public ObjectSequence animalSequence;
    public Transform animalTransform;

    public MultiDimensionalSpriteArray[] animalFamilies;

    public GameObject[] familyBoxes;

    public Transform[] goPoints;

    /// <summary>
    /// Input gate. It is cleared while the animal flies or a wrong box shakes, and set again by
    /// DoGame or at the end of ShakeBadFamily.
    /// </summary>
    private bool canClick;

    private int currentAnimalIndex;
    /// <summary>
    /// Starts at -1 so the first round accepts any index. After that it holds the previous animal,
    /// so DoGame never asks the same one twice in a row.
    /// </summary>
    private int lastAnimalIndex = -1;

    private Randomizer animalRandomizer;

    private int correctFamilyIndex;
    private int lastCorrectFamilyIndex = -1;

    private int gamesAsked;

    private Vector3 animalOriginalPosition;
    private TimeCalculator timeCalc;

    SoundManager sManager;
    /// <summary>
    /// Index 0 is played on a correct click and index 1 on a wrong one.
    /// </summary>
    List<SoundClip> gameClipsList;

    //The order, in this case, is important in gameClips array.

    private void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();

        //Adding all clips to mansger sounds!
        gameClipsList = sManager.addSounds (gameClips, "SFX");

        animalOriginalPosition = animalTransform.position;
        timeCalc = new TimeCalculator(timeCalcDistance, timeCalcTime);
        // The same randomizer supplies both the asked animal and the distractor animals in
        // ShuffleFamilies.
        animalRandomizer = new Randomizer(animalSequence.children, true);

        foreach(GameObject box in familyBoxes)
        {
            // All boxes report through one handler, which tells them apart by comparing the target
            // with familyBoxes[correctFamilyIndex].
            box.AddComponent<MouseEventSystem>().MouseEvent += FamilyBoxClicked;
        }

        DoGame();
    }

    private void FamilyBoxClicked(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK && canClick)
        {
            if(target == familyBoxes[correctFamilyIndex])
            {
                canClick = false;
                Debug.Log("Good");

                gameClipsList[0].Play();

                gamesAsked++;

                // The duration comes from the TimeCalculator built from timeCalcDistance and
                // timeCalcTime. The scale and move tweens share it, so they finish together.
                float time = timeCalc.calcTime(animalTransform.position, goPoints[correctFamilyIndex].position);

                // While the animal travels, it grows or shrinks to the local scale of the first
                // member of the correct family.
                animalTransform.DOScale(animalFamilies[correctFamilyIndex][0].transform.localScale, time).SetEase(Ease.InQuad);

                animalTransform.DOMove(goPoints[correctFamilyIndex].position, time).SetEase(Ease.InQuad).OnComplete(AnimalMoveComplete);
            }
            else
            if(IsUniqueBadAnswer(target))
            {
                // Wrong clicks only count if IsUniqueBadAnswer accepts them, and they are recorded
                // here. The record is cleared by ResetBadAnswers at the start of each DoGame.
                RegisterBadAnswer(target);
                canClick = false;

                Debug.Log("Bad");

                gameClipsList[1].Play();

                //Shake the family box accordingly.
                int badFamilyIndex = System.Array.IndexOf(familyBoxes, target);
                StartCoroutine(ShakeBadFamily(badFamilyIndex));
            }
        }
    }

    IEnumerator ShakeBadFamily(int badFamilyIndex)
    {
        float badFamilyBoxPositionX = familyBoxes[badFamilyIndex].transform.position.x;

        // Each pass moves the box 0.2 right in 0.07 s and back in 0.07 s, and the 0.14 s wait
        // matches that. Three passes take about 0.42 s before clicks are allowed again.
        for(int i = 0; i < 3; i ++)
        {
            //Back and forth on x axis.
            familyBoxes[badFamilyIndex].transform.DOMoveX(badFamilyBoxPositionX + 0.2f, 0.07f).SetEase(Ease.Linear).OnComplete(() =>
            {
                familyBoxes[badFamilyIndex].transform.DOMoveX(badFamilyBoxPositionX, 0.07f).SetEase(Ease.Linear);
            });

            yield return new WaitForSeconds(0.14f);
        }

        // Re-enables clicking after the shake; a wrong answer blocks it while the box shakes.
        canClick = true;
    }

    private void AnimalMoveComplete()
    {
        // Stars appear where the animal landed. The next step waits for their ParticleSystemDone
        // event rather than a fixed delay.
        ParticleSystemCleaner mStarsFX = Instantiate(starsFX, animalTransform.position, transform.rotation);
        mStarsFX.ParticleSystemDone += Star_ParticleSystemDone;
    }

    private void Star_ParticleSystemDone(ParticleSystemEvent target)
    {
        if(gamesAsked >= numberOfGames)
        {
            Debug.Log("END GAME GOOD!");
            die((uint)ExitCode.WIN);
            return;
        }

        animalTransform.position = animalOriginalPosition;
        // A duration of 0 sets the scale back to 1 at once, undoing the family-sized scale taken
        // on during the flight.
        animalTransform.DOScale(1, 0);
        DoGame();
    }

    private void DoGame()
    {
        ResetBadAnswers(); //For registering new ones.

        //Do pseudo random algorithm in here.
        //In order to avoid, giving the same animal to ask and same order of animal families.
        do {
            // This loop can only exit if the randomizer can return at least two different indices.
            currentAnimalIndex = animalRandomizer.getRandom();
        } while (currentAnimalIndex == lastAnimalIndex);
        lastAnimalIndex = currentAnimalIndex;
        animalSequence.setCurrentChildIndex(currentAnimalIndex);

        do {
            // Random.Range with ints excludes the upper bound, so the correct box is 0, 1 or 2 and
            // differs from last round. familyBoxes, goPoints and animalFamilies therefore need at
            // least three entries.
            correctFamilyIndex = Random.Range(0, 3); //Determine where the good answer will be.
        } while (correctFamilyIndex == lastCorrectFamilyIndex);
        lastCorrectFamilyIndex = correctFamilyIndex;
        ShuffleFamilies(correctFamilyIndex);

        canClick = true;
    }

    private void ShuffleFamilies(int correctFamilyIndex)
    {
        // Each family gets its own distractor draw, and only family correctFamilyIndex shows the
        // asked animal. Example: asked animal 4, correct index 1, draws 2, 5 and 7 give families
        // showing 2, 4 and 7.
        for(int i = 0; i < animalFamilies.Length; i ++)
        {
            int otherAnimal;
            do{
                otherAnimal = animalRandomizer.getRandom();
            }while(otherAnimal == currentAnimalIndex);

            // Every ObjectSequence in the family switches to the same child index, so all its
            // members show one animal.
            foreach(ObjectSequence t in animalFamilies[i])
            {
                if(i == correctFamilyIndex)
                {
                    t.setCurrentChildIndex(currentAnimalIndex);
                }
                else
                {
                    t.setCurrentChildIndex(otherAnimal);
                }
            }
        }
    }
}

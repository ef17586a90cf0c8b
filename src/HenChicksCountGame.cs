/*
 * Runs a counting round in which the player taps the number button matching the chick count.
 * DoAskRoutine draws a chick count, spawns that many chicks with different looks and hops each one
 * to a shuffled position. Update keeps canClick true only while every chick is READY, so input
 * stays closed during hops. A right answer makes the hen happy and hops the chicks back, then
 * fades to a new round or wins once the count randomizer runs out. A wrong one shows the hen sad,
 * then scared a second later. The fade's VISIBLE event destroys the old chicks and starts the next
 * DoAskRoutine.
 */
using UnityEngine;
using System.Collections;
using EduUtils.Common;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.GameUtil;
using System;
using EduUtils.Sound;
using System.Collections.Generic;
using System.Linq;

public class HenChicksCountGame : GenericMainGameScript<string>
{
    public ParticleSystemCleaner starsFX;
    public AudioClip[] gameClips;

    public Transform spawnPoint;
    public Transform[] positions;
    public Chicken chickenPrefab;
    public ObjectSequence hen;
    public GameObject[] numberButtons;
    [SerializeField] private bool canClick = true;
    public float spawnDelay = 0.5f;

    private SoundManager sManager;
    private List<SoundClip> gameClipsList;
    /// <summary>
    /// Built from the range 1 to the prefab's child count; each round's drawn count is read back
    /// through randomRule.getLastBlock.
    /// </summary>
    private Randomizer chickenCountRandomnes;
    private List<Chicken> chickenList;
    private FadeScreen FSCreen;

    /// <summary>
    /// Child indices of the hen's ObjectSequence for each mood.
    /// </summary>
    private const int _SLEEPING = 0;
    private const int _SCARED = 1;
    private const int _HAPPY = 2;
    private const int _SAD = 3;

    public void Awake()
    {
        // Closed until the first chicks exist and have all landed.
        canClick = false;
    }

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance ();
        gameClipsList = sManager.addSounds(gameClips, "SFX");

        chickenCountRandomnes = new Randomizer(1, chickenPrefab.children.Length);
        foreach (GameObject go in numberButtons)
        {
            go.AddComponent<MouseEventSystem>().MouseEvent += OnNumberButtonClick;
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        StartCoroutine(DoAskRoutine());
    }

    public void Update()
    {
        // Whenever chicks exist this overwrites canClick every frame, so a false set elsewhere
        // only holds while some chick is still moving.
        if(chickenList != null && chickenList.Count > 0)
            canClick = chickenList.All(e => e.state == Chicken.State.READY);
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.VISIBLE)
        {
            foreach(Chicken chicken in chickenList)
            {
                Destroy(chicken.gameObject);
            }
            hen.setCurrentChildIndex(_SLEEPING);
            StartCoroutine(DoAskRoutine());
        }
    }

    private void OnNumberButtonClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN && canClick)
        {
            // Buttons are matched by position: the third entry in numberButtons answers 3.
            int toGo = Array.IndexOf(numberButtons, target) + 1;
            if(chickenList.Count == toGo)
            {
                canClick = false;
                Debug.Log("Good!");
                gameClipsList [0].Play ();
                hen.setCurrentChildIndex (_HAPPY);
                Instantiate(starsFX, Vector3.zero, Quaternion.identity);
                StartCoroutine(DoGoodAnim());
            }
            else
            {
                hen.setCurrentChildIndex (_SAD);
                Debug.Log("Bad!");
                gameClipsList [1].Play ();
                // Cancelling first restarts the one-second timer, so rapid wrong taps keep the sad
                // face until a second after the last one.
                CancelInvoke ("ResetHen");
                Invoke ("ResetHen", 1f);
            }
        }
    }

    private IEnumerator DoGoodAnim()
    {
        foreach (Chicken chicken in chickenList) 
        {
            gameClipsList [2].Play ();
            // Jumping without the bob animation leaves the chicks JUMPING, so Update keeps input
            // closed for the rest of the round.
            chicken.Jump (spawnPoint.position, false);
            yield return new WaitForSeconds (0.5f);
        }
        yield return new WaitForEndOfFrame ();
        if(chickenCountRandomnes.randomRule.hasNumbersLeft())
        {
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
        else
        {
            yield return new WaitForSeconds (0.5f);
            Debug.Log ("GAME DONE!");
            die ((uint)ExitCode.WIN);
        }
    }

    public void ResetHen()
    {
        hen.setCurrentChildIndex(_SCARED);
    }

    private IEnumerator DoAskRoutine()
    {
        yield return new WaitForEndOfFrame();
        chickenList = new List<Chicken>();
        chickenCountRandomnes.getRandom();
        List<uint> usedChickenSequenceIndexes = new List<uint>();
        // Each new chick is rerolled until its look is unused, so the count must not exceed the
        // number of prefab children or this loop cannot end.
        for (int i = 0; i < chickenCountRandomnes.randomRule.getLastBlock(); i++)
        {
            Chicken c = Instantiate(chickenPrefab, spawnPoint.position, Quaternion.identity);
            while (usedChickenSequenceIndexes.Contains(c.CurrentChildIndex) )
            {
                c.SetRandomChild();
            }
            usedChickenSequenceIndexes.Add(c.CurrentChildIndex);
            chickenList.Add(c);
        }

        int index = 0;
        // Shuffling gives each chick its own landing spot; positions needs at least as many
        // entries as chicks.
        ArrayUtils.randomize(ref positions);
        foreach (Chicken chicken in chickenList)
        {
            gameClipsList [2].Play ();
            chicken.Jump(positions[index].position, true);
            index++;
            yield return new WaitForSeconds (spawnDelay);
        }
    }
}

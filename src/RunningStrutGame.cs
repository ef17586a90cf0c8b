/*
 * Runs a runner scene: clouds, houses and grass scroll by DOTween while the strut runs in place.
 * Each tap makes it jump or duck, depending on the last obstacle type the detector saw. Start
 * gives houses and obstacles random looks, never the same obstacle look twice in a row per type
 * when alternatives exist. The grass tween's completion ends the game with a win. The detector
 * trigger records each passing obstacle's type and retags it, so if it then touches the strut's
 * body it is hidden with a puff and a sad face. canClick blocks new taps from the start of a move
 * until the strut has landed or stood up.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using System.Collections.Generic;

/// <summary>
/// Which move answers an obstacle: DOWN gets a jump, any other value a duck.
/// </summary>
public enum ObstacleTypeEnum
{
    NULL = -1,
    UP,
    DOWN
}

/// <summary>
/// Marks an obstacle sequence with its type; read at setup and when the detector is entered.
/// </summary>
public class ObstacleType : MonoBehaviour
{
    public ObstacleTypeEnum obstacleType;
}

public class RunningStrutGame : GenericMainGameScript<uint>
{
    public AudioClip[] gameClips;

    public ParticleSystemCleaner puffFX;

    public Transform cloudsTransform;
    public float cloudsEndPositionX;
    public float cloudsMoveDuration;

    public Transform housesTransform;
    public GameObject strutBody;
    public GameObject strutSmoke;
    public GameObject[] happyFaces;
    public GameObject[] sadFaces;
    public float housesEndPositionX;
    public float housesMoveDuration;

    public Transform grassesTransform;
    public float grassesEndPositionX;
    public float grassesMoveDuration;

    public Transform strutTransform;
    public Animator strutAnimator;

    public ObjectSequence[] houseSequences;
    public ObjectSequence[] obstacleSequences;
    public GameObject obstacleTypeDetector;

    private Randomizer houseRandomizer;
    private Randomizer obstacleUpRandomizer;
    private Randomizer obstacleDownRandomizer;

    public float strutJumpPositionYAmount = 1.0f;
    public float strutJumpOrDuckDuration = 1.0f;
    public float strutJumpAnimTime = 0.6f;
    public float strutDuckAnimTime = 0.6f;

    /// <summary>
    /// Ground height captured at start, used as the base for jumps and as the height to land back
    /// on.
    /// </summary>
    private float strutGroundPositionY;
    private bool canClick;
    /// <summary>
    /// Type of the most recently detected obstacle; it starts at the enum's zero value, UP, so a
    /// tap before any detection ducks.
    /// </summary>
    private ObstacleTypeEnum obstacleType;

    private SoundManager sManager;
    private List<SoundClip> gameClipsList;

    private void Start()
    {
        SoundManager.reset ();
        sManager = SoundManager.getInstance ();
        gameClipsList = sManager.addSounds (gameClips,"SFX");

        strutGroundPositionY = strutTransform.position.y;

        ColliderEventSystem obstacleEvent = obstacleTypeDetector.AddComponent<ColliderEventSystem>();
        obstacleEvent.TriggerEntered += ObstacleTypeDetectorEntered;

        ColliderEventSystem strutEvent = strutBody.AddComponent<ColliderEventSystem>();
        strutEvent.TriggerEntered += StrutBodyEntered;

        // Every house draws from the first house's children, so all house sequences need the same
        // children.
        houseRandomizer = new Randomizer(houseSequences[0].children, true);
        foreach(ObjectSequence houseSequence in houseSequences)
        {
            houseSequence.setCurrentChildIndex(houseRandomizer.getRandom());
        }

        // Each pool comes from the first obstacle sequence of that type.
        obstacleUpRandomizer = new Randomizer(GetObstacleChildren(ObstacleTypeEnum.UP), true);
        obstacleDownRandomizer = new Randomizer(GetObstacleChildren(ObstacleTypeEnum.DOWN), true);
        int previousUp = -1;
        int previousDown = -1;
        foreach(ObjectSequence obstacleObjSequence in obstacleSequences)
        {
            ObstacleType obstacleType = obstacleObjSequence.gameObject.GetComponent<ObstacleType>();
            if(obstacleType.obstacleType == ObstacleTypeEnum.UP)
            {
                int r;
                // Consecutive obstacles of the same type are re-rolled so they never repeat the
                // previous pick, unless the type has only one child.
                do
                {
                    r = obstacleUpRandomizer.getRandom();
                }
                while (r == previousUp && GetObstacleChildren(ObstacleTypeEnum.UP).Length > 1);
                previousUp = r;
                obstacleObjSequence.setCurrentChildIndex(r);
            }
            else
            {
                // Any type other than UP, including NULL, draws from the DOWN pool.
                int r;
                do
                {
                    r = obstacleDownRandomizer.getRandom();
                }
                while (r == previousDown && GetObstacleChildren(ObstacleTypeEnum.DOWN).Length > 1);
                previousDown = r;
                obstacleObjSequence.setCurrentChildIndex(r);
            }
        }

        strutAnimator.Play("strut_running");

        cloudsTransform.DOMoveX(cloudsEndPositionX, cloudsMoveDuration).SetEase(Ease.Linear);
        housesTransform.DOMoveX(housesEndPositionX, housesMoveDuration).SetEase(Ease.Linear);
        // Only the grass tween ends the game, so its duration sets the length of the run.
        grassesTransform.DOMoveX(grassesEndPositionX, grassesMoveDuration).SetEase(Ease.Linear).OnComplete(EndGame);

        canClick = true;
    }

    private void StrutBodyEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if(other.tag == "obstacle")
        {
            // Only obstacles already retagged by the detector count as hits here.
            other.gameObject.SetActive(false);
            ParticleSystemCleaner psc = Instantiate(puffFX, other.transform.position, transform.rotation);
            // The sad face lasts until this puff finishes.
            psc.ParticleSystemDone += Puff_ParticleSystemDone;
            // Index 0 is the hit sound, 1 the jump sound and 2 the duck sound, so gameClips order
            // matters.
            gameClipsList [0].Play ();
            ShowHappyFace(false);
        }
    }

    private void Puff_ParticleSystemDone(ParticleSystemEvent target)
    {
        ShowHappyFace(true);
    }

    private void ShowHappyFace(bool isHappy)
    {
        foreach(GameObject go in happyFaces)
        {
            go.SetActive(isHappy);
        }
        foreach(GameObject go in sadFaces)
        {
            go.SetActive(!isHappy);
        }
    }

    private void ObstacleTypeDetectorEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if(other.tag == "obstacleType")
        {
            // The new tag makes the obstacle a hit for StrutBodyEntered and stops it matching this
            // detector again.
            other.tag = "obstacle";
            obstacleType = other.transform.parent.gameObject.GetComponent<ObstacleType>().obstacleType;
        }
    }

    /// <summary>
    /// Returns the children array of the first sequence of the given type, or null if there is
    /// none.
    /// </summary>
    private GameObject[] GetObstacleChildren(ObstacleTypeEnum obstacleType)
    {
        for (int i = 0; i < obstacleSequences.Length; i++)
        {
            ObstacleType ot = obstacleSequences[i].gameObject.GetComponent<ObstacleType>();
            if (ot.obstacleType == obstacleType)
            {
                return obstacleSequences[i].children;
            }
        }
        return null;
    }

    private void Update()
    {
        if (canClick && Input.GetMouseButtonDown(0))
        {
            // Taps stay closed until the move ends: StrutLandDown reopens them when its descent
            // completes, StrutStandUp right away.
            canClick = false;
            DoJumpOrDuck();
        }
    }

    private void DoJumpOrDuck()
    {
        if (obstacleType == ObstacleTypeEnum.DOWN)
        {
            strutAnimator.Play("strut_jumping_good");
            strutTransform.DOMoveY(strutGroundPositionY + strutJumpPositionYAmount, strutJumpAnimTime).SetEase(Ease.Linear);
            gameClipsList [1].Play ();
            // The strut stays up for the rise time plus the hold time; with the defaults 0.6 + 1.0
            // the landing starts at 1.6 s.
            Invoke ("StrutLandDown", strutJumpAnimTime + strutJumpOrDuckDuration);
        }
        else
        {
            strutAnimator.Play("strut_down_good");
            strutSmoke.SetActive(true);
            gameClipsList [2].Play ();
            Invoke ("StrutStandUp", strutDuckAnimTime + strutJumpOrDuckDuration);
        }
    }

    private void StrutLandDown()
    {
        strutAnimator.Play("strut_jumping_good_reverse");
        // The descent lasts as long as the state the animator reports on layer 0 at this moment.
        strutTransform.DOMoveY(strutGroundPositionY, strutAnimator.GetCurrentAnimatorStateInfo(0).length).SetEase(Ease.Linear)
                .OnComplete(delegate
                {
                    canClick = true;
                });
    }

    private void StrutStandUp()
    {
        strutAnimator.Play("strut_down_good_reverse");
        // Smoke stays on a quarter second after the stand-up starts, while taps are accepted again
        // at once.
        Invoke ("StopStrutSmoke", 0.25f);
        canClick = true;
    }

    private void StopStrutSmoke()
    {
        strutSmoke.SetActive(false);
    }

    private void EndGame()
    {
        // Cancels any pending StrutLandDown, StrutStandUp or StopStrutSmoke so none of them runs
        // after the end.
        CancelInvoke();
        strutSmoke.SetActive(false);
        canClick = false;
        strutAnimator.Play("strut_idle");
        // A jump or landing in progress is stopped and the runner put back on the ground.
        strutTransform.DOKill();
        strutTransform.position = new Vector3(strutTransform.position.x, strutGroundPositionY, strutTransform.position.z);
        // The grass tween is not killed here because its completion is what called EndGame.
        cloudsTransform.DOKill();
        housesTransform.DOKill();
        Debug.Log ("END GAME GOOD!");
        die ((uint)ExitCode.WIN);
    }
}

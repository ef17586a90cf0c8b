/*
 * Runs a drop-the-grain game over a list of levels. A spawned grain slides after the pointer's x
 * until the mouse button is held, then falls under physics. Hitting the rooster-tagged collider
 * shows the caught look and spawns stars whose end advances the level. A wall, a puddle or falling
 * below min_Y shows the miss look and respawns a grain after 1.5 s. Level changes go through the
 * fade screen: the level is swapped while the screen is fully visible, and a grain spawns once it
 * is invisible again. After the last level the game exits with a win.
 */
using UnityEngine;
using System.Collections;
using EduUtils.GameUtil;
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual.FadeScreen;
using UnityEngine.UI;
using EduUtils.Sound;

public class RoosterGrainGame : GenericMainGameScript<string>
{
    public AudioClip goodFXClip;
    public AudioClip badFXClip;

    /// <summary>
    /// Indexed by the current look of a hit puddle, so it needs one entry per puddle child.
    /// </summary>
    public ParticleSystemCleaner[] sparkles;

    public RoosterLevel[] levels;
    public ParticleSystemCleaner starsFX;
    public ObjectSequence rooster;
    public GameObject grainPrefab;
    public float min_Y;
    public float smoothTime = .3f;
    private GameObject _grain;
    private Rigidbody2D _grainRigidbody;
    /// <summary>
    /// SmoothDamp keeps its speed here between frames; it is not reset when a new grain spawns.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Cleared on the drop so the grain stops tracking the pointer while it falls.
    /// </summary>
    private bool _following = true;
    private int _currentLevelIndex = 0;
    private FadeScreen FSCreen;

    private SoundManager sManager;
    private SoundClip goodFXSoundclip;
    private SoundClip badFXSoundclip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance ();

        goodFXSoundclip = sManager.addSound (goodFXClip, "SFX");
        badFXSoundclip = sManager.addSound (badFXClip, "SFX");

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        ShowLevel();
        SpawnGrain();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.INVISIBLE)
        {
            SpawnGrain();
        }
        else if(state == FadeState.VISIBLE)
        {
            // Continue has already advanced _currentLevelIndex, so the level just finished is the
            // one before it.
            levels[_currentLevelIndex - 1].gameObject.SetActive(false);

            ShowLevel();
        }
    }

    public void Update()
    {
        if(_grain)
        {
            if(_following)
            {
                Vector3 target = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
                target.z = 0;
                // Only x follows the pointer and y is kept, so the grain stays at its spawn height
                // until dropped.
                _grain.transform.position = Vector3.SmoothDamp(_grain.transform.position, 
                    new Vector3(target.x, _grain.transform.position.y), ref velocity, smoothTime);
            }
            // Holding the button, not only pressing it, drops the grain; switching the body to
            // Dynamic hands its motion to physics.
            if(Input.GetMouseButton(0))
            {
                _following = false;
                _grainRigidbody.bodyType = RigidbodyType2D.Dynamic;
            }
            if (rooster)
            {
                Vector3 roosterScale = rooster.transform.localScale;
                // Faces the rooster toward the grain: scale x is 1 while the grain is to its left,
                // and -1 otherwise.
                roosterScale.x = (_grain.transform.position.x < rooster.transform.position.x) ? 1 : -1;
                rooster.transform.localScale = roosterScale;
            }

            float h = _grain.transform.position.y;
            // A grain that passes min_Y without touching anything counts as a miss, like a wall
            // hit.
            if(h <= min_Y)
            {
                rooster.setCurrentChildIndex (4);
                Destroy(_grain.gameObject);
                StartCoroutine(GrainCollectFail());
            }
        }
    }

    private void ShowLevel()
    {
        levels [_currentLevelIndex].gameObject.SetActive (true);
        // rooster follows the shown level, so every later rooster call acts on that level's
        // rooster.
        rooster = levels [_currentLevelIndex].rooster;
    }

    private void SpawnGrain()
    {
        Debug.Log("Spawning grain!");
        // Any grain still present is removed, so only one exists at a time.
        if (_grain)
            Destroy(_grain);
        _grain = Instantiate(grainPrefab);
        ColliderEventSystem e = _grain.AddComponent<ColliderEventSystem>();
        e.ColliderEntered += GrainColliding;
        _grainRigidbody = _grain.GetComponent<Rigidbody2D>();

        _following = true;

        // Child 0 is the waiting look, 3 the caught look and 4 the miss look.
        rooster.setCurrentChildIndex (0);
    }

    private void GrainColliding(ColliderEventSystem eventTarget, Collider2D other)
    {
        if(other.tag == "rooster")
        {
            Destroy(_grain.gameObject);
            rooster.setCurrentChildIndex (3);
            ParticleSystemCleaner psc = Instantiate(starsFX, rooster.transform.position, Quaternion.identity);
            psc.ParticleSystemDone += Continue;
            goodFXSoundclip.Play ();
        }
        else if(other.tag == "destroyer_wall")
        {
            rooster.setCurrentChildIndex (4);
            Destroy(_grain.gameObject);
            StartCoroutine(GrainCollectFail());
            badFXSoundclip.Play ();
        }
        else if (other.tag == "puddle")
        {
            rooster.setCurrentChildIndex (4);
            // The puddle's parent ObjectSequence tells which look it has, and that picks the
            // matching sparkle effect.
            int index = (int)other.transform.parent.GetComponent<ObjectSequence> ().CurrentChildIndex;

            // The sparkles appear half a unit below the grain.
            Vector3 grainPos = new Vector3 (_grain.transform.position.x, _grain.transform.position.y - 0.5f, 0f);
            Instantiate(sparkles[index], grainPos, transform.rotation);

            StartCoroutine(GrainCollectFail());
            Destroy(_grain.gameObject);
            badFXSoundclip.Play ();
        }
    }

    private IEnumerator GrainCollectFail()
    {
        yield return new WaitForSeconds(1.5f);
        SpawnGrain();
    }

    private void Continue(ParticleSystemEvent target)
    {
        _currentLevelIndex++;
        // With three levels, finishing the third makes the index 3 and ends the game instead of
        // fading.
        if(_currentLevelIndex >= levels.Length)
        {
            Debug.Log ("GAME DONE!");
            die ((uint)ExitCode.WIN);
            return;
        }
        else
        {
            FSCreen.FadeInOut (0.7f, 0.5f);
        }
    }
}

/*
 * Runs one randomly chosen maze level: Start picks an index into _levels, and RenderLevel builds a
 * working copy and hooks its done and arrow-click events. Reload stops the rock and fades the
 * screen; once the fade covers the screen, the copy is destroyed and the same level is built
 * again, and input returns when the fade clears. Finishing plays a sound and a star effect, and
 * the win exit follows when the effect ends.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Visual.FadeScreen;
using EduUtils.Visual;
using EduUtils.Animation;
using EduUtils.Events;
using EduUtils.Sound;

public class RockLabirintGame : GenericMainGameScript<int>
{
    public AudioClip goodFXClip;
    public AudioClip clickFXClip;
    public GameObject _reloadButton;
    public ParticleSystemCleaner starsFX;
    public RockLevel[] _levels;

    [SerializeField]
    private int _currentLevelIndex;
    private RockLevel _currentLevel;

    private FadeScreen _fscreen;
    private Randomizer levelRandom;

    private SoundManager sManager;
    private SoundClip goodFXSoundclip;
    private SoundClip clickFXSoundclip;

    /// <summary>
    /// Blocks further reloads while a fade is running.
    /// </summary>
    private bool canClick = true;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        clickFXSoundclip = sManager.addSound(clickFXClip, "SFX");

        levelRandom = new Randomizer(_levels, false);

        _fscreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fscreen.FadeEvent += OnFadeDone;

        _reloadButton.AddComponent<MouseEventSystem>().MouseEvent += DoReload;

        _currentLevelIndex = levelRandom.getRandom(false);
        RenderLevel();
    }

    private void DoReload(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK && canClick == true)
        {
            canClick = false;
            // Halts the rock's tween so it does not keep moving under the fade.
            _currentLevel._rock.Stop();
            _fscreen.FadeInOut(0.7f, 0.5f);
        }
    }

    private void OnFadeDone(FadeScreen target, FadeState state)
    {
        // VISIBLE means the fade covers the screen, so the level is rebuilt out of sight.
        if(state == FadeState.VISIBLE)
        {
            RenderLevel();
        }
        else if(state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
    }

    private void RenderLevel()
    {
        // Removes the previous copy; the index is unchanged, so a reload restarts the same level.
        if(_currentLevel)
        {
            Destroy(_currentLevel.gameObject);
        }

        _currentLevel = Instantiate(_levels[_currentLevelIndex]);
        // Activates the copy, so it runs even if its source in _levels is inactive.
        _currentLevel.gameObject.SetActive(true);
        _currentLevel.LevelDone += OnCurrentLevelDone;
        _currentLevel._rock.ArrowClick += _rock_ArrowClick;
    }

    private void _rock_ArrowClick()
    {
        clickFXSoundclip.Play();
    }

    private void OnCurrentLevelDone()
    {
        goodFXSoundclip.Play();

        Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += RockLabirintGame_ParticleSystemDone;
    }

    private void RockLabirintGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        Debug.Log("GAME DONE!");
        die((uint)ExitCode.WIN);
    }
}

/*
 * Runs a listen-and-pick round over two rows of clickable animals. CreateSequence gives each big
 * and small animal a random look and collects their names into _sequence. DoAsk then plays the
 * voice clip of one name drawn from it. Clicking the animal whose name matches the last draw
 * spawns stars; when they end, the game either asks the next name or, once every name is drawn,
 * counts a finished set in sequenceDone. After toAsk sets the game exits with a win; otherwise a
 * fade covers the yard, CreateSequence runs while it is fully visible, and clicks reopen once it
 * fades out.
 */
using UnityEngine;
using EduUtils.Common;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;
using System.Collections.Generic;

public class AnimalYardGame : GenericMainGameScript<string>
{
    public AudioClip[] gameClips;
    public ParticleSystemCleaner starsFX;

    public AudioClip[] animalClips;
    public ClickableAnimal[] bigYardAnimals;
    public ClickableAnimal[] smallYardAnimals;
    public GameObject relistenButton;
    public int toAsk;
    public int asked;
    /// <summary>
    /// Names of the current set in pair order; soundRandom's draws are indices into this array.
    /// </summary>
    [SerializeField] private string[] _sequence;

    private Randomizer BigAnimalRandomnes;
    private Randomizer SmallAnimalRandomnes;
    /// <summary>
    /// Rebuilt for every new set from _sequence; the answer check and the relisten button both read
    /// its last drawn index.
    /// </summary>
    private Randomizer soundRandom;
    private SoundManager sManager;
    private List<SoundClip> gameClipsList;
    /// <summary>
    /// The one gate shared by animal clicks and the relisten button.
    /// </summary>
    private bool canClick = true;
    private FadeScreen FSCreen;

    public void Start()
    {
        SoundManager.reset ();
        sManager = SoundManager.getInstance ();
        sManager.addSounds (animalClips, "VOICE");

        gameClipsList = sManager.addSounds (gameClips, "SFX");

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        // Both pools come from the first animal of each row, so every animal in a row needs the
        // same children as that first one.
        BigAnimalRandomnes = new Randomizer(bigYardAnimals[0].animalChild.children, false);
        SmallAnimalRandomnes = new Randomizer(smallYardAnimals[0].animalChild.children, false);

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        CreateSequence();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if(state == FadeState.VISIBLE)
        {
            CreateSequence();
        }
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            PlayCurrent ();
        }
    }

    private void CreateSequence()
    {
        // Four slots, filled two per pass, big then small; for example two pairs give big0,
        // small0, big1, small1. smallYardAnimals is read with the same i, so it needs at least as
        // many entries as bigYardAnimals.
        _sequence = new string[4];
        int index = 0;
        for(int i = 0; i < bigYardAnimals.Length; i++)
        {
            bigYardAnimals[i].animalChild.setCurrentChildIndex(BigAnimalRandomnes.getRandom());
            smallYardAnimals[i].animalChild.setCurrentChildIndex(SmallAnimalRandomnes.getRandom());

            // Removed before they are added, so each new set leaves one handler an animal.
            bigYardAnimals[i].OnClick -= AnimalYardGame_OnClick;
            smallYardAnimals[i].OnClick -= AnimalYardGame_OnClick;
            bigYardAnimals[i].OnClick += AnimalYardGame_OnClick;
            smallYardAnimals[i].OnClick += AnimalYardGame_OnClick;

            _sequence[index] = bigYardAnimals[i]._name;
            index++;
            _sequence[index] = smallYardAnimals[i]._name;
            index++;
        }
        soundRandom = new Randomizer(_sequence, false);
        DoAsk();
    }

    private void DoAsk()
    {
        // Each question starts with ResetBadAnswers, whose record IsUniqueBadAnswer and
        // RegisterBadAnswer use in the click handler.
        ResetBadAnswers();
        canClick = true;
        int r = soundRandom.getRandom();
        Debug.Log(_sequence[r]);
        sManager.Play (sManager.getLayerByName ("VOICE").getSoundByName (_sequence [r]));
    }

    private void AnimalYardGame_OnClick(ClickableAnimal target)
    {
        if (!canClick)
            return;

        // The target must match the name at the index soundRandom drew last, which is the clip
        // DoAsk played.
        if (target._name == _sequence [soundRandom.randomRule.getLastBlock ()])
        {
            // Picks stay blocked until the stars finish and DoAsk or the fade sets canClick again.
            canClick = false;
            Debug.Log ("Good!");
            sManager.StopAll();

            // Index 0 of gameClips is the success sound and index 1 the error sound, so their
            // order in the inspector matters.
            gameClipsList [0].Play ();
            target.DoColor ();
            // With no draws left, every name of this set has been asked, so the stars end the set
            // instead of asking again.
            if (!soundRandom.randomRule.hasNumbersLeft ())
            {
                Debug.Log("Sequence done!");
                ParticleSystemCleaner stars = Instantiate (starsFX, Vector3.zero, Quaternion.identity);
                stars.ParticleSystemDone += sequenceDone;
            }
            else
            {
                ParticleSystemCleaner stars = Instantiate (starsFX, Vector3.zero, Quaternion.identity);
                stars.ParticleSystemDone += Next;
            }
        }
        else if(IsUniqueBadAnswer(target._name))
        {
            // A wrong animal only shakes and plays the error sound when IsUniqueBadAnswer accepts
            // its name; RegisterBadAnswer then records it for this question.
            Debug.Log ("Bad!");
            gameClipsList [1].Play ();
            target.transform.DOShakePosition (0.5f, new Vector3(0.5f, 0, 0), 10, 90, false, true);
            RegisterBadAnswer (target._name);
        }
    }

    private void PlayCurrent()
    {
        // Replays the current name only when that clip is not already playing, so repeated
        // relisten taps do not stack it.
        if (!sManager.IsPlaying (sManager.getLayerByName ("VOICE").getSoundByName (_sequence [soundRandom.randomRule.getLastBlock ()])))
        {
            sManager.Play (sManager.getLayerByName ("VOICE").getSoundByName (_sequence [soundRandom.randomRule.getLastBlock ()]));
        }
    }

    private void Next(ParticleSystemEvent target)
    {
        DoAsk ();
    }

    private void sequenceDone(ParticleSystemEvent target)
    {
        // asked counts finished sets, not single questions; with toAsk 3 the third completed set
        // wins.
        asked++;
        if(asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die ((uint)ExitCode.WIN);
        }
        else
        {
            // The fade's VISIBLE event rebuilds the set under cover and its INVISIBLE event sets
            // canClick again.
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
    }
}

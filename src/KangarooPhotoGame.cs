/*
 * Runs a photo game in which kangaroos pop up one at a time at three spots and the player clicks
 * one to photograph it. DoAsk picks a spot, calls Show on that spot's Kangaroo and subscribes to
 * SimulationDone, so an ignored kangaroo just leads to the next ask. A click on an active kangaroo
 * in position cancels that subscription and spawns a photo that copies its child indexes and
 * scales in; PhotoMakeDone then moves the photo to the next small slot and calls DoAsk. Once
 * photos reaches toPhoto, Kill stops every kangaroo and a win is reported.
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
using EduUtils.Events;
using _2dxFX;

public class KangarooPhotoGame : GenericMainGameScript<Kangaroo>
{
    public AudioClip badFXClip;
    public AudioClip clickFXClip;
    private bool canClick = true;

    public Transform photoSpot;
    public Transform[] bigPhotos;
    public Transform[] smallPhotosTransform;
    public ObjectSequence kanagarooPhotoPrefab;
    public ObjectSequence[] kangaroo;

    [ReadOnly]
    public int photos;
    /// <summary>
    /// Number of photos needed to win; smallPhotosTransform must hold at least this many slots, as
    /// each photo takes the next one.
    /// </summary>
    public int toPhoto;

    public float simlationDuration;
    public float photoVisibleTime;

    private Randomizer posKangarooRandom;
    private Randomizer[] kangarooRandomizers;
    private Kangaroo _currentKangaroo = null;
    private ObjectSequence _currentPhoto = null;

    List<int> photographedKangaroos = new List<int>();

    int currentPosition = 0;

    [SerializeField]
    int takenPhotos = 0;

    //sound
    private SoundManager sManager;
    private SoundClip badFXSoundclip;
    private SoundClip clickFXSoundclip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        badFXSoundclip = sManager.addSound(badFXClip, "SFX");
        clickFXSoundclip = sManager.addSound(clickFXClip, "SFX");

        posKangarooRandom = new Randomizer(kangaroo);
        // One Randomizer per spot, built from the first three kangaroo sequences, so kangaroo
        // needs exactly three entries for the loop below.
        kangarooRandomizers = new Randomizer[3] { new Randomizer(kangaroo[0].children), new Randomizer(kangaroo[1].children), new Randomizer(kangaroo[2].children) };

        int i = 0;
        foreach (ObjectSequence os in kangaroo)
        {
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnKangarooClick;
            os.setCurrentChildIndex(kangarooRandomizers[i].getRandom());
            ++i;
        }

        Invoke("DoAsk", 0.1f);
    }

    public void FixedUpdate()
    {
        // The photo spot follows the pointer on the z = 0 plane and is hidden whenever clicks are
        // blocked.
        photoSpot.gameObject.SetActive(canClick);

        if (canClick)
        {
            Vector3 mousePos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            photoSpot.transform.position = mousePos;
        }
    }

    private void OnKangarooClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            Kangaroo clickedKangaroo = target.CurrentChild.GetComponent<Kangaroo>();
            if (clickedKangaroo.isActive && clickedKangaroo.isInCorrectPosition)
            {
                clickedKangaroo.ChangeHead();
                canClick = false;
                // The photo appears over the big-photo slot with the clicked spot's index; its
                // outer child index copies the kangaroo's own sequence and its inner one copies
                // the spot's, so the photo shows the same kangaroo.
                _currentPhoto = Instantiate(kanagarooPhotoPrefab, bigPhotos[System.Array.IndexOf(kangaroo, target)].position, transform.rotation);
                int kangarooType = (int)clickedKangaroo.GetComponent<ObjectSequence>().CurrentChildIndex;
                _currentPhoto.setCurrentChildIndex(kangarooType);
                _currentPhoto.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(target.CurrentChildIndex);
                // Scales from 1.5 down to 1 over 0.5 s, then PhotoMakeDone takes over.
                _currentPhoto.transform.DOScale(1, 0.5f).From(1.5f, true, false).OnComplete(PhotoMakeDone);
                // Dropping the SimulationDone handler keeps the kangaroo's own timeout from
                // calling DoAsk while the photo animates; PhotoMakeDone calls it instead.
                _currentKangaroo.SimulationDone -= DoAsk;
                photographedKangaroos.Add(System.Array.IndexOf(kangaroo, target));
                Debug.Log("GOOD!");
                clickFXSoundclip.Play();
                ResetBadAnswers();
            }
            else if (IsUniqueBadAnswer(clickedKangaroo))
            {
                Debug.Log("Bad!");
                RegisterBadAnswer(clickedKangaroo);
                badFXSoundclip.Play();
            }
        }
    }

    public void DoAsk()
    {
        // Checked first, so the win comes from the DoAsk call made when the last photo finishes
        // moving.
        if (photos >= toPhoto)
        {
            Debug.Log("GAME DONE!");
            Kill();
            die((uint)ExitCode.WIN);
            return;
        }

        // A spot rule with no numbers left is reset so drawing spots can go on.
        if (!posKangarooRandom.randomRule.hasNumbersLeft())
        {
            posKangarooRandom.randomRule.Reset();
        }
        _currentKangaroo = kangaroo[posKangarooRandom.getRandom()].CurrentChild.GetComponent<Kangaroo>();
        _currentKangaroo.Show(simlationDuration);
        // Removing before adding keeps one DoAsk handler on a kangaroo that is picked again.
        _currentKangaroo.SimulationDone -= DoAsk;
        _currentKangaroo.SimulationDone += DoAsk;
        canClick = true;
        ResetBadAnswers();
    }

    /// <summary>
    /// Stops every Kangaroo in the scene, drops the pending SimulationDone handler so no DoAsk
    /// follows the win, and gives each spot a fresh random look.
    /// </summary>
    private void Kill()
    {
        Kangaroo[] kangaroos = GameObject.FindObjectsOfType<Kangaroo>();
        foreach (Kangaroo k in kangaroos)
        {
            k.DoKill();
        }
        if (_currentKangaroo)
        {
            _currentKangaroo.SimulationDone -= DoAsk;
        }
        int i = 0;
        foreach (ObjectSequence os in kangaroo)
        {
            os.setCurrentChildIndex(kangarooRandomizers[i].getRandom());
            ++i;
        }
        photographedKangaroos = new List<int>();
    }

    public void PhotoMakeDone()
    {
        // After photoVisibleTime the photo shrinks to the slot's x scale and moves there in 0.5 s;
        // the counters rise at once, so currentPosition already points at the next slot while this
        // photo is still moving.
        _currentPhoto.transform.DOScale(smallPhotosTransform[currentPosition].lossyScale.x, 0.5f).SetDelay(photoVisibleTime);
        _currentPhoto.transform.DOMove(smallPhotosTransform[currentPosition].position, 0.5f).SetDelay(photoVisibleTime)
            .OnComplete(DoAsk);
        photos += 1;
        currentPosition++;
        takenPhotos++;
    }
}

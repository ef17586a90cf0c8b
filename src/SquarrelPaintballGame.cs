/*
 * A shooting round: the squirrel pops out of a random hole in a random hiding place, and clicking
 * it sticks a coloured spot on it. Start sets the number of hits needed from the spot colours,
 * then StartSquarrelMove places the squirrel in the hole, tweens it out and unlocks input. Update
 * moves the aim to the pointer every frame and handles one click per unlock. A hit adds a spot,
 * then either ends the game with stars or sends the squirrel back after a wait; a miss makes it
 * laugh first. Going back tweens to the hole's origin and then starts the next appearance. Hiding
 * place 2 uses the fixed "foreground3" layer, while the others take the hiding place's own layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;

public class SquarrelPaintballGame : GenericMainGameScript<string> 
{
	public AudioClip[] gameClips;
	public ParticleSystemCleaner starsFX;

	public Transform[] hidingPlaceTransforms;
	public Transform aimTransform;

	public ObjectSequence squarrelSequence;
	public SpriteRenderer squarrelSpriteRenderer;
	public SpriteRenderer squarrelEyes;
	public ObjectSequence coloredSpotsSequence;
	public ObjectSequence coloredSpotsPrefab;

	public float squarrelMoveDuration = 0.7f;
	public float squarrelWaitBeforeMovingBackDuration = 0.7f;
	public float laughMoveDuration = 0.05f;
	public int laughTimes = 5;
	
	SoundManager sManager;
	List<SoundClip> gameClipsList;

	private int numberOfGames;
	private int coloredSpotsFired;
	private bool canClick;
	
	private Randomizer spotsRandom;
	private Randomizer hidingPlaceRandomizer;
	private Randomizer hidingPlaceSpotsRandomizer;

	private List<SpriteRenderer> coloredSpotsOnSquarrel = new List<SpriteRenderer>();
	
	private int currentHidingPlaceIndex;
	private int currentHidingPlaceSpotIndex;


	void Start () 
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		gameClipsList = sManager.addSounds(gameClips, "SFX");

		// One hit is needed per colour child: with five children in coloredSpotsSequence, the
		// fifth hit ends the game.
		numberOfGames = coloredSpotsSequence.children.Length;
		spotsRandom = new Randomizer(coloredSpotsSequence.children, true);
		hidingPlaceRandomizer = new Randomizer(hidingPlaceTransforms, true);

		StartSquarrelMove();
	}
	
	void StartSquarrelMove()
	{
		//Sorteia onde o esquilo vai aparecer
		currentHidingPlaceIndex = hidingPlaceRandomizer.getRandom();
		GameObject[] availableSpots = hidingPlaceTransforms[currentHidingPlaceIndex].GetChildrenAsGameObjects();

		//Sorteia um buraco em que o esquilo vai aparecer
		hidingPlaceSpotsRandomizer = new Randomizer(availableSpots, false);
		currentHidingPlaceSpotIndex = hidingPlaceSpotsRandomizer.getRandom();

		// Each hole's first child marks where the fully emerged squirrel ends up, while the
		// squirrel starts at the hole's local origin.
		Transform goalPosition = availableSpots[currentHidingPlaceSpotIndex].transform.GetChild(0); 
		
		//Seta o pai, posição, rotação e filho
		squarrelSequence.transform.SetParent(availableSpots[currentHidingPlaceSpotIndex].transform);
		squarrelSequence.transform.localPosition = Vector3.zero;
		squarrelSequence.transform.localRotation = Quaternion.Euler(Vector3.zero);
		// Child 0 is the plain squirrel look; Update later shows child 1 or 2 on a miss and child
		// 4 or 5 on a hit.
		squarrelSequence.setCurrentChildIndex(0);

		// This must come after setCurrentChildIndex, because it reads the squirrel's CurrentChild.
		ChangeSquarrelAndSpotsSortingLayer();

		//Move animadamente
		squarrelSequence.transform.DOMove(goalPosition.position, squarrelMoveDuration).SetEase(Ease.Linear).OnComplete(CanClickSquarrel);
		
	}
	
	void CanClickSquarrel()
	{
		canClick = true;
	}
	
	public void Update ()
	{
		// The pointer is converted to world space and z is zeroed, so the aim and the raycast both
		// lie in the 2D plane.
		Vector3 screenTouchPos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
		screenTouchPos.z = 0;
		aimTransform.position = screenTouchPos;
		
		if(canClick && Input.GetMouseButtonDown(0))
		{
			// Input is locked before the raycast so that one press fires one shot; each branch
			// then decides when input unlocks.
			canClick = false;
			
			// A zero direction turns the raycast into a point test for the collider under the
			// pointer.
			RaycastHit2D hit2d = Physics2D.Raycast(screenTouchPos, Vector2.zero);
			
			//Acertou
			if(hit2d.collider != null)
			{
				// A hit on any other collider does nothing, and clicking goes on.
				if(hit2d.collider.name == squarrelSequence.name)
				{
					Debug.Log("Good!");
					gameClipsList[0].Play();
					
					// The spot is created at the click point and parented to the squirrel, so it
					// moves with the squirrel afterwards.
					ObjectSequence _spot = Instantiate(coloredSpotsPrefab, screenTouchPos, this.transform.rotation);
					_spot.transform.parent = squarrelSequence.transform;
					
					//Sorteia a transformação das cores
					_spot.setCurrentChildIndex(spotsRandom.getRandom());
					SpriteRenderer spotSpriteRenderer = _spot.CurrentChild.GetComponent<SpriteRenderer>();
					// Spots are kept in this list so that later appearances can move every earlier
					// spot onto the new hiding place's layer.
					coloredSpotsOnSquarrel.Add(spotSpriteRenderer);
					spotSpriteRenderer.sortingLayerName = squarrelSpriteRenderer.sortingLayerName;
					
					// Random.Range with ints excludes the upper bound, so the squirrel shows child
					// 4 or 5.
					squarrelSequence.setCurrentChildIndex(Random.Range(4,6));
					ChangeSquarrelCurrentChildSortingLayer();
					
					coloredSpotsFired++;
					
					// On the last hit nothing calls SquarrelMoveBack and canClick stays false, so
					// the game waits only for the stars to finish.
					if(coloredSpotsFired >= numberOfGames)
					{
						gameClipsList[2].Play();
						
						ParticleSystemCleaner starsParticleSystemCleaner = Instantiate(
							starsFX, 
							Vector3.zero, 
							this.transform.rotation
							
						);
						
						starsParticleSystemCleaner.ParticleSystemDone += Stars_ParticleSystemDone;
					}
					else
					{
						Invoke("SquarrelMoveBack",squarrelWaitBeforeMovingBackDuration);
					}
					
				}
				else
				{
					canClick = true;
				}

			}
			//Errou
			else
			{
				Debug.Log("Bad!");
				gameClipsList[1].Play();
				// Range(1,3) yields child 1 or 2 as the laughing look.
				squarrelSequence.setCurrentChildIndex(Random.Range(1,3));
				
				ChangeSquarrelCurrentChildSortingLayer();
				
				// Input stays locked through the laugh and the move back, and StartSquarrelMove
				// unlocks it only after the next appearance finishes.
				StartCoroutine(SquarrelLaugh());
				
			}
			
		}
		
	}
	
	void Stars_ParticleSystemDone(ParticleSystemEvent target)
	{
		Debug.Log ("END GAME GOOD!");
		die((int)ResultState.Completed);
	}
	
	IEnumerator SquarrelLaugh()
	{
		// The squirrel bobs 0.2 units down and back laughTimes times. With the defaults of 5 and
		// 0.05 s, that takes about 0.5 s before it moves back.
		Vector3 laughPosition1 = new Vector3(squarrelSequence.transform.localPosition.x,squarrelSequence.transform.localPosition.y-0.2f,0);
		Vector3 laughPosition2 = squarrelSequence.transform.localPosition;
		for(int i = 0; i < laughTimes; i++)
		{
			squarrelSequence.transform.DOLocalMove(laughPosition1,laughMoveDuration).SetEase(Ease.Linear);
			yield return new WaitForSeconds(laughMoveDuration);
			squarrelSequence.transform.DOLocalMove(laughPosition2,laughMoveDuration).SetEase(Ease.Linear);
			yield return new WaitForSeconds(laughMoveDuration);
		}
		
		SquarrelMoveBack();
	}
	
	void SquarrelMoveBack()
	{
		// Local zero is the hole origin set in StartSquarrelMove, so the squirrel retreats into
		// the same hole before it reappears elsewhere.
		squarrelSequence.transform.DOLocalMove(Vector3.zero, squarrelMoveDuration).SetEase(Ease.Linear).OnComplete(StartSquarrelMove);
	}

	void ChangeSquarrelAndSpotsSortingLayer()
	{
		SpriteRenderer currentChild = squarrelSequence.CurrentChild.GetComponent<SpriteRenderer>(); //Child de troca de retratos
		
		// Only hiding place 2 skips reading a SpriteRenderer from its transform. For it, the body,
		// eyes, current look and all spots go to "foreground3".
		if(currentHidingPlaceIndex != 2)
		{
			SpriteRenderer bushSpriteRenderer = hidingPlaceTransforms[currentHidingPlaceIndex].GetComponent<SpriteRenderer>();
			squarrelSpriteRenderer.sortingLayerName = bushSpriteRenderer.sortingLayerName;
			squarrelEyes.sortingLayerName = bushSpriteRenderer.sortingLayerName;
			
			currentChild.sortingLayerName = bushSpriteRenderer.sortingLayerName;
			
			//Muda o sorting layer das bolas que acertam o nosso squarrel
			foreach(SpriteRenderer sr in coloredSpotsOnSquarrel)
			{
				sr.sortingLayerName = bushSpriteRenderer.sortingLayerName;
			}
		}
		else
		{
			squarrelSpriteRenderer.sortingLayerName = "foreground3";
			squarrelEyes.sortingLayerName = "foreground3";
			
			currentChild.sortingLayerName = "foreground3";
			
			foreach(SpriteRenderer sr in coloredSpotsOnSquarrel)
			{
				sr.sortingLayerName = "foreground3";
			}
		}
	}
	void ChangeSquarrelCurrentChildSortingLayer()
	{
		// Only the current look is updated, after a look change; the body, eyes and spots keep the
		// layer set when the squirrel appeared.
		SpriteRenderer currentChild = squarrelSequence.CurrentChild.GetComponent<SpriteRenderer>();
		
		if(currentHidingPlaceIndex != 2)
		{
			currentChild.sortingLayerName = squarrelSpriteRenderer.sortingLayerName;
			
		}
		else
		{
			currentChild.sortingLayerName = "foreground3";
		}
	}
	
	
	
}

/*
 * A listen-and-pick round: a voice clip names one shape, and clicking that shape opens the gates
 * of the path with the same index. Start registers the clips, hooks a click handler and a trigger
 * handler on every shape, gives the ball a random look and asks the first question. When a
 * collider tagged "ball" enters a shape's trigger, a star effect is spawned. When the stars
 * finish, the game either ends because the shape randomizer has no numbers left, or closes every
 * gate, respawns the ball after closeGatesDuration and asks again. currentShapeIndex and canClick
 * tie the ask, click and relisten steps together.
 */
using System;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class BallWayGame : GenericMainGameScript<string>
{
	public AudioClip[] gameClips;
	public AudioClip[] shapeClips;
	public GameObject relistenButton;

	public ParticleSystemCleaner _stars;
	public GameObject ball;
	public GameObject[] shapes;
	public PathWay[] ways;

	public float closeGatesDuration = 0.3f;
	public float moveSpeed;
	public float moveDistance;

	Randomizer shapeRandom;
	SoundManager sManager;
	List<SoundClip> shapeClipsList;
	List<SoundClip> gameClipsList;
	int currentShapeIndex;
	PathWay _currentWay;
	bool canClick = true;
	Vector3 _ballPosition;
	ObjectSequence ballSequence;
	Randomizer ballRandomizer;

	public void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		// gameClipsList is read by position: 0 for a good click, 1 for a bad click, 2 when the
		// ball reaches a shape, so the order of gameClips matters.
		shapeClipsList = sManager.addSounds(shapeClips,"VOICE");
		gameClipsList = sManager.addSounds(gameClips,"SFX");

		//Relisten Event
		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

		ballSequence = ball.GetComponent<ObjectSequence>();
		ballRandomizer = new Randomizer(ballSequence.children,true);

		foreach (var item in shapes)
		{
			item.AddComponent<MouseEventSystem>().MouseEvent += OnShapeClick;
			item.AddComponent<ColliderEventSystem>().TriggerEntered += ShapeTriggerEntered;

		}

		// shapes, ways and shapeClips are all indexed by currentShapeIndex, so all three must line
		// up index for index.
		shapeRandom = new Randomizer(shapes, false);

		_ballPosition = ball.transform.position;
		ballSequence.setCurrentChildIndex(ballRandomizer.getRandom());
		DoAsk();
	}

	void DoRelisten (GameObject target, MouseEventType type)
	{
		// Replays are ignored while the question's clip is still playing or after a right answer
		// has locked input.
		if(type == MouseEventType.CLICK && canClick && !sManager.IsPlaying(shapeClipsList[currentShapeIndex]))
		{
			shapeClipsList[currentShapeIndex].Play();
		}
	}

	void ShapeTriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.tag == "ball")
		{
			// Unsubscribing means each shape can call PathDone at most once for the rest of the
			// game.
			eventTarget.TriggerEntered-=ShapeTriggerEntered;
			gameClipsList[2].Play();
			PathDone();
		}
	}

	void OnShapeClick (GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && canClick)
		{
			//Good!
			if(Array.IndexOf(shapes,target) == currentShapeIndex)
			{
				canClick = false;
				Debug.Log("Good!");
				gameClipsList[0].Play();
				_currentWay.OpenGates();	
			}
			else
			{
				// A grayscale component marks a shape already clicked wrongly for this question,
				// so a second wrong click on it is silent. DoAsk removes these markers.
				if(target.GetComponent<_2dxFX_GrayScale>() != null)
				{
					return;
				}
				else
				{
					target.AddComponent<_2dxFX_GrayScale>();
				}
				Debug.Log("Bad!");
				gameClipsList[1].Play();
			}
		}
	}

	void PathDone()
	{
		ParticleSystemCleaner _currentStar = Instantiate(
			_stars, 
			Vector3.zero, 
			this.transform.rotation
			);
			
			_currentStar.ParticleSystemDone += BallWayGame_ParticleSystemDone;
	}

	void BallWayGame_ParticleSystemDone (ParticleSystemEvent target)
	{
		// Only the finished branch returns early; the other branch falls through to DoAsk while
		// the ball respawn is still pending.
		if(!shapeRandom.randomRule.hasNumbersLeft())
		{
			Debug.Log("GAME DONE!");
			die((int) ResultState.Completed);
			return;
		}
		else
		{
			foreach (PathWay path in ways)
			{
				path.CloseGates();
			}

			// Invoke calls SpawnBall by name after closeGatesDuration, so the ball returns to its
			// start only after the gates have had time to close. Both closeGatesDuration and
			// DoorWay.openingSpeed default to 0.3 s.
			Invoke("SpawnBall", closeGatesDuration);

		}

		DoAsk();

	}

	void DoAsk()
	{
		currentShapeIndex = shapeRandom.getRandom();
		_currentWay = ways[currentShapeIndex];

		foreach (GameObject shapeObj in shapes)
		{
			if(shapeObj.GetComponent<_2dxFX_GrayScale>())
			{
				Destroy(shapeObj.GetComponent<_2dxFX_GrayScale>());
			}
		}

		Debug.Log("Asking for: "+shapes[currentShapeIndex].name);
		shapeClipsList[currentShapeIndex].Play();
		// Input unlocks only once a new question has been picked and spoken.
		canClick = true;
	}

	void SpawnBall()
	{
		ball.transform.position = _ballPosition;
		ballSequence.setCurrentChildIndex(ballRandomizer.getRandom());
	}
}

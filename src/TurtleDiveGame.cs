/*
 * Runs a hold-to-dive game. While the mouse button is held, a paused background tween plays and
 * the turtle leaves its shell; releasing the button pauses it. Enemies cross the screen on a
 * timer. A collision makes the turtle blink if the button is held; otherwise the turtle spins and
 * the background and enemy are pushed back. When the background reaches bgMovePositionY the fade
 * screen covers the scene, and BgMoveBack mirrors the turtle and enemy heights and builds a return
 * tween. Finishing that tween ends the game with a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Visual.FadeScreen;

public class TurtleDiveGame : GenericMainGameScript<uint>
{
	/// <summary>
	/// Used as the tween duration in seconds.
	/// </summary>
	public float bgMoveSpeed = 10f;
	public float bgMovePositionY = 26.8f;

	public float enemySpawnTimer = 5f;
	public float enemyLeftPositionX = -15f;
	public float enemyMovespeed = 3f;

	public float turtleRotateDuration = 0.5f;
	/// <summary>
	/// Used as a vertical knockback distance for the enemy.
	/// </summary>
	public float enemyMoveAwayFromTurtleWhenHitDuration = 2f;
	public float turtleRotateAmount = 720f;

	public float turtleBlinkDuration = 0.15f;
	public float enemyStartMovingTime = 2f;

	public AudioClip[] gameClips;

	public Transform bgTransform;

	public GameObject turtle;
	public Transform turtleTransform;
	public Animator turtleAnimator;
	public SpriteRenderer[] turtlePartsRenderers;

	public ObjectSequence enemySequence;
	public Transform enemyTransform;


	private float bgStartingPositionY;
	private bool canClick;
	/// <summary>
	/// True until BgMoveBack. It selects the spin direction and the way the enemy is pushed after a
	/// hit.
	/// </summary>
	private bool isMovingDown = true;

	private Tweener bgTween;
	private Tweener enemyTween;

	private float initialEnemyPositionX;
	private float initialEnemyPositionY;

	private Randomizer enemyRandomizer;

	bool isClickHeld;

	FadeScreen FSCreen;

	Coroutine coroutine;

	SoundManager sManager;
	List<SoundClip> gameClipsList;

	/// <summary>
	/// Suppresses the pause sound for turtleRotateDuration plus 0.1 s after a hit, when Update
	/// pauses the background that RestartBgMoving resumed.
	/// </summary>
	bool recentlyOutOfRotateAnim;

	private void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		//Adding all clips to manager sounds!
		gameClipsList = sManager.addSounds(gameClips, "SFX");

		FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
		FSCreen.FadeEvent += FSCreen_FadeEvent;

		bgStartingPositionY = bgTransform.position.y;

		initialEnemyPositionX = enemySequence.transform.position.x;
		initialEnemyPositionY = enemySequence.transform.position.y;

		enemyRandomizer = new Randomizer(enemySequence.children, true);

		turtle.AddComponent<ColliderEventSystem>().TriggerEntered += TurtleTriggered;

		turtleAnimator.Play("broasca_in_carapace");

		// Created paused, then played and paused by Update. DOTween kills completed tweens by
		// default, after which IsActive returns false and the checks elsewhere stop using it.
		bgTween = bgTransform.DOMoveY(bgMovePositionY, bgMoveSpeed).SetEase(Ease.Linear).OnComplete(DoDarkScreen).Pause();

		//Spawn bucks, randomly, once at 5 seconds.
		InvokeRepeating("MoveEnemy", enemyStartMovingTime, enemySpawnTimer);

		canClick = true;
	}

	private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
	{
		if(state == FadeState.INVISIBLE)
		{
			canClick = true;
		}
		else
		if(state == FadeState.VISIBLE)
		{
			BgMoveBack();
		}
	}

	private void TurtleTriggered(ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.tag == "enemy")
		{
			// Clearing the tag makes each enemy pass hit only once. MoveEnemy tags the shown enemy
			// again on its next pass.
			other.tag = "Untagged";


			if(isClickHeld)
			{
				gameClipsList[3].Play();

				coroutine = StartCoroutine(BlinkTurtle());
			}
			else
			{
				canClick = false;
				//rotate turtle a little
				float rotateTo = -1f * turtleRotateAmount;
				if(!isMovingDown)
				{
					rotateTo = turtleRotateAmount;
				}

				if(enemyTransform.position.x < 0)
				{
					rotateTo = turtleRotateAmount;

					if(!isMovingDown)
					{
						rotateTo = -1f * turtleRotateAmount;
					}
				}


				gameClipsList[2].Play();

				recentlyOutOfRotateAnim = true;
				Invoke("RecentlyOutOfAnimOver", turtleRotateDuration + 0.1f);

				// FastBeyond360 lets the spin pass a full turn, so 720 gives two turns. Clicks
				// return when the spin ends.
				turtleTransform.DORotate(new Vector3(0, 0, rotateTo), turtleRotateDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() =>
				{
					canClick = true;
				});

				MoveTurtleOppositeDirectionALittle();
			}
		}
	}

	void RecentlyOutOfAnimOver()
	{
		recentlyOutOfRotateAnim = false;
	}

	private void MoveTurtleOppositeDirectionALittle()
	{
		//Check if bgTween in play or paused.
		if(bgTween.IsActive())
		{
			// Runs the background backwards for turtleRotateDuration, pushing the turtle back, and
			// then RestartBgMoving plays it forward again.
			bgTween.PlayBackwards();
			Invoke("RestartBgMoving", turtleRotateDuration);

			if(isMovingDown)
			{
				// On the way down the enemy is pushed below its start height, and on the way up
				// above it, by enemyMoveAwayFromTurtleWhenHitDuration units.
				enemyTransform.DOMoveY(initialEnemyPositionY - enemyMoveAwayFromTurtleWhenHitDuration, turtleRotateDuration).SetEase(Ease.Linear);
			}
			else
			{
				enemyTransform.DOMoveY(initialEnemyPositionY + enemyMoveAwayFromTurtleWhenHitDuration, turtleRotateDuration).SetEase(Ease.Linear);
			}
		}
	}

	private void RestartBgMoving()
	{
		if(bgTween.IsActive())
		{
			bgTween.PlayForward();
		}
	}

	IEnumerator BlinkTurtle()
	{
		// Three on-off cycles at alpha 0.2 and 1, each step turtleBlinkDuration long. With 0.15
		// the blink lasts 0.9 s.
		for(int i = 0; i < 3; i ++)
		{
			FadeTurtleParts(0.2f, 0f);
			yield return new WaitForSeconds(turtleBlinkDuration);
			FadeTurtleParts(1f, 0f);
			yield return new WaitForSeconds(turtleBlinkDuration);
		}

		canClick = true;
	}

	private void FadeTurtleParts(float fadeValue, float fadeSpeed)
	{
		foreach(SpriteRenderer t in turtlePartsRenderers)
		{
			t.DOFade(fadeValue, fadeSpeed);
		}
	}

	private void MoveEnemy()
	{
		//Check if enemyTransform's position.y is equal to intial.
		//This is kind of a fix.
		if(enemyTransform.position.y != initialEnemyPositionY)
		{
			// Undoes any knockback offset so every pass starts at the stored height.
			enemyTransform.position = new Vector3(enemyTransform.position.x, initialEnemyPositionY, enemyTransform.position.z);
		}

		enemySequence.setCurrentChildIndex(enemyRandomizer.getRandom());

		// The enemy alternates sides. From the right it keeps scale x 1 and goes to
		// enemyLeftPositionX; otherwise it is mirrored and returns to initialEnemyPositionX.
		if(enemyTransform.position.x > 0)
		{
			enemyTransform.DOScaleX(1, 0);
			enemyTween = enemyTransform.DOMoveX(enemyLeftPositionX, enemyMovespeed).SetEase(Ease.Linear);
		}
		else
		{
			enemyTransform.DOScaleX(-1, 0);
			enemyTween = enemyTransform.DOMoveX(initialEnemyPositionX, enemyMovespeed).SetEase(Ease.Linear);
		}

		if(enemySequence.CurrentChild.tag != "enemy")
		{
			enemySequence.CurrentChild.tag = "enemy";
		}
	}

	private void BgMoveBack()
	{
		//Move background, back to initial spot. (start moving enemy?)
		isMovingDown = false;
		
		if(enemyTween != null)
		{
			// Completing the tween snaps the enemy to its end point before its height is mirrored.
			enemyTween.Complete();
		}

		// Mirroring y across zero moves the turtle and enemy to the opposite side for the upward
		// run. The new enemy height is stored so MoveEnemy resets to it.
		turtleTransform.position = new Vector3(turtleTransform.position.x, turtleTransform.position.y * -1f, turtleTransform.position.z);
		
		enemySequence.transform.position = new Vector3(enemySequence.transform.position.x, -1f * initialEnemyPositionY, enemySequence.transform.position.z);
		
		initialEnemyPositionY = enemySequence.transform.position.y;

		turtleAnimator.Play("broasca_in_carapace");
		FadeTurtleParts(1f, 0f);
		InvokeRepeating("MoveEnemy", enemyStartMovingTime, enemySpawnTimer);
		//Do animation back to start.
		//After that, restart blocks spawning enemyes.
		bgTween = bgTransform.DOMoveY(bgStartingPositionY, bgMoveSpeed).SetEase(Ease.Linear).OnComplete(EndGame).Pause();
	}

	private void DoDarkScreen()
	{
		canClick = false;
		// Stops the MoveEnemy repeats so no enemy starts during the fade. BgMoveBack restarts
		// them.
		CancelInvoke();

		if(coroutine != null)
		{
			StopCoroutine(coroutine);
		}

		FSCreen.FadeInOut(0.7f, 1.5f);
	}

	private void EndGame()
	{
		canClick = false;
		CancelInvoke();

		if(enemyTween != null)
		{
			enemyTween.Kill();
		}

		if(coroutine != null)
		{
			StopCoroutine(coroutine);
		}

		Debug.Log("END GAME GOOD!");
		canClick = false;

		// After 0.1 s the turtle rises to y 7.5 over 2 s, and only then does die report WIN.
		Invoke("GameDie", 0.1f);
	}

	void GameDie()
	{
		turtle.transform.DOMoveY(7.5f, 2).OnComplete(() => { die((uint)ExitCode.WIN); });
	}

	public void Update()
	{

		if(canClick)
		{
			if(Input.GetMouseButton(0))
			{
				if(!isClickHeld)
				{
					isClickHeld = true;
				}

				// A paused tween is started only once per press, because IsPlaying is true
				// afterwards.
				if(bgTween.IsActive() && !bgTween.IsPlaying())
				{
					bgTween.Play();
					turtleAnimator.Play("broasca_iese_carapace");
					gameClipsList[1].Play();
				}
			}
			else
			{
				if(isClickHeld)
				{
					isClickHeld = false;
				}

				if(bgTween.IsActive() && bgTween.IsPlaying())
				{
					bgTween.Pause();
					turtleAnimator.Play("broasca_in_carapace");

					if(!recentlyOutOfRotateAnim)
					{
						gameClipsList[0].Play();
					}
				}
			}
		}
	}
}

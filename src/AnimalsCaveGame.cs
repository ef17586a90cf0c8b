/*
 * A three-choice matching round: one target animal is shown in a spot, and the player clicks the
 * stone whose animal matches it. Start registers the sounds, creates a fade screen, hooks a click
 * handler on every stone and renders the first level. RenderLevel picks the target plus two other
 * animals and shuffles them across the animals sequences. A right click locks input, fades the
 * other animals and spawns stars; when the stars finish, asked grows and the game either ends or
 * runs a fade. When the fade reaches VISIBLE the next level is rendered, and when it reaches
 * INVISIBLE clicks are unlocked again.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;
using System;

public class AnimalsCaveGame : GenericMainGameScript<GameObject>
{
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public ParticleSystemCleaner starsFX;

	public ObjectSequence animalsSpot;
	public ObjectSequence[] animals;
	public GameObject[] stones;

	public int toAsk;
	[ReadOnly] public int asked;
	Randomizer animalRandomnes;
	Randomizer spotAnimalRandomnes;
	FadeScreen FSCreen;
	SoundManager sManager;
	SoundClip goodFXSoundclip;
	SoundClip badFXSoundclip;
	bool canClick = true;

	public void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXSoundclip = sManager.addSound(goodFXClip,"SFX");
		badFXSoundclip = sManager.addSound(badFXClip,"SFX");

		FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE,"foreground9");
		FSCreen.FadeEvent += FSCreen_FadeEvent;

		// The children of animals[0] serve as the pool for every animal sequence. OnAnimalClick
		// compares child indices, so animalsSpot and each entry in animals must list the same
		// animals in the same order.
		animalRandomnes = new Randomizer(animals[0].children,true);
		spotAnimalRandomnes = new Randomizer(animalsSpot.children, false);

		foreach (var item in stones)
		{
			item.AddComponent<MouseEventSystem>().MouseEvent += OnAnimalClick;
		}

		RenderLevel ();

	}

	private void FSCreen_FadeEvent (FadeScreen target, FadeState state)
	{
		// The INVISIBLE state is the only place canClick returns to true after a right answer, so
		// input stays locked for the whole fade.
		if (state == FadeState.INVISIBLE) {
			canClick = true;
		} else if (state == FadeState.VISIBLE) {
			RenderLevel ();
		}
	}

	void RenderLevel ()
	{
		//Spot animal!
		int _indexSpotAnimal = spotAnimalRandomnes.getRandom ();
		animalsSpot.setCurrentChildIndex (_indexSpotAnimal);

		// Refilled when two numbers or fewer are left, as one of them may be the target and two
		// distinct picks are needed after the target is blocked.
		if(animalRandomnes.randomRule.getNumbersLeft() <= 2)
		{
			animalRandomnes.randomRule.Reset ();
		}

		// The spot animal is blocked only after the refill check, so a Reset cannot clear the
		// block before the two extra picks are drawn.
		animalRandomnes.randomRule.addBlock(_indexSpotAnimal);

		//Renders the animals adn the aspot;
		int[] _animalsRandom = new int[] {
			_indexSpotAnimal,
			animalRandomnes.getRandom (),
			animalRandomnes.getRandom ()
		};

		//Suffle the result
		ArrayUtils.randomize<int> (ref _animalsRandom);

		// Each slot reads _animalsRandom[i], which has three entries, so animals can hold at most
		// three sequences. Setting the colour to white also restores the alpha that the 0.25 s
		// DOFade to 0.5 lowered after the previous right answer.
		for(int i=0; i<animals.Length; i++) {
			animals [i].setCurrentChildIndex (_animalsRandom [i]);
			animals [i].CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
		}

		//reset the bad answers
		ResetBadAnswers ();
	}

	void OnAnimalClick (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK &&  canClick ) {

			ObjectSequence _animalSequence=target.GetComponentInChildren<ObjectSequence>();

			int _answerIndex=(int) _animalSequence.CurrentChildIndex;
			int _targetIndex=(int) animalsSpot.CurrentChildIndex;

			//right
			if(_answerIndex == _targetIndex)
			{
				canClick = false;

				Debug.Log("Good!");
				goodFXSoundclip.Play();
					//fade the others
				for(int i=0; i<animals.Length; i++)
				{
					// Array.IndexOf finds which slot was clicked, so only the other slots are
					// dimmed.
					if(i != Array.IndexOf(animals,_animalSequence))
					{
						animals[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.5f,0.25f);
					}
				}

				ParticleSystemCleaner star = Instantiate(
					starsFX, 
					target.transform.position, Quaternion.identity
					);
					
					// The round advances when the star effect finishes, not at the click itself.
					star.ParticleSystemDone += AnimalsCaveGame_ParticleSystemDone;
			}
			//Wrong!
			else
			{
				bool isFirstTry = RegisterBadAnswer(target); 

				// Feedback plays only when RegisterBadAnswer returns true, so a repeated wrong
				// click gets no sound or shake.
				if(isFirstTry==true)
				{
					badFXSoundclip.Play();
					Debug.Log("Bad!");
					_animalSequence.transform.DOShakePosition(0.3f,new Vector3(0.3f,0,0),10,10).SetEase(Ease.Linear);
				}
			}

		}
	}

	void AnimalsCaveGame_ParticleSystemDone (ParticleSystemEvent target)
	{
		asked++;

		// Example: with toAsk at 3, the third finished star effect raises asked to 3 and ends the
		// game with Completed. Earlier ones call FadeInOut(0.7f, 0.5f), whose VISIBLE callback
		// renders the next round.
		if (asked >= toAsk) {
			Debug.Log ("END GOOD!");
			die((int) ResultState.Completed);
		} else {
			FSCreen.FadeInOut(0.7f, 0.5f);
		}
	}
}

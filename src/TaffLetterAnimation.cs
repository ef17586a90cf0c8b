/*
 * Repeatedly pulses a row of letters. After time seconds, and then every repeatRate seconds, each
 * letter scales to scaleValue and back to defaultValue.
 */
using DG.Tweening;
using UnityEngine;

public class TaffLetterAnimation : MonoBehaviour
{
    [Header("References")]
	public Transform[] letters;
    [Header("Animation settings")]
    public float            startDelay;
    public float            scaleValue;
    public float            scaleDuration;
    public float            duration;
    public Ease             ease;
    
    [Header("General settings")]
    public float            time;
    public float            repeatRate;
    public float            defaultValue = 1f;


    // Use this for initialization
    public void Start()
    {
        InvokeRepeating("DoLetterAnimations", time, repeatRate);
    }

    public void DoLetterAnimations()
    {
        //Here we do aniamtion.
        for(int i = 0; i < letters.Length; i ++)
        {
            //Deformed letter
            int index = i;
            // Copying i keeps each callback on its own letter. Delays step by 0.05 s, so the
            // letter at index 4 starts after 0.2 s.
            letters[index].transform.DOScale(scaleValue, duration).SetEase(ease).SetDelay(i * 0.05f).OnComplete(
            () => 
            {
                letters[index].transform.DOScale(defaultValue, scaleDuration);            
            });
        }

    }
}

/*
 * Extends Player with guitar play: picking up the guitar, playing a note with body and guitar
 * animations, a sound and a particle, then returning to the guitar idle pose after a delay.
 * CheckAnimations is installed as the inherited animations delegate, so it runs every physics
 * step. It maps the current state to a clip and to which guitar object and camera are active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

internal sealed class SallyFace : Player
{
	public Camera[] cameras;
	public GameObject[] guitar;
	public GameObject particle;
	
	public AudioSource sallyFaceAudio;
	public AudioSource guitarAudio;
	public AudioClip[] sallyFaceAudioClip;
	public AudioClip[] guitarAudioClip;
	
	public UnityEvent gotGuitar;
	public float playingTime;
	
	[HideInInspector] public bool hasGuitar;
	private Animation animationComponent;
	[HideInInspector] public bool sustain;
	[HideInInspector] public bool b;
	private int noteValue;

	private void Start()
	{
		animationComponent  = GetComponent<Animation>();
		animations = CheckAnimations;
	}
	
	public void Footstep()
	{
		sallyFaceAudio.Stop();
		// The integer Random.Range excludes its upper bound, so the index is valid whenever the
		// array is not empty. Pitch is drawn between 1 and 2.
		int randomNumber = Random.Range(0, sallyFaceAudioClip.Length);
		float randomPitch = Random.Range(1f, 2f);
		sallyFaceAudio.clip = sallyFaceAudioClip[randomNumber];
		sallyFaceAudio.pitch = randomPitch;
		sallyFaceAudio.Play();
	}
	
	public void GetGuitar()
	{
		if (onItemRadius == true)
		{
			// Clearing the flag stops a repeated Interact from firing gotGuitar again until the
			// trigger is re-entered.
			onItemRadius = false;
			hasGuitar = true;
			gotGuitar.Invoke();
		}
	}
	
	public void SetSustain(bool value)
	{
		sustain = value;
	}
	
	public void Setb(bool value)
	{
		b = value;
	}
	
	public void PlayNote(string note)
	{
		guitarAudio.Stop();
		// Cancels any pending WaitAnimation, so an earlier note cannot reset the state during this
		// one.
		StopAllCoroutines();
		state = PlayerState.Playing;
		Animation guitarAnimation = guitar[1].GetComponent<Animation>();
		
		animationComponent.Stop();
		animationComponent.CrossFade(note);
		guitarAnimation.Stop();
		guitarAnimation.CrossFade("GuitarPlay");
		
		GuitarSound(note);
		particle.SetActive(true);
	}
	
	/// <summary>
	/// Called from the note clip's animation event; starts the delay that ends the playing state.
	/// </summary>
	public void WaitAnimationEvent()
	{
		StartCoroutine(WaitAnimation());
	}
	
	IEnumerator WaitAnimation()
	{
		yield return new WaitForSeconds(playingTime);
		// CheckAnimations has no Playing case, so the note clip runs until this resets the state.
		// It is then called directly rather than waiting for the next physics step.
		state = PlayerState.IdleGuitar;
		animationComponent.Stop();
		CheckAnimations();
		particle.SetActive(false);
	}
	
	public void GuitarSound(string note)
	{
		switch(note)
		{
			case "PlayC5":
			noteValue = 0;
			break;
			case "PlayD5":
			noteValue = 2;
			break;
			case "PlayE5":
			noteValue = 4;
			break;
			case "PlayF5":
			noteValue = 5;
			break;
			case "PlayG5":
			noteValue = 7;
			break;
			case "PlayA5":
			noteValue = 9;
			break;
			case "PlayB5":
			noteValue = 11;
			break;
		}
		
		if (sustain == true)
		{
			// Sustain shifts the index up with wrap, so PlayB5 gives 11+1, which wraps to 0. b
			// shifts it down, so PlayC5 gives 0-1, which wraps to 11.
			noteValue++;
			
			if (noteValue > 11)
			{
				noteValue = 0;
			}
		}
		else if (b == true)
		{
			noteValue--;
			
			if (noteValue < 0)
			{
				noteValue = 11;
			}
		}
		
		// guitarAudioClip needs twelve clips, indices 0 to 11. An unmatched note keeps the
		// previous noteValue.
		guitarAudio.clip = guitarAudioClip[noteValue];
		guitarAudio.Play();
	}
	
	void CheckAnimations()
	{
		switch (state)
		{
			case PlayerState.Idle:
			animationComponent.CrossFade("Idle");
			
			if (hasGuitar == true)
			{
				guitar[0].SetActive(true);
				guitar[1].SetActive(false);
				cameras[0].gameObject.SetActive(true);
				cameras[1].gameObject.SetActive(false);
			}
			
			break;
			
			case PlayerState.Walk:
			animationComponent.CrossFade("Walk");
			break;
			
			case PlayerState.Run:
			animationComponent.CrossFade("Run");
			break;
			
			case PlayerState.IdleGuitar:
			
			if (hasGuitar == true)
			{
				animationComponent.CrossFade("IdleGuitar");
				guitar[0].SetActive(false);
				guitar[1].SetActive(true);
				guitar[1].GetComponent<Animation>().Play("GuitarIdle");
				cameras[0].gameObject.SetActive(false);
				cameras[1].gameObject.SetActive(true);
			}
			
			break;
		}
	}
}

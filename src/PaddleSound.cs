/*
 * Plays one randomly chosen paddle sound when this trigger touches an object on layer 9; the enum
 * values index the container's AudioSources.
 */
using UnityEngine;

public class PaddleSound : MonoBehaviour {

	public GameObject SoundContainer;

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 9)
		{
			int[] paddleSounds = { (int)ShipSoundEnum.Sound.PaddleA, (int)ShipSoundEnum.Sound.PaddleB, (int)ShipSoundEnum.Sound.PaddleC, (int)ShipSoundEnum.Sound.PaddleD, (int)ShipSoundEnum.Sound.PaddleE, (int)ShipSoundEnum.Sound.PaddleF, (int)ShipSoundEnum.Sound.PaddleG, (int)ShipSoundEnum.Sound.PaddleH, (int)ShipSoundEnum.Sound.PaddleI, (int)ShipSoundEnum.Sound.PaddleJ };
			// The integer upper bound is exclusive, so every entry can be picked.
			int i = Random.Range(0, paddleSounds.Length);
			SoundContainer.GetComponents<AudioSource>()[paddleSounds[i]].Play();
		}
	}
}

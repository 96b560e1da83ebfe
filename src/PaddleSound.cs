using UnityEngine;

public class PaddleSound : MonoBehaviour {

	public GameObject SoundContainer;

	private void OnTriggerEnter(Collider other)
	{
		// Only contacts with layer 9 play a sound.
		if(other.gameObject.layer == 9)
		{
			int[] layerNumber = { 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 };
			int i = Random.Range(0, layerNumber.Length);
			// SoundContainer must hold at least 18 AudioSources, because indices 8–17 are used.
			SoundContainer.GetComponents<AudioSource>()[layerNumber[i]].Play();
		}
	}
}

/*
 * Plays the sound named by clip through AudioManager each time the object receives OnClick.
 */
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
	public string clip = "click";
	private void OnClick()
	{
		AudioManager.PlaySound (clip);
	}
}

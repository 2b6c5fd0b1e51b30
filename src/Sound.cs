/*
 * Holds Inspector-editable settings for one named clip, with the source field hidden there.
 */
using UnityEngine;

[System.Serializable]
public class Sound {

	public string name;
	public AudioClip clip;
	[Range(0f, 1f)]
	public float volume;
	[HideInInspector]
	public AudioSource source;

	public bool loop;
}

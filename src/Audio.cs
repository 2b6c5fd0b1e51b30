using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays named sounds through one AudioSource per Sound and owns the mute toggle, whose state is
/// static and persisted under the "mute" PlayerPrefs key.
/// </summary>
public class Audio : MonoBehaviour
{
    private static bool volumeOn = true;
    public Sound[] sounds;
    public Button mute;
    public Sprite volOn;
    public Sprite volMute;
    private void Awake()
    {
        if (PlayerPrefs.HasKey("mute"))
        {
            // Stored as 1 for sound on and 0 for muted, so a nonzero value restores volumeOn as
            // true.
            volumeOn = System.Convert.ToBoolean(PlayerPrefs.GetInt("mute"));
        }
        // Add a source to each sound and initialize volume settings
        foreach (Sound s in sounds)
        {
            // Sources are created here, so Play, Stop and SetVol must not run before Awake or
            // s.source is null.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            if (volumeOn)
            {
                s.source.volume = s.volume;
                // The sprite is reassigned on every pass; with an empty sounds array the button
                // keeps its scene sprite.
                mute.GetComponent<Image>().sprite = volOn;
            }
            else
            {
                // Muting is done by zeroing volume rather than stopping, so looping sounds keep
                // their position.
                s.source.volume = 0;
                mute.GetComponent<Image>().sprite = volMute;
            }
            s.source.loop = s.loop;
        }
    }
    private void Start()
    {
        Play("Theme");
    }
    public void SetVol()
    {
        if (volumeOn)
        {
            // Sets the volume to 0 and switch to volume mute sprite.
            foreach (Sound s in sounds)
            {
                s.source.volume = 0;
            }
            volumeOn = false;
            mute.GetComponent<Image>().sprite = volMute;
        }
        else
        {
            // Sets the volume back to its correct value and switch back to the volume on sprite.
            foreach (Sound s in sounds)
            {
                s.source.volume = s.volume;
            }
            volumeOn = true;
            mute.GetComponent<Image>().sprite = volOn;
        }
        // Save the volume state to the playerprefs to be kept when changing scene.
        PlayerPrefs.SetInt("mute", volumeOn ? 1 : 0);
    }
    public void Play(string name)
    {
        // Find the sound by it's name and play it.
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        // An unknown name only logs and returns; nothing is thrown.
        if (s == null)
        {
            print("Sound " + name + " not found!");
            return;
        }
        s.source.Play();
    }

    public void Stop(string name)
    {
        // Find the sound by it's name and stop it.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            print("Sound " + name + " not found!");
            return;
        }
        s.source.Stop();
    }
}

using UnityEngine;

public class AudioPreserver : MonoBehaviour
{
    // Keeps the audio manager from being destroyed when change scene.
    private void Awake()
    {

        // The new copy is destroyed when a tagged object already exists, so only the first audio
        // manager survives scene loads.
        if (GameObject.FindGameObjectsWithTag("music").Length > 1)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
}

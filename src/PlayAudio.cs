/*
 * Plays the assigned audio source once when the object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayAudio : MonoBehaviour
{
    public AudioSource audioSource;

    void Start()
    {
        audioSource.Play();
    }
    
}

/*
 * Pressing Jump loads the scene named SceneName, which must be in the build's scene list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class start : MonoBehaviour
{
    public string SceneName; 

    void Update()
    {
        if (Input.GetButtonDown("Jump"))   
        {
            SceneManager.LoadScene(SceneName);
        }
    }
}

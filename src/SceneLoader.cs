/*
 * Replaces the loaded scenes with the scene of the given name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadNewScene(string sceneName)
    {
    //load new scene
        SceneManager.LoadScene(sceneName);
    }
}

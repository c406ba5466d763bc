/*
 * Loads a scene by name through Unity's SceneManager.
 */
using UnityEngine.SceneManagement;

public static class MASHApplication
{
    public static void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}

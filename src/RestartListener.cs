/*
 * Pressing R reloads the first scene in the build list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartListener : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(0);
        }
    }
}

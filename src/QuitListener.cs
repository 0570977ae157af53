using UnityEngine;

public class QuitListener : MonoBehaviour
{
    /// <summary>
    /// Polled every frame; GetKeyDown fires once per press, not while held.
    /// </summary>
    void Update()
    {
        // Check if the escape key is pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Quit the application
            Application.Quit();
        }
    }
}

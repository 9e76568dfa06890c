/*
 * The button loads the "Splash" scene by name, so that scene must be included in the build.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DevStartController : MonoBehaviour
{
    public Button start;

    void Start()
    {
        start.onClick.AddListener(StartApp);
    }

    void StartApp()
    {
        SceneManager.LoadScene("Splash");
    }
}

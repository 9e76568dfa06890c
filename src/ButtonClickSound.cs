/*
 * Adds a click sound to the Button on the same object. The clip is loaded once from Resources and
 * played through the shared effects source. Without a Button, nothing is loaded or registered.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour
{
    private Button button;
    private AudioClip clickSound;

    void Start()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            clickSound = Resources.Load<AudioClip>("Sounds/S001_Btn_Push");
            button.onClick.AddListener(PlayClickSound);
        }
    }

    void PlayClickSound()
    {
        if (clickSound != null)
        {
            AudioCenter.AudioSource.PlayOneShot(clickSound);
        }
    }
}

/*
 * Plays a one-shot click sound, meant for a button event, at the position of a camera found in the
 * scene, optionally at its own volume.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ClickSound : MonoBehaviour
{
    [Tooltip("Audioclip da riprodurre quando viene cliccato il pulsante.")]
    [SerializeField]
    AudioClip suonoClick;

    [Tooltip("Selezionare se si vuole usare un volume diverso da quello del gioco.")]
    [SerializeField]
    bool volumePersonalizzato;

    [Tooltip("Volume da dare alla clip. Funziona solo se è selezionata opzione Volume Personalizzato")]
    [SerializeField]
    float volume = 1.0f;


    //------------
    public void PlayClickSound()
    {
        // Unity's object test treats an unassigned or destroyed clip as false, so nothing plays.
        if (suonoClick)
        {
            Camera miaCamera = Object.FindObjectOfType<Camera>();
            
            if (volumePersonalizzato)
            {
                AudioSource.PlayClipAtPoint(suonoClick, miaCamera.transform.position, volume);
            }
            else
            {
                // Without the custom-volume flag this overload plays the clip at its default
                // volume of 1.
                AudioSource.PlayClipAtPoint(suonoClick, miaCamera.transform.position);
            }
        }
    }

}

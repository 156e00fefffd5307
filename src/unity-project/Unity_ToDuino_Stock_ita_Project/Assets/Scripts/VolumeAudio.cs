/*
 * Applies the saved volume to the global AudioListener at Start and lets the UI set it later,
 * clamped to the range 0 to 1.
 */
using UnityEngine;

public class VolumeAudio : MonoBehaviour
{

    //------------
    void Start()
    {
        float volPrefValue = PlayerPrefsController.GetVolumePref();
        SetListenerVolume(volPrefValue);
    }

    //---------------------
    public void SetListenerVolume(float volume)
    {
        volume = Mathf.Clamp(volume, 0, 1);

        AudioListener.volume = volume;
    }


}

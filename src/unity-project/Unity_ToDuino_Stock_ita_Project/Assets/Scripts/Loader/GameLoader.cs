/*
 * At startup, Awake creates the folders and finds the managers, and Start creates the speech
 * voice. In every frame after localisation reports ready, the next scene is requested.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    LocalisationManager localisationManager;
    SceneLoader sceneLoader;

    void Awake()
    {
        GestoreCartelle.GestisciCartelle();
        localisationManager = FindObjectOfType<LocalisationManager>();
        sceneLoader = FindObjectOfType<SceneLoader>();
    }

    void Update()
    {
        if (localisationManager.GetIsReady())
        {
            sceneLoader.LoadNextScene();
        }
    }

    void Start()
    {
        SintesiVocale.CreaVoce();
    }
}

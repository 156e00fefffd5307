/*
 * Public scene-navigation and quit actions for UI events, plus a one-level "open and come back"
 * that stores the calling scene's name in ValoriStatici.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{

    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }

    //---------------------
    public void LoadNextScene()
    {
        // The active scene must not be the last one in the build list.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    //---------------------
    public void LoadScenePerNome(string nomeScena)
    {
        SceneManager.LoadScene(nomeScena);
    }

    //---------------------
    public void ChiudiProgramma()
    {
        Application.Quit();
    }

    //-----------------------
    public void ApriScenaERitorna(string nomeScenaDaAprire)
    {
        // Only one return scene is remembered; a second call before returning overwrites it.
        ValoriStatici.SetPerTornare(SceneManager.GetActiveScene().name);

        SceneManager.LoadScene(nomeScenaDaAprire);
    }

    //----------------
    public void TornaScenaPrecedente()
    {
        SceneManager.LoadScene(ValoriStatici.GetPerTornare());
    }

    //-------------------
    public void EliminaFileTemporanei()
    {
        GestoreCartelle.EliminaFileTemporanei();
    }

}

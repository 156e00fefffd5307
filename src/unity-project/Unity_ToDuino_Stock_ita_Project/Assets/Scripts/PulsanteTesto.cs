/*
 * Swaps the font material of the child text "TestoPulsante" between a selected material, a
 * disabled material and the one it had at Awake.
 */
using UnityEngine;

public class PulsanteTesto : MonoBehaviour
{
    [SerializeField] Material materialeDisabilitato;
    [SerializeField] Material materialeSelezionato;
    Material materialeDefault;

    TMPro.TMP_Text testoPulsante;

    void Awake()
    {
        RecuperaOggetti();
    }

    void RecuperaOggetti()
    {
        testoPulsante = transform.Find("TestoPulsante").GetComponent<TMPro.TMP_Text>();
        // Captured once so that PulsanteAttivo can restore it later.
        materialeDefault = testoPulsante.fontMaterial;
    }

    public void PremiPulsante()
    {
        testoPulsante.fontMaterial = materialeSelezionato;
    }
    public void PulsanteDisattivo()
    {
        testoPulsante.fontMaterial = materialeDisabilitato;
    }
    public void PulsanteAttivo()
    {
        testoPulsante.fontMaterial = materialeDefault;
    }
}

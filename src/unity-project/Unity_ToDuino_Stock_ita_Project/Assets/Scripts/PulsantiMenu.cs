/*
 * Styles a menu button's child text by swapping its font material and maximum font size. The
 * selected state raises the size cap to dimensioneMassima, while the disabled and default states
 * set it back to dimensioneDefault. The default material is the one the text had at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulsantiMenu : MonoBehaviour
{
    [SerializeField] int dimensioneDefault = 72;
    [SerializeField] int dimensioneMassima = 80;
    [SerializeField] Material materialeDisabilitato;
    [SerializeField] Material materialeSelezionato;
    Material materialeDefault;
    Button pulsante;
    TMPro.TMP_Text testoPulsante;

    void Awake()
    {
        RecuperaOggetti();
    }

    void RecuperaOggetti()
    {
        pulsante = gameObject.GetComponent<Button>();
        testoPulsante = gameObject.transform.Find("TestoPulsante").GetComponent<TMPro.TMP_Text>();
        materialeDefault = testoPulsante.fontMaterial;
    }


    public void UsaMaterialeSelezionato()
    {
        // fontSizeMax only matters when the text uses auto-sizing; with 72 and 80 it can grow by
        // up to 8 points.
        testoPulsante.fontSizeMax = dimensioneMassima;
        testoPulsante.fontMaterial = materialeSelezionato;
    }
    public void UsaMaterialeDisabilitato()
    {
        testoPulsante.fontSizeMax = dimensioneDefault;
        testoPulsante.fontMaterial = materialeDisabilitato;
    }
    public void UsaMaterialeDefault()
    {
        testoPulsante.fontSizeMax = dimensioneDefault;
        testoPulsante.fontMaterial = materialeDefault;
    }
}

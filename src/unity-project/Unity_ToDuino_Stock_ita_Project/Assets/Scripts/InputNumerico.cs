/*
 * A numeric keypad UI: on Awake it finds its text panel, background image and ten digit buttons by
 * child name. Its public methods append digits up to a set limit, clear the text, toggle button
 * interactivity and recolour the text background. A digit press, a clear or a new blink first
 * resets the background to white and stops any running blink, so colour feedback from a previous
 * answer goes away as soon as the user acts again. Blinking is a coroutine that alternates yellow
 * and white until its flag is cleared.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputNumerico : MonoBehaviour
{
    GameObject pannelloCompleto;
    GameObject pannelloTastieraNumerica;
    GameObject pannelloTestoNumero;
    Image sfondoTestoNumero;
    TMP_Text testoNumero;
    /// <summary>
    /// Indexed by digit: element i is the child named "btn" + i, so index 7 is "btn7".
    /// </summary>
    Button[] pulsantiNumeri = new Button[10];

    [Header("Da impostare")]
    [Tooltip("da 1 a 3")]
    [SerializeField] int maxCifreNumero = 1;

    /// <summary>
    /// Read by the coroutine once per cycle; lampeggio keeps the running coroutine so it can be
    /// stopped.
    /// </summary>
    bool ContinuaLampeggiare;
    Coroutine lampeggio;

    void Awake()
    {
        RecuperaOggetti();
    }

    void RecuperaOggetti()
    {
        pannelloCompleto = transform.Find("PanelCompleto").gameObject;

        pannelloTestoNumero = pannelloCompleto.transform.Find("PanelTesto").gameObject;

        sfondoTestoNumero = pannelloTestoNumero.GetComponent<Image>();

        testoNumero = pannelloTestoNumero.transform.Find("TestoNumero").GetComponent<TMP_Text>();


        pannelloTastieraNumerica = pannelloCompleto.transform.Find("PanelTastieraNumerica").gameObject;

        for (int i = 0; i < 10; i++)
        {
            string nomePulsante = "btn" + i.ToString().Trim();

            pulsantiNumeri[i] = pannelloTastieraNumerica.transform.Find(nomePulsante).GetComponent<Button>();
        }
    }

    public void CliccatoPulsanteNumero(int NumeroPulsante)
    {
        CasellaTestoBianca();
        // Digits are also dropped while the keypad panel is inactive, though the background still
        // turns white.
        if (testoNumero.text.Length < maxCifreNumero && pannelloTastieraNumerica.activeSelf)
        {
            testoNumero.text = testoNumero.text + NumeroPulsante.ToString().Trim();
        }
    }


    public void SvuotaCasellaTesto()
    {
        CasellaTestoBianca();
        testoNumero.text = "";
    }

    public void SetPulsantiAttivi(bool seAttivi)
    {
        for (int i = 0; i < 10; i++)
        {
            pulsantiNumeri[i].interactable = seAttivi;
        }
    }


    public void CasellaTestoBianca()
    {
        ContinuaLampeggiare = false;
        if (lampeggio != null)
        {
            StopCoroutine(lampeggio);
        }
        if (sfondoTestoNumero.color != Colori.Bianco)
        {
            sfondoTestoNumero.color = Colori.Bianco;
        }

    }
    public void CasellaTestoColoraEsatto()
    {
        sfondoTestoNumero.color = Colori.coloreEsatto;
    }

    public void CasellaTestoColoraErrato()
    {
        sfondoTestoNumero.color = Colori.coloreErrato;
    }

    public void LampeggiaCasella(bool SeLampeggia)
    {
        CasellaTestoBianca();
        // Set after CasellaTestoBianca, which clears the flag, so passing false just leaves the
        // box white.
        ContinuaLampeggiare = SeLampeggia;
        if (SeLampeggia)
        {
            lampeggio = StartCoroutine(ieLampeggia());
        }
    }

    IEnumerator ieLampeggia()
    {
        // The flag is only checked between full cycles of 0.8 s each.
        while (ContinuaLampeggiare)
        {
            sfondoTestoNumero.color = Colori.GialloTrasparente;
            yield return new WaitForSeconds(0.4f);
            sfondoTestoNumero.color = Colori.Bianco;
            yield return new WaitForSeconds(0.4f);
        }
    }
}

/*
 * Plays seven fixed click sounds by name. Awake looks up the children Aggancia, Ricomincia,
 * Elimina, Inserisci, Togli, Click and PulsanteDefault and keeps their ClickSound components, and
 * each public method forwards to one of them.
 */
using UnityEngine;

public class SuoniDefault : MonoBehaviour
{
    ClickSound pulsanteAggancia;
    ClickSound pulsanteRicomincia;
    ClickSound pulsanteElimina;
    ClickSound pulsanteInserisci;
    ClickSound pulsanteTogli;
    ClickSound pulsanteClick;
    ClickSound pulsanteDefault;

    void Awake()
    {
        // transform.Find with a plain name searches direct children only. A missing child throws
        // here, while a child without ClickSound leaves a null that throws when its sound is
        // requested.
        pulsanteAggancia = transform.Find("Aggancia").GetComponent<ClickSound>();
        pulsanteRicomincia = transform.Find("Ricomincia").GetComponent<ClickSound>();
        pulsanteElimina = transform.Find("Elimina").GetComponent<ClickSound>();
        pulsanteInserisci = transform.Find("Inserisci").GetComponent<ClickSound>();
        pulsanteTogli = transform.Find("Togli").GetComponent<ClickSound>();
        pulsanteClick = transform.Find("Click").GetComponent<ClickSound>();
        pulsanteDefault = transform.Find("PulsanteDefault").GetComponent<ClickSound>();
    }

    public void SuonoAggancia()
    {
        pulsanteAggancia.PlayClickSound();
    }

    public void SuonoRicomincia()
    {
        pulsanteRicomincia.PlayClickSound();
    }

    public void SuonoElimina()
    {
        pulsanteElimina.PlayClickSound();
    }

    public void SuonoInserisci()
    {
        pulsanteInserisci.PlayClickSound();
    }

    public void SuonoTogli()
    {
        pulsanteTogli.PlayClickSound();
    }

    public void SuonoClick()
    {
        pulsanteClick.PlayClickSound();
    }

    public void SuonoPulsanteDefault()
    {
        pulsanteDefault.PlayClickSound();
    }
}

/*
 * ToggleElements turns on every object in one inspector list and turns off every object in
 * another. Objects already in the wanted state are left alone, and an object listed in both ends
 * up inactive because deactivation runs second.
 */
using UnityEngine;

public class ElementActivationToggle : MonoBehaviour
{
    [Tooltip("Array degli elementi che devono essere attivati tramite la funzione 'Toggle()'")]
    [SerializeField] GameObject[] elementiDaAttivare;
    [Tooltip("Array degli elementi che devono essere disattivati tramite la funzione 'Toggle()'")]
    [SerializeField] GameObject[] elementiDaDisattivare;

    public void ToggleElements()
    {
        foreach (GameObject element in elementiDaAttivare)
        {
            AttivaElemento(element);
        }

        foreach (GameObject element in elementiDaDisattivare)
        {
            DisattivaElemento(element);
        }
    }

    void AttivaElemento(GameObject elemento)
    {
        if (!elemento.activeSelf)
        {
            elemento.SetActive(true);
        }
    }

    void DisattivaElemento(GameObject elemento)
    {
        if (elemento.activeSelf)
        {
            elemento.SetActive(false);
        }
    }
}

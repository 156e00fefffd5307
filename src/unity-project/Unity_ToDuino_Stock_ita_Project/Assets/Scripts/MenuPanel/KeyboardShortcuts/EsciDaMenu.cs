/*
 * While the Button on this object is interactable, pressing Escape invokes its onClick listeners,
 * as if the button were clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class EsciDaMenu : MonoBehaviour
{
    Button myButton;

    void Awake()
    {
        myButton = GetComponent<Button>();
    }

    void Update()
    {
        if (myButton.interactable)
        {
            ScorciatoiaTastiera();
        }
    }

    void ScorciatoiaTastiera()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            myButton.onClick.Invoke();
        }
    }
}

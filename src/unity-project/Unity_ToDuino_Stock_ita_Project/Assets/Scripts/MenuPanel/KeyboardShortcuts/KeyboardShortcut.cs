/*
 * Lets a key, optionally held together with a modifier, click the Button on the same object each
 * frame, playing the Pressed and Normal Animator triggers. Shortcuts are skipped while the button
 * isn't interactable or while any object tagged Menu exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardShortcut : MonoBehaviour
{
    [Tooltip("Il tasto da tenere premuto per attivare la scorciatoia, ad esempio leftControl.")]
    [SerializeField] KeyCode tastoModificatore = KeyCode.LeftControl;
    [Tooltip("Il tasto della scorciatoia, ad esempio Escape.")]
    [SerializeField] KeyCode tastoComando;

    Button myButton;
    Animator myAnimator;

    const string TAG_OGGETTO_CHE_DISATTIVA = "Menu";

    void Awake()
    {
        myButton = GetComponent<Button>();
        myAnimator = GetComponent<Animator>();
    }

    void Update()
    {
        ScorciatoiaTastiera();
    }

    void ScorciatoiaTastiera()
    {
        // With no command key set, the component does nothing.
        if (tastoComando == KeyCode.None || !myButton.interactable)
            return;

        // Releasing the key resets the animation even when a Menu object blocks the press below.
        if (Input.GetKeyUp(tastoComando))
        {
            myAnimator.SetTrigger("Normal");
        }

        if (GameObject.FindWithTag(TAG_OGGETTO_CHE_DISATTIVA) != null)
            return;

        // Setting the modifier to None makes the command key work on its own.
        if (tastoModificatore == KeyCode.None)
        {
            if (Input.GetKeyDown(tastoComando))
            {
                myButton.onClick.Invoke();
                myAnimator.SetTrigger("Pressed");
            }
        }
        else if (Input.GetKey(tastoModificatore) && Input.GetKeyDown(tastoComando))
        {
            myButton.onClick.Invoke();
            myAnimator.SetTrigger("Pressed");
        }
    }
}

/*
 * Sets the TextMeshPro text on the same object to the translation of its key from
 * LocalisationManager.instance, and applies small caps when the manager's flag is on. The key
 * comes from the Inspector or, when getKeyFromTextField is set, from the text already shown. With
 * textCanChangeAutomatically set, it translates again whenever code writes new text.
 */
using UnityEngine;
using TMPro;

public class LocalisedText : MonoBehaviour
{
    [SerializeField]
    public string key;

    [Tooltip("An option to use in automatically generated text, for example for dropdowns," +
            "where there is no way to manually add a key to the component.")]
    [SerializeField]
    bool getKeyFromTextField;

    [Tooltip("An option to use in components whose text is changed via code. It will call at each update.")]
    [SerializeField]
    bool textCanChangeAutomatically;

    TextMeshProUGUI tmp;
    bool maiuscoletto;


    //------------
    void Start()
    {
        tmp = GetComponent<TextMeshProUGUI>();
        FillKeyFromText();
        key = key.Trim();

        maiuscoletto = LocalisationManager.instance.GetMaiuscoletto();

        RefreshText();
    }

    //------------
    void Update()
    {
        if (textCanChangeAutomatically)
        {
            // Il testo del componente TMP_text è cambiato
            // Si trova la corrispondenza nella traduzione corrente. Se non c'è, ci rimane la key.
            // Si deve sincronizzare il campo source e il campo key

            if (tmp.text != LocalisationManager.instance.GetLocalisedValue(key))
            {
                // For example, with the key taken from the text, code writes "ok": the key becomes
                // "ok" and the text becomes its translation, so on the next frame the text matches
                // the lookup and no refresh runs.
                FillKeyFromText();
                RefreshText();
            }
        }
    }

    //------------
    void FillKeyFromText()
    {
        if (getKeyFromTextField && tmp)
        {
            key = tmp.text.Trim();
        }
    }

    //------------
    public void RefreshText()
    {
        if (!tmp)
        {
            tmp = GetComponent<TextMeshProUGUI>();
        }

        FillKeyFromText();

        maiuscoletto = LocalisationManager.instance.GetMaiuscoletto();

        tmp.text = LocalisationManager.instance.GetLocalisedValue(key);


        if (maiuscoletto)
        {
            tmp.fontStyle = FontStyles.SmallCaps;
        }
        else
        {
            tmp.fontStyle = FontStyles.Normal;
        }


    }

    //------------
    public void SetMaiuscoletto(bool newMaiuscoletto)
    {
        // RefreshText reloads the flag from the manager, so the value set here lasts only until
        // the next refresh.
        maiuscoletto = newMaiuscoletto;
    }

}

/*
 * Holds a 15-colour palette and a base colour, filled from hex strings in Awake, so any values set
 * in the Inspector are replaced.
 */
using UnityEngine;

public class ColoriCannucce : MonoBehaviour
{
    /// <summary>
    /// Laid out as five consecutive triples: cinquina n (counting from 1) uses indices 3(n-1) to
    /// 3n-1, so cinquina 4 uses 9, 10 and 11.
    /// </summary>
    public Color[] coloreCannuccia = new Color[15]; // tavolozza 
    public Color coloreBase;

    //----------
    private void Awake()
    {
        // Awake runs before any component's Start, so the palette is filled before other scripts
        // read it in Start.
        CaricaColori();
    }

    //---------------
    void CaricaColori()
    {  
        
        // Each call writes straight into its slot through out; the boolean each call returns is
        // not checked.
        ColorUtility.TryParseHtmlString("#FF0000", out coloreCannuccia[0]);   //cinquina 1              cinque x 3
        ColorUtility.TryParseHtmlString("#00E6FF", out coloreCannuccia[1]);   //cinquina 1
        ColorUtility.TryParseHtmlString("#00FF2E", out coloreCannuccia[2]);   //cinquina 1

        ColorUtility.TryParseHtmlString("#0000FF", out coloreCannuccia[3]);   //cinquina 2
        ColorUtility.TryParseHtmlString("#FFCE19", out coloreCannuccia[4]);   //cinquina 2
        ColorUtility.TryParseHtmlString("#F63EF6", out coloreCannuccia[5]);   //cinquina 2

        ColorUtility.TryParseHtmlString("#007500", out coloreCannuccia[6]);   //cinquina 3
        ColorUtility.TryParseHtmlString("#D2E312", out coloreCannuccia[7]);   //cinquina 3
        ColorUtility.TryParseHtmlString("#7B00FF", out coloreCannuccia[8]);   //cinquina 3

        ColorUtility.TryParseHtmlString("#00C6A0", out coloreCannuccia[9]);   //cinquina 4
        ColorUtility.TryParseHtmlString("#993D3D", out coloreCannuccia[10]);   //cinquina 4
        ColorUtility.TryParseHtmlString("#FF7B00", out coloreCannuccia[11]);   //cinquina 4

        ColorUtility.TryParseHtmlString("#B3921B", out coloreCannuccia[12]);   //cinquina 5
        ColorUtility.TryParseHtmlString("#49E31E", out coloreCannuccia[13]);   //cinquina 5
        ColorUtility.TryParseHtmlString("#FAA7BA", out coloreCannuccia[14]);   //cinquina 5

        ColorUtility.TryParseHtmlString("#6B90CA", out coloreBase);

    }

}

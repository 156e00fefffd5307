/*
 * Static storage that survives scene loads and passes values between scenes: the exercise number,
 * the scene to return to, two integer slots and three string slots. The values last only while the
 * process runs. A string slot read before it is set returns null, and an integer slot returns 0.
 */
using UnityEngine;

public class ValoriStatici : MonoBehaviour {

    static int NumeroEsercizio = 0;
    /// <summary>
    /// Written by SceneLoader.ApriScenaERitorna and read by TornaScenaPrecedente.
    /// </summary>
    static string ScenaPerTornare;
    
    /// <summary>
    /// The slots have no fixed meaning here; the sending and receiving scenes must agree on what
    /// each holds.
    /// </summary>
    static int intPar1;
    static int intPar2;
    static string strPar1;
    static string strPar2;
    static string strPar3;
    

    //----------
    public static void SetNumeroEsercizio(int QualeEsercizio)
    {
        NumeroEsercizio = QualeEsercizio;
    }

    public static int GetNumeroEsercizio()
    {
        return NumeroEsercizio;
    }
    //----------
    public static void SetPerTornare(string stringa)
    {
        ScenaPerTornare = stringa;
    }

    public static string GetPerTornare()
    {
        return ScenaPerTornare;
    }

    //----------
    public static void SetIntPar1(int valore)
    {
        intPar1 = valore;
    }

    public static int GetIntPar1()
    {
        return intPar1;
    }

    //------
    public static void SetIntPar2(int valore)
    {
        intPar2 = valore;
    }

    public static int GetIntPar2()
    {
        return intPar2;
    }

    //----------
    public static void SetStrPar1(string stringa)
    {
        strPar1 = stringa;
    }

    public static string GetStrPar1()
    {
        return strPar1;
    }

    //----------
    public static void SetStrPar2(string stringa)
    {
        strPar2 = stringa;
    }

    public static string GetStrPar2()
    {
        return strPar2;
    }

    //----------
    public static void SetStrPar3(string stringa)
    {
        strPar3 = stringa;
    }

    public static string GetStrPar3()
    {
        return strPar3;
    }

}

using System;

/// <summary>
/// Converts a decimal to Italian words. The integer part is read as seven three-digit groups. A
/// fraction is read as a second integer after " e ", with one "zero " for each of its leading
/// zeros. For example, 12.05 gives "Dodici e zero Cinque".
/// </summary>
public class NumeriInLettere
{
    // Questa routine si occupa di convertire qualsiasi numero (Intero da 0 a 999.999.999.999.999.999.999
    // oppure un decimale esprimibile fino a 15 cifre) in lettere
    public static string NumeroInLettere(decimal Numero)
    {
        // dichiarazioni
        string strResult = "";

        // Verifica preliminare della dimensione del Numero, in quanto per la cifra massima trattabile il
        // parametro numerico Decimal deve aver la proprietà E insufficiente.
        // Questa fa si che sotto un certo numero di cifre sia riportato il formato esponenziale del
        // numero, ad esempio: 9E+21 corrisponde a 9 più 21 zeri, ma se ne aggiungiamo 1 allora il formato esponenziale
        // sarà predisposto e ci comunicherà che il programma non è in grado di trattare il numero passato.
        string MyStr = Numero.ToString("G21");
        // Under G21, a value with more than 21 integer digits (10^21 and up) prints in exponent
        // form. An "E" therefore means it cannot fit the 21-character grid split below.
        Int16 MyInt = (Int16)MyStr.IndexOf("E");
        // se il numero è troppo lungo esce dalla routine ritornando il seguente messaggio
        if (MyInt != -1)
        { return "Numero troppo lungo per essere convertito"; }


        // Definisco la parte decimale Integer1 togliendo dal numero la sua parte intera...
        decimal Integer1 = decimal.Subtract(Numero, decimal.Truncate(Numero));

        // se la parte decimale è maggiore di zero
        if (Integer1 > decimal.Zero)
        {
            // prendo la parte decimale del numero...
            MyStr = Integer1.ToString().Substring(2);
            // ...e la metto in Integer2
            string Integer2 = MyStr;
            // compongo la risposta ricorsivamente inserendo tra la parte intera quella decimale
            // attraverso la congiunzione "e", con uno "zero" per ogni zero iniziale dei decimali
            strResult = NumeroInLettere(decimal.Truncate(Numero)) + " e " + Integer2.Substring(0, Integer2.Length - Integer2.TrimStart('0').Length).Replace("0", "zero ") + NumeroInLettere(decimal.Parse(Integer2));
        }
        else // il numero non contiene decimali quindi ci dedichiamo alla parte Intera
        {
            // se il numero è zero...
            if (Numero == decimal.Zero)
            {
                // la parola da inserire è semplicemente "zero"
                strResult = "zero";
            }
            else // il numero è con parte Intera superiore allo zero...:
            {
                // Primo passo trasformiamo il numero in una stringa di 21 caratteri, completata
                // a sinistra con zeri. Tale stringa viene inserita in MyStr
                MyStr = Numero.ToString("G21").PadLeft(21, '0');

                // Gruppo runs 1 to 7 and indexes strPeriodi and strPeriodiUno. Offset 0 holds the
                // highest group (10^18 to 10^20) and offset 18 the units. All-zero groups add
                // nothing, so 1000000 gives only "Unmilione".
                byte Gruppo = 0;
                // eseguo ripetitivamente 7 operazioni...
                for (Integer1 = decimal.Zero; Convert.ToDouble(Integer1) <= 18; Integer1 += 3)
                {
                    // per ogni passaggio incremento il Gruppo
                    Gruppo = (byte)(Gruppo + 1);
                    // e isolo in in una terzina il Gruppo in lavorazione
                    string Terzina = MyStr.Substring(Convert.ToInt32(Integer1), 3);
                    // dopo di ciò verifico...
                    if (Convert.ToInt32(Terzina) > 0) // ...se la terzina è maggiore di zero
                    {
                        // rendo il risultato parziale aggiungendo...
                        strResult += RisolviTerzina(Terzina) // ...alla terzina...
                                   + GruppoInParola(Gruppo, (Convert.ToInt32(Terzina) == 1)); // ...il gruppo in oggetto
                    }
                }
            }
        }
        return strResult;
    }

    /// <summary>
    /// This is static and outlives each call. The one-argument overload uses whatever value the
    /// last formatted call left here.
    /// </summary>
    private static bool spazioSeparatore = false;

    // dichiarazione array per decine e unita' vedi r1.
    private static string[] strDa1a19 = { "uno", "due", "tre", "quattro", "cinque", "sei", "sette", "otto", "nove", "dieci"
                                        , "undici", "dodici", "tredici", "quattordici", "quindici", "sedici", "diciassette"
                                        , "diciotto", "diciannove"};
    /// <summary>
    /// The index is the tens digit minus one. Slot 0 stands for 10 to 19, which strDa1a19 covers,
    /// so it is never read.
    /// </summary>
    private static string[] strDecine = { "", "venti", "trenta", "quaranta", "cinquanta", "sessanta", "settanta", "ottanta", "novanta" };
    /// <summary>
    /// These are used when a group equals exactly 1, because RisolviTerzina then returns no word
    /// and the "Un" must come from here. For example, 1001 gives "Mille" + "Uno" = "MilleUno".
    /// </summary>
    private static string[] strPeriodiUno = { "Unmiliardodimiliardi",
                                              "Unmilionedimiliardi",
                                              "Millemiliardi",
                                              "Unmiliardo",
                                              "Unmilione",
                                              "Mille",
                                              "Uno"};
    /// <summary>
    /// The order must match Gruppo, from 10^18 down to units. The units entry is empty.
    /// </summary>
    private static string[] strPeriodi = { "miliardidimiliardi",
                                           "milionidimiliardi",
                                           "milamiliardi",
                                           "miliardi",
                                           "milioni",
                                           "mila",
                                           ""};


    // Routine per la risoluzione della terzina
    private static string RisolviTerzina(string Cifre)
    {
        // r1: se è uguale a 1 allora il Gruppo di tre cifre risolto corrisponde alla parola "Uno";
        if (int.Parse(Cifre) == 1) { return spazioSeparatore ? " " : ""; } // Evidentemente è un'eccezione alla regola dell'"Uno"

        // dichiarazioni
        string sTerzina = "";

        // Prendo ogni cifra della terzina e la metto in una variabile intera
        byte Cent = Convert.ToByte(Cifre.Substring(0, 1));
        // Cifre must be exactly three digit characters.
        byte Dec = Convert.ToByte(Cifre.Substring(1, 1));
        byte Unit = Convert.ToByte(Cifre.Substring(2, 1));
        // After r4 this variable holds the tens word instead. r5 and r6 read it only when Dec > 1,
        // so by then it has always been replaced.
        string cento = "cento";
        // Risolvo i gruppi di 100, 200, 300,.....
        if (Cent == 1) // r2: se la cifra delle centinaia è 1
        {
            // sTerzina passa ad essere il valore della stringa Cento
            sTerzina = cento;
        }
        // A hundreds digit of 2 to 9 is looked up in strDa1a19, so 3 gives "trecento".
        if (Cent > 1) // r3: se la cifra delle centinaia è maggiore di 1
        {
            // il valore sDue=Corrispondente delle DUE-cifre + Cento
            sTerzina = NumeroDecineInParola(Cent) + cento;

        }
        // procedo risolvendo i gruppi di 10, 20, 30,....
        if (Dec > 0) // r4: se la cifra delle decine è maggiore di zero
        {
            // cento passa ad essere il valore della decina
            cento = NumeroDecineInParola((byte)(Dec * 10));
        }
        // Before "uno" and "otto" the tens word drops its last vowel. For example, 381 gives
        // "trecento" + "ottant" + "uno". r6 therefore covers only units 2 to 7 and 9. A round tens
        // value such as 40 falls through to r7.
        if (Dec > 1 & (Unit == 1 | Unit == 8)) // r5: se la cifra delle decine è maggiore di 1 e la cifra delle unità è 1 oppure 8
        {
            // sTerzina approda eleminando l'ultima vocale al valore di cento.
            sTerzina += cento.Substring(0, cento.Length - 1);
        }
        else if (Dec > 1 & Unit > 1) // r6: se la cifra delle decine è maggiore di 1 e la cifra delle unità è maggiore di 1 e diversa di 8
        {
            // sTerzina approda al valore di cento.
            sTerzina += cento;
        }
        else if (Dec > 0) // r7: se la cifra delle decine è maggiore di zero
        {
            // sTerzina approda al valore intero composto di 2 cifre
            sTerzina += NumeroDecineInParola((byte)(Dec * 10 + Unit));
            // e azzero Unit
            Unit = 0;
        }
        // procedo risolvendo le cifre delle unità
        if (Unit > 0) // r8: se la cifra delle unità è maggiore di zero
        {
            // sTerzina approda al valore delle unità
            sTerzina += NumeroDecineInParola(Unit);
        }


        // This is reached only for nonzero groups other than 1, so sTerzina is never empty, which
        // TestoCapitalizzato needs. In spaced mode each group gains a leading space, so the whole
        // result starts with one.
        if (spazioSeparatore) { return " " + TestoCapitalizzato(sTerzina); }
        return TestoCapitalizzato(sTerzina);
    }

    // questa routine ritorna il valore corrispondente di un numero da 1 a 19 oppure di un numero decimo di 2 cifre
    // ad esempio se il numero è 1 approda alla stringa di valore "uno" vedi riferimento r1, se il numero è
    // 40 approda alla stringa di valore "quaranta" vedi riferimento r2
    private static string NumeroDecineInParola(byte numero)
    {
        // Callers pass only 1 to 19 or multiples of ten from 20 to 90. Zero would index -1.
        if (numero <= 19) // r1: se il numero è inferiore o uguale a 19, manda alle unita'
        {
            return strDa1a19[numero - 1];
        }
        else // r2: manda al valore decimo
        {
            return strDecine[numero / 10 - 1];
        }
    }

    // Questa funzione ritorna, a partire dalla sua Posizione, il Gruppo del numero da mettere dopo la terzina.
    private static string GruppoInParola(byte Grp, bool Uno)
    {
        if (Uno)
        {
            return strPeriodiUno[Grp - 1];
        }
        else
        {
            return strPeriodi[Grp - 1];
        }
    } // GruppoInParola*************************

    public enum enumFormato : int
    {
        MAIUSCOLO = 0,
        MINUSCOLO = 1,
        CAPITALIZZATO = 2,
        SPAZIATO_MAIUSCOLO = 3,
        SPAZIATO_MINUSCOLO = 4
    };

    // Questa routine converte il numero in lettere adottando il formato specificato nella variabile FormatoDiOutput
    public static string NumeroInLettere(decimal Numero, enumFormato FormatoDiOutput)
    {
        // The flag is set before converting and stays set afterwards. CAPITALIZZATO keeps each
        // group's capital, so 2500 gives "DuemilaCinquecento". An unlisted value returns "" and
        // leaves the flag unchanged.
        switch (FormatoDiOutput)
        {
            case enumFormato.MAIUSCOLO:
                spazioSeparatore = false;
                return NumeroInLettere(Numero).ToUpper();
            case enumFormato.CAPITALIZZATO:
                spazioSeparatore = false;
                return NumeroInLettere(Numero);
            case enumFormato.MINUSCOLO:
                spazioSeparatore = false;
                return NumeroInLettere(Numero).ToLower();
            case enumFormato.SPAZIATO_MAIUSCOLO:
                spazioSeparatore = true;
                return NumeroInLettere(Numero).ToUpper();
            case enumFormato.SPAZIATO_MINUSCOLO:
                spazioSeparatore = true;
                return NumeroInLettere(Numero).ToLower();
            default:
                return "";
        }
    }


    //' Questa routine converte la Stringa in una stringa Capitalizzata
    private static string TestoCapitalizzato(string Stringa)
    {
        // This needs at least one character, because Substring(0, 1) throws on an empty string.
        return Stringa.Substring(0, 1).ToUpper() + Stringa.Substring(1).ToLower();
    } // TestoCapitalizzato
}

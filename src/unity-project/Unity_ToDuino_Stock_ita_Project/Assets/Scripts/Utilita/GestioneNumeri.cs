/*
 * Draws distinct random integers from an inclusive range. Both methods fill an array with every
 * value in order and shuffle it in place with a Fisher–Yates pass. The list version returns the
 * first Quanti shuffled values; the array version returns the whole shuffled range.
 */
using System.Collections.Generic;
using UnityEngine;

public class GestioneNumeri
{
    //--------------
    public static List<int> ListaNumeriInteri(int Minimo, int Massimo, int Quanti)
    {
        List<int> retValue = new List<int>();

        // Inclusive count: Minimo 1 and Massimo 5 give 5 values, 1 to 5.
        int RangeNumeri = Massimo + 1 - Minimo;

        // riempio array con numeri in ordine progressivo
        int[] arrayNumeri = new int[RangeNumeri];

        for (int k = 0; k < RangeNumeri; k++)
        {
            arrayNumeri[k] = k + Minimo;
        }

        // mescolo l'array
        int NumeroCasuale;
        int Valore;
        for (int k = 0; k < RangeNumeri; k++)
        {
            // Unity's integer Random.Range excludes its upper bound, so slot k swaps with itself
            // or a later slot and every order is equally likely.
            NumeroCasuale = Random.Range(k, arrayNumeri.Length);

            Valore = arrayNumeri[k];

            arrayNumeri[k] = arrayNumeri[NumeroCasuale];

            arrayNumeri[NumeroCasuale] = Valore;
        }


        // carico in lista il numero di valori richiesto
        for (int k = 0; k < Quanti; k++)
        {
            // Quanti must not exceed the range size, or the index runs past the end of the array.
            retValue.Add(arrayNumeri[k]);
        }


        return retValue;
    }

    //--------------
    public static int[] ArrayNumeriInteri(int Minimo, int Massimo, int Quanti)
    {
        int RangeNumeri = Massimo + 1 - Minimo;

        // riempio array con numeri in ordine progressivo
        int[] arrayNumeri = new int[RangeNumeri];

        for (int k = 0; k < RangeNumeri; k++)
        {
            arrayNumeri[k] = k + Minimo;
        }

        // mescolo
        int NumeroCasuale;
        int Valore;
        for (int k = 0; k < RangeNumeri; k++)
        {
            NumeroCasuale = Random.Range(k, arrayNumeri.Length);

            Valore = arrayNumeri[k];

            arrayNumeri[k] = arrayNumeri[NumeroCasuale];

            arrayNumeri[NumeroCasuale] = Valore;
        }



        return arrayNumeri;
    }

}

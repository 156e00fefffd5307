/*
 * Shared colour constants: a pair for right and wrong feedback, plus named basic colours and
 * greys. The three-argument constructors default alpha to 1.
 */
using UnityEngine;

public class Colori
{
    public static Color coloreEsatto = new Color(0.5f, 1.0f, 0.5f);
    public static Color coloreErrato = new Color(1.0f, 0.6f, 0f);

    public static Color Bianco = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color Nero = new Color(0f, 0f, 0f, 1.0f);
    public static Color Trasparente = new Color(0f, 0f, 0f, 0f);

    public static Color Rosso = Color.red;
    public static Color Blu = Color.blue;
    /// <summary>
    /// Same components as Unity's Color.yellow; GialloTrasparente repeats them at half alpha.
    /// </summary>
    public static Color Giallo = new Color(1f, 0.92f, 0.016f, 1f);
    public static Color GialloTrasparente = new Color(1f, 0.92f, 0.016f, 0.5f);

    public static Color Grigio = new Color(0.4f, 0.4f, 0.4f, 1f);
    public static Color GrigioScuro = new Color(0.3f, 0.3f, 0.3f, 1f);

    public static Color GrigioChiaro = new Color(0.85f, 0.85f, 0.85f);

}

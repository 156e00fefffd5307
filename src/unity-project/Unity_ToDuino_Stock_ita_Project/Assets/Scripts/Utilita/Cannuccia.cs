/*
 * One clickable item whose visible part is a child named "Image". It can be coloured, hidden and
 * tagged with its own number and a group number, and on click it sends its number to a
 * ClicSuCannuccia method on itself or a parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cannuccia : MonoBehaviour
{
    Image miaImg;
    int numCannuccia;
    int numCinquina;
    


    //-------------
    public void ImpostaColore(Color colore)
    {
        miaImg.color = colore;
    }

    //-------------
    public void SetVisibile(bool visibile)
    {
        miaImg.gameObject.SetActive(visibile);
    }

    //-------------
    public bool GetVisibile()
    {
        return miaImg.gameObject.activeSelf;

       
    }

    //-------------
    public void SetNumeroCannuccia(int numero)
    {
        numCannuccia = numero;
    }

    //-------------
    public void SetCinquina(int numero)
    {
        numCinquina = numero;
    }

    //-------------
    public int GetCinquina()
    {
        return numCinquina;
    }

    //-------------
    public void CliccataCannuccia()
    {
        SendMessageUpwards("ClicSuCannuccia",numCannuccia);

    }

    //-------------
    private void Awake()
    {
        // The child must be named exactly "Image"; every other method uses miaImg and so needs
        // Awake to have run first.
        miaImg = transform.Find("Image").GetComponent<Image>();

        
    }

}

// Stand-in semplice per l'interfaccia di Unity (UnityEngine.UI, UnityEngine.Events) e per TextMeshPro (TMPro):
// Unity non gira su queste macchine. Solo ciò che gli script di src/ e il programma ospite usano; non si disegna
// nulla, lo stato si legge dai campi. Come in Unity, dare un valore nuovo a value o isOn chiama onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    //----------
    public class UnityEvent
    {
        List<UnityAction> ascoltatori = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            ascoltatori.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction a in ascoltatori.ToArray())
            {
                a();
            }
        }
    }

    //----------
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> ascoltatori = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            ascoltatori.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in ascoltatori.ToArray())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    //----------
    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; } = new UnityEvent();

        //----------
        // Per l'ospite: il clic di un puntatore, che conta solo su un pulsante attivo e interagibile
        public bool Clicca()
        {
            if (!gameObject.activeInHierarchy || !interactable)
            {
                return false;
            }
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
            }
            return true;
        }
    }

    //----------
    public class Slider : MonoBehaviour
    {
        float valore;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get { return valore; }
            set
            {
                float nuovo = Mathf.Clamp(value, minValue, maxValue);
                if (nuovo != valore)
                {
                    valore = nuovo;
                    onValueChanged.Invoke(nuovo);
                }
            }
        }
    }

    //----------
    public class Toggle : MonoBehaviour
    {
        bool acceso;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return acceso; }
            set
            {
                if (value != acceso)
                {
                    acceso = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        /// <summary>
        /// TextMeshPro's FontStyles also defines Bold, Italic and other flags. This stub has only
        /// these two values.
        /// </summary>
        SmallCaps = 64
    }

    //----------
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    //----------
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public Color color { get; set; } = Color.white;
        public FontStyles fontStyle { get; set; }
        /// <summary>
        /// In this stub fontMaterial is a plain stored value that stays null until it is set. In
        /// TextMeshPro the getter returns an instance of the font's material, creating one if
        /// needed.
        /// </summary>
        public Material fontMaterial { get; set; }
    }

    //----------
    public class TextMeshProUGUI : TMP_Text
    {
    }

    //----------
    public class TMP_Dropdown : MonoBehaviour
    {
        int valore;

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public int value
        {
            get { return valore; }
            set
            {
                int nuovo = Math.Max(0, Math.Min(value, options.Count - 1));
                if (nuovo != valore)
                {
                    valore = nuovo;
                    onValueChanged.Invoke(nuovo);
                }
            }
        }

        //----------
        public void ClearOptions()
        {
            options.Clear();
            valore = 0;
        }

        //----------
        public void AddOptions(List<OptionData> nuove)
        {
            options.AddRange(nuove);
        }

        //----------
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }
        }
    }
}

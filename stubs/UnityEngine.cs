// Stand-in semplice per il motore Unity (UnityEngine e UnityEngine.SceneManagement): Unity non gira su
// queste macchine. Tiene solo i tipi e i membri che gli script di src/ chiamano, più la classe Motore con cui
// il programma ospite (esempio/) e i test fanno la parte di Unity: registrano le scene, fanno girare i frame,
// cliccano i pulsanti e premono i tasti. Non disegna nulla e non suona nulla: scrive sulla console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    //----------------------------------------------------------
    // Oggetti, GameObject, componenti
    //----------------------------------------------------------
    public class Object
    {
        string nome = "";
        internal bool distrutto;

        public virtual string name
        {
            get { return nome; }
            set { nome = value; }
        }

        //----------
        public static bool operator ==(Object a, Object b)
        {
            bool aNullo = a is null || a.distrutto;
            bool bNullo = b is null || b.distrutto;
            if (aNullo || bNullo)
            {
                return aNullo && bNullo;
            }
            return ReferenceEquals(a, b);
        }

        //----------
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        //----------
        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        //----------
        public override bool Equals(object altro)
        {
            return altro is Object o ? this == o : altro == null && distrutto;
        }

        //----------
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        //----------
        public override string ToString()
        {
            return name;
        }

        //----------
        public static void Destroy(Object oggetto)
        {
            Motore.DaDistruggere(oggetto);
        }

        //----------
        public static void DontDestroyOnLoad(Object oggetto)
        {
            GameObject go = oggetto as GameObject ?? (oggetto as Component)?.gameObject;
            // The root of the hierarchy is marked, so calling this on a child keeps the whole tree
            // across scene loads, whereas Unity applies it only to root objects and warns
            // otherwise.
            go.transform.root.gameObject.tenutoTraLeScene = true;
        }

        //----------
        public static T Instantiate<T>(T originale, Transform parent) where T : Object
        {
            GameObject sorgente = originale as GameObject ?? (originale as Component).gameObject;
            GameObject copia = Motore.Clona(sorgente, parent, sorgente.name + "(Clone)");
            Motore.Sveglia(copia);
            if (originale is GameObject)
            {
                return copia as T;
            }
            return copia.componenti[sorgente.componenti.IndexOf(originale as Component)] as T;
        }

        //----------
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false).FirstOrDefault();
        }

        //----------
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Motore.Oggetti
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.componenti.OfType<T>())
                .ToArray();
        }
    }

    //----------------------------------------------------------
    public sealed class GameObject : Object
    {
        internal List<Component> componenti = new List<Component>();
        internal bool tenutoTraLeScene;
        bool attivo = true;

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; }

        //----------
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            componenti.Add(transform);
            Motore.Registra(this);
        }

        //----------
        public bool activeSelf
        {
            get { return attivo; }
        }

        //----------
        public bool activeInHierarchy
        {
            get { return attivo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        //----------
        public void SetActive(bool valore)
        {
            if (attivo == valore)
            {
                return;
            }
            attivo = valore;
            // Only Awake runs on activation. OnEnable and OnDisable are never called here, while
            // Unity calls them whenever the object becomes active or inactive.
            if (valore)
            {
                Motore.Sveglia(this);
            }
        }

        //----------
        public bool CompareTag(string daConfrontare)
        {
            return tag == daConfrontare;
        }

        //----------
        public T AddComponent<T>() where T : Component
        {
            T nuovo = (T)Activator.CreateInstance(typeof(T), true);
            nuovo.gameObject = this;
            componenti.Add(nuovo);
            Motore.Sveglia(this);
            return nuovo;
        }

        //----------
        public T GetComponent<T>()
        {
            return componenti.OfType<T>().FirstOrDefault();
        }

        //----------
        public static GameObject Find(string name)
        {
            // Only an exact name matches. Unlike Unity, a name containing '/' is not followed as a
            // path through the hierarchy, so such a search gives null.
            return Motore.Oggetti.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        //----------
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Motore.Oggetti.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    //----------------------------------------------------------
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        //----------
        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        //----------
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> trovati = new List<T>();
            Motore.Visita(gameObject, go =>
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    trovati.AddRange(go.componenti.OfType<T>());
                }
            });
            return trovati.ToArray();
        }

        //----------
        public bool CompareTag(string daConfrontare)
        {
            return gameObject.CompareTag(daConfrontare);
        }

        //----------
        public void SendMessageUpwards(string methodName, object value)
        {
            // When no component up the chain has the method, nothing happens here, while Unity by
            // default reports an error because a receiver is required.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour mb in t.gameObject.componenti.OfType<MonoBehaviour>().ToList())
                {
                    MethodInfo metodo = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (metodo != null)
                    {
                        metodo.Invoke(mb, metodo.GetParameters().Length == 0 ? null : new[] { value });
                    }
                }
            }
        }
    }

    //----------------------------------------------------------
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> figli = new List<Transform>();
        Transform padre;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return padre; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return padre == null ? this : padre.root; }
        }

        public Vector3 position
        {
            // World position is only the sum of local positions up the chain. Parent rotation is
            // ignored, unlike in Unity. For example, a parent at (1,0,0) and a child at local
            // (0,2,0) give (1,2,0).
            get { return padre == null ? localPosition : padre.position + localPosition; }
        }

        //----------
        public void SetParent(Transform nuovoPadre)
        {
            // Local position and rotation stay unchanged on reparenting, whereas Unity's SetParent
            // by default keeps the world position and recomputes the local one.
            padre?.figli.Remove(this);
            padre = nuovoPadre;
            padre?.figli.Add(this);
        }

        //----------
        public Transform Find(string n)
        {
            Transform corrente = this;
            foreach (string parte in n.Split('/'))
            {
                corrente = corrente?.figli.FirstOrDefault(f => f.name == parte);
            }
            return corrente;
        }

        //----------
        public IEnumerator GetEnumerator()
        {
            return figli.ToList().GetEnumerator();
        }
    }

    //----------------------------------------------------------
    public class MonoBehaviour : Component
    {
        internal bool svegliato;
        internal bool avviato;
        internal List<Coroutine> coroutine = new List<Coroutine>();

        //----------
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine, this);
            c.Avanza();
            if (!c.finita)
            {
                coroutine.Add(c);
            }
            return c;
        }

        //----------
        public void StopCoroutine(Coroutine routine)
        {
            coroutine.Remove(routine);
        }
    }

    //----------------------------------------------------------
    public class Camera : Component
    {
    }

    //----------------------------------------------------------
    public class Animator : Component
    {
        /// <summary>
        /// SetTrigger only records the last trigger name in this public field, which Unity's
        /// Animator does not have; no state machine runs.
        /// </summary>
        public string ultimoTrigger;

        //----------
        public void SetTrigger(string nome)
        {
            ultimoTrigger = nome;
        }
    }

    //----------------------------------------------------------
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    //----------
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    //----------
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    //----------------------------------------------------------
    // Coroutine e attese
    //----------------------------------------------------------
    public class YieldInstruction
    {
    }

    //----------
    public class WaitForSeconds : YieldInstruction
    {
        internal float secondi;

        public WaitForSeconds(float seconds)
        {
            secondi = seconds;
        }
    }

    //----------
    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    //----------
    public class Coroutine : YieldInstruction
    {
        IEnumerator routine;
        internal MonoBehaviour proprietario;
        internal bool finita;
        internal bool fineFrame;
        internal int frameAttesa;
        internal float tempoRipresa;

        internal Coroutine(IEnumerator routine, MonoBehaviour proprietario)
        {
            this.routine = routine;
            this.proprietario = proprietario;
        }

        //----------
        internal void Avanza()
        {
            if (!routine.MoveNext())
            {
                finita = true;
                return;
            }
            object attesa = routine.Current;
            frameAttesa = Motore.Frame;
            // Only WaitForSeconds and WaitForEndOfFrame are recognised. Any other yielded value, a
            // nested Coroutine included, just resumes on a later frame, while Unity waits for a
            // yielded coroutine to finish.
            tempoRipresa = attesa is WaitForSeconds w ? Time.time + w.secondi : 0f;
            fineFrame = attesa is WaitForEndOfFrame;
        }

        //----------
        internal bool Pronta(bool aFineFrame)
        {
            if (fineFrame)
            {
                return aFineFrame;
            }
            return !aFineFrame && Motore.Frame > frameAttesa && Time.time >= tempoRipresa - 0.0001f;
        }
    }

    //----------------------------------------------------------
    // Il motore: oggetti caricati, ciclo di vita, frame, scene
    //----------------------------------------------------------
    public static class Motore
    {
        static List<GameObject> oggetti = new List<GameObject>();
        static List<Object> daDistruggere = new List<Object>();
        static List<(string nome, Action costruisci)> scene = new List<(string, Action)>();
        static bool inCostruzione;
        static int scenaDaCaricare = -1;
        static Dictionary<Type, MethodInfo[]> metodiCicloVita = new Dictionary<Type, MethodInfo[]>();

        internal static int indiceScenaAttiva = -1;

        public static int Frame { get; private set; }

        public static float Passo { get; set; } = 0.02f;

        public static IEnumerable<GameObject> Oggetti
        {
            get { return oggetti.Where(go => !go.distrutto).ToList(); }
        }

        //----------
        internal static void Registra(GameObject go)
        {
            oggetti.Add(go);
        }

        //----------
        internal static void Visita(GameObject go, Action<GameObject> azione)
        {
            azione(go);
            foreach (Transform figlio in go.transform.figli.ToList())
            {
                Visita(figlio.gameObject, azione);
            }
        }

        //----------
        public static void RegistraScena(string nome, Action costruisci)
        {
            scene.Add((nome, costruisci));
        }

        //----------
        // Toglie tutto: oggetti, scene, tempo, tasti (per ripartire da capo, come una nuova esecuzione)
        public static void Azzera()
        {
            foreach (GameObject go in oggetti)
            {
                Visita(go, g => Distruggi(g));
            }
            oggetti.Clear();
            daDistruggere.Clear();
            scene.Clear();
            scenaDaCaricare = -1;
            indiceScenaAttiva = -1;
            Frame = 0;
            Time.time = 0;
            Input.Azzera();
            Application.uscitaRichiesta = false;
        }

        //----------
        internal static int IndiceScena(string nome)
        {
            return scene.FindIndex(s => s.nome == nome);
        }

        //----------
        internal static string NomeScena(int indice)
        {
            return indice >= 0 && indice < scene.Count ? scene[indice].nome : "";
        }

        //----------
        internal static void RichiediScena(int indice)
        {
            if (indice < 0 || indice >= scene.Count)
            {
                throw new ArgumentException("Scena " + indice + " non registrata");
            }
            scenaDaCaricare = indice;
        }

        //----------
        // Carica subito la scena: distrugge ciò che non è tenuto, costruisce la nuova e la sveglia
        public static void CaricaScena(int indice)
        {
            foreach (GameObject go in Oggetti.Where(g => g.transform.parent == null && !g.tenutoTraLeScene))
            {
                Visita(go, g => Distruggi(g));
            }
            oggetti.RemoveAll(g => g.distrutto);

            indiceScenaAttiva = indice;
            int primo = oggetti.Count;
            inCostruzione = true;
            try
            {
                scene[indice].costruisci();
            }
            finally
            {
                inCostruzione = false;
            }
            foreach (GameObject go in oggetti.Skip(primo).Where(g => g.transform.parent == null).ToList())
            {
                Sveglia(go);
            }
        }

        //----------
        // Awake, una volta, per ogni MonoBehaviour attivo nella gerarchia (non mentre si costruisce una scena)
        internal static void Sveglia(GameObject radice)
        {
            if (inCostruzione)
            {
                return;
            }
            List<MonoBehaviour> daSvegliare = new List<MonoBehaviour>();
            Visita(radice, go =>
            {
                daSvegliare.AddRange(go.componenti.OfType<MonoBehaviour>().Where(mb => !mb.svegliato));
            });
            foreach (MonoBehaviour mb in daSvegliare)
            {
                if (!mb.svegliato && !mb.distrutto && mb.gameObject.activeInHierarchy)
                {
                    mb.svegliato = true;
                    Chiama(mb, 0);
                }
            }
        }

        //----------
        static void Chiama(MonoBehaviour mb, int quale)
        {
            Type tipo = mb.GetType();
            if (!metodiCicloVita.TryGetValue(tipo, out MethodInfo[] metodi))
            {
                BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                metodi = new[] { "Awake", "Start", "Update" }
                    .Select(n => tipo.GetMethod(n, flag, null, Type.EmptyTypes, null))
                    .ToArray();
                metodiCicloVita[tipo] = metodi;
            }
            if (metodi[quale] == null)
            {
                return;
            }
            try
            {
                metodi[quale].Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        //----------
        static List<MonoBehaviour> Attivi()
        {
            return Oggetti.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.componenti.OfType<MonoBehaviour>())
                .ToList();
        }

        //----------
        // Un frame: Start dovuti, Update, coroutine, fine del frame (attese, distruzioni, cambio di scena)
        public static void EseguiFrame()
        {
            Frame++;
            // Time advances by the fixed Passo each frame, 0.02 s by default, so one second is 50
            // frames. Unity advances it by measured elapsed time.
            Time.deltaTime = Passo;
            Time.time += Passo;

            List<MonoBehaviour> daAvviare;
            while ((daAvviare = Attivi().Where(mb => mb.svegliato && !mb.avviato).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in daAvviare)
                {
                    if (!mb.distrutto && !mb.avviato)
                    {
                        mb.avviato = true;
                        Chiama(mb, 1);
                    }
                }
            }

            foreach (MonoBehaviour mb in Attivi().Where(mb => mb.avviato))
            {
                if (!mb.distrutto && mb.gameObject.activeInHierarchy)
                {
                    Chiama(mb, 2);
                }
            }

            RiprendiCoroutine(false);
            RiprendiCoroutine(true);

            foreach (Object o in daDistruggere.ToList())
            {
                if (o is GameObject go)
                {
                    go.transform.SetParent(null);
                    Visita(go, g => Distruggi(g));
                }
                else if (o is Component c)
                {
                    c.gameObject.componenti.Remove(c);
                    c.distrutto = true;
                }
            }
            daDistruggere.Clear();
            oggetti.RemoveAll(g => g.distrutto);

            if (scenaDaCaricare >= 0)
            {
                int indice = scenaDaCaricare;
                scenaDaCaricare = -1;
                CaricaScena(indice);
            }

            Input.FineFrame();
        }

        //----------
        public static void EseguiSecondi(float secondi)
        {
            int quanti = (int)Math.Round(secondi / Passo);
            for (int i = 0; i < quanti && !Application.uscitaRichiesta; i++)
            {
                EseguiFrame();
            }
        }

        //----------
        static void RiprendiCoroutine(bool aFineFrame)
        {
            foreach (MonoBehaviour mb in Oggetti.SelectMany(go => go.componenti.OfType<MonoBehaviour>()).ToList())
            {
                if (!mb.gameObject.activeInHierarchy)
                {
                    mb.coroutine.Clear();
                    continue;
                }
                foreach (Coroutine c in mb.coroutine.ToList())
                {
                    if (!mb.distrutto && c.Pronta(aFineFrame))
                    {
                        try
                        {
                            c.Avanza();
                        }
                        catch (Exception e)
                        {
                            c.finita = true;
                            Debug.LogException(e);
                        }
                        if (c.finita)
                        {
                            mb.coroutine.Remove(c);
                        }
                    }
                }
            }
        }

        //----------
        internal static void DaDistruggere(Object oggetto)
        {
            if (!(oggetto is null) && !daDistruggere.Contains(oggetto))
            {
                daDistruggere.Add(oggetto);
            }
        }

        //----------
        static void Distruggi(GameObject go)
        {
            go.distrutto = true;
            foreach (Component c in go.componenti)
            {
                c.distrutto = true;
                (c as MonoBehaviour)?.coroutine.Clear();
            }
        }

        //----------
        // Copia un albero di GameObject (nome, tag, stato attivo, componenti) sotto il padre dato
        internal static GameObject Clona(GameObject sorgente, Transform padre, string nome)
        {
            GameObject copia = new GameObject(nome);
            copia.tag = sorgente.tag;
            copia.transform.localPosition = sorgente.transform.localPosition;
            copia.transform.localRotation = sorgente.transform.localRotation;
            copia.transform.SetParent(padre);
            foreach (Component c in sorgente.componenti.Where(c => !(c is Transform)))
            {
                Component nuovo = (Component)Activator.CreateInstance(c.GetType(), true);
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo campo in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        campo.SetValue(nuovo, campo.GetValue(c));
                    }
                }
                nuovo.gameObject = copia;
                if (nuovo is MonoBehaviour mb)
                {
                    mb.svegliato = false;
                    mb.avviato = false;
                    mb.coroutine = new List<Coroutine>();
                }
                copia.componenti.Add(nuovo);
            }
            foreach (Transform figlio in sorgente.transform.figli)
            {
                Clona(figlio.gameObject, copia.transform, figlio.name);
            }
            if (!sorgente.activeSelf)
            {
                copia.SetActive(false);
            }
            return copia;
        }
    }

    //----------------------------------------------------------
    // Tempo, ingresso, applicazione, preferenze
    //----------------------------------------------------------
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    //----------
    public enum KeyCode
    {
        /// <summary>
        /// These members take consecutive values from zero, so casting a KeyCode to int does not
        /// give Unity's numbers; in Unity, for example, A is 97.
        /// </summary>
        None,
        Escape, Return, Space, Backspace, Tab,
        LeftControl, RightControl, LeftShift, RightShift, LeftAlt, RightAlt,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    //----------
    public static class Input
    {
        static HashSet<KeyCode> premuti = new HashSet<KeyCode>();
        static HashSet<KeyCode> giu = new HashSet<KeyCode>();
        static HashSet<KeyCode> su = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return premuti.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return giu.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return su.Contains(key);
        }

        //----------
        // Per l'ospite: il tasto risulta premuto dal frame seguente
        public static void PremiTasto(KeyCode key)
        {
            premuti.Add(key);
            giu.Add(key);
        }

        //----------
        public static void RilasciaTasto(KeyCode key)
        {
            premuti.Remove(key);
            su.Add(key);
        }

        //----------
        internal static void FineFrame()
        {
            giu.Clear();
            su.Clear();
        }

        //----------
        internal static void Azzera()
        {
            premuti.Clear();
            FineFrame();
        }
    }

    //----------
    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Spanish,
        Unknown
    }

    //----------
    public static class Application
    {
        internal static bool uscitaRichiesta;

        public static string dataPath { get; set; } = "";

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static bool UscitaRichiesta
        {
            get { return uscitaRichiesta; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "it": return SystemLanguage.Italian;
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        //----------
        public static void Quit()
        {
            // Only a flag is set and the process keeps running; EseguiSecondi stops before its
            // next frame. Unity shuts the player down.
            uscitaRichiesta = true;
        }
    }

    //----------
    // Preferenze in memoria, scritte su file da Save e lette dal file al primo uso
    public static class PlayerPrefs
    {
        static Dictionary<string, object> valori;
        /// <summary>
        /// Preferences are kept in a JSON file under the user's application data folder, whereas
        /// Unity on Windows keeps them in the registry.
        /// </summary>
        static string percorso = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ToDuino", "PlayerPrefs.json");

        public static string PercorsoFile
        {
            get { return percorso; }
            set { percorso = value; valori = null; }
        }

        //----------
        // Sul file ogni chiave ha il suo tipo (i, f, s) e il valore scritto come testo
        static Dictionary<string, object> Valori()
        {
            if (valori == null)
            {
                valori = new Dictionary<string, object>();
                if (File.Exists(percorso))
                {
                    foreach (KeyValuePair<string, string[]> kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(percorso)))
                    {
                        string testo = kv.Value[1];
                        valori[kv.Key] = kv.Value[0] == "i" ? int.Parse(testo, CultureInfo.InvariantCulture)
                            : kv.Value[0] == "f" ? float.Parse(testo, CultureInfo.InvariantCulture) : (object)testo;
                    }
                }
            }
            return valori;
        }

        //----------
        static T Leggi<T>(string key, T defaultValue)
        {
            return Valori().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Leggi(key, defaultValue);
        }

        //----------
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Leggi(key, defaultValue);
        }

        //----------
        public static string GetString(string key, string defaultValue = "")
        {
            return Leggi(key, defaultValue);
        }

        //----------
        public static void SetInt(string key, int value)
        {
            Valori()[key] = value;
        }

        //----------
        public static void SetFloat(string key, float value)
        {
            Valori()[key] = value;
        }

        //----------
        public static void SetString(string key, string value)
        {
            Valori()[key] = value;
        }

        //----------
        public static bool HasKey(string key)
        {
            return Valori().ContainsKey(key);
        }

        //----------
        public static void DeleteAll()
        {
            Valori().Clear();
        }

        //----------
        public static void Save()
        {
            // Values reach the file only here. Unity also saves on quit; here anything set after
            // the last Save is lost when the process ends.
            Directory.CreateDirectory(Path.GetDirectoryName(percorso));
            Dictionary<string, string[]> scritti = Valori().ToDictionary(kv => kv.Key, kv => new[]
            {
                kv.Value is int ? "i" : kv.Value is float ? "f" : "s",
                Convert.ToString(kv.Value, CultureInfo.InvariantCulture)
            });
            string testo = JsonSerializer.Serialize(scritti);
            File.WriteAllText(percorso, testo);
        }
    }

    //----------
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json with IncludeFields fills public fields and public properties but
            // not private fields marked SerializeField. Unity's JsonUtility fills those fields and
            // ignores properties.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    //----------------------------------------------------------
    // Matematica, casualità, console
    //----------------------------------------------------------
    public static class Random
    {
        static System.Random generatore = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generatore.Next(minInclusive, maxExclusive);
        }

        public static void InitState(int seed)
        {
            // The seed only feeds System.Random, so a given seed yields a different sequence from
            // Unity's.
            generatore = new System.Random(seed);
        }
    }

    //----------
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    //----------
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERRORE: " + message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("ECCEZIONE: " + e);
        }
    }

    //----------------------------------------------------------
    // Valori: colori, vettori, rettangoli
    //----------------------------------------------------------
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color red
        {
            get { return new Color(1, 0, 0); }
        }

        //----------
        public static Color green
        {
            get { return new Color(0, 1, 0); }
        }

        //----------
        public static Color blue
        {
            get { return new Color(0, 0, 1); }
        }

        //----------
        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        //----------
        public static bool operator ==(Color x, Color y)
        {
            // Channels are compared exactly, whereas Unity's Color equality allows a tiny
            // tolerance.
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        //----------
        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        //----------
        public override bool Equals(object altro)
        {
            return altro is Color c && this == c;
        }

        //----------
        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        //----------
        public override string ToString()
        {
            // The result is a hex string instead of Unity's RGBA(...) form. For example, red gives
            // #FF0000, and white with alpha 0.5 gives #FFFFFF80 because 127.5 rounds to 128.
            string esadecimale = "#" + Byte(r) + Byte(g) + Byte(b);
            return a < 1f ? esadecimale + Byte(a) : esadecimale;
        }

        static string Byte(float valore)
        {
            return ((int)Math.Round(Mathf.Clamp(valore, 0, 1) * 255)).ToString("X2");
        }
    }

    //----------
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1, 1, 1);
            // Only text starting with '#' with 3, 6 or 8 hex digits is read. Named colors such as
            // "red" and the 4-digit form, which Unity accepts, return false here.
            if (htmlString == null || !htmlString.StartsWith("#"))
            {
                return false;
            }
            string cifre = htmlString.Substring(1);
            if (cifre.Length == 3)
            {
                cifre = string.Concat(cifre.Select(c => new string(c, 2)));
            }
            if (cifre.Length == 6)
            {
                cifre += "FF";
            }
            if (cifre.Length != 8 || !uint.TryParse(cifre, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
            {
                return false;
            }
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    //----------
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    //----------
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 u, Vector3 v)
        {
            return new Vector3(u.x + v.x, u.y + v.y, u.z + v.z);
        }
    }

    //----------
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }
    }

    //----------
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    //----------------------------------------------------------
    // Risorse: materiali, immagini, suoni
    //----------------------------------------------------------
    public class Material : Object
    {
        public Material(string nome)
        {
            name = nome;
        }
    }

    //----------
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        //----------
        // Legge le dimensioni di un PNG o di un JPEG; altro non si carica
        public bool LoadImage(byte[] data)
        {
            // Only the image size is read from the header; no pixels are decoded, unlike in Unity.
            // Any other format returns false.
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = LeggiIntero(data, 16, 4);
                height = LeggiIntero(data, 20, 4);
                return true;
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marcatore = data[i + 1];
                    if (marcatore >= 0xC0 && marcatore <= 0xC3)
                    {
                        height = LeggiIntero(data, i + 5, 2);
                        width = LeggiIntero(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + LeggiIntero(data, i + 2, 2);
                }
            }
            return false;
        }

        static int LeggiIntero(byte[] data, int inizio, int quanti)
        {
            int valore = 0;
            for (int i = 0; i < quanti; i++)
            {
                valore = (valore << 8) | data[inizio + i];
            }
            return valore;
        }
    }

    //----------
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Sprite(string nome)
        {
            name = nome;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The rect, pivot and pixels-per-unit are ignored, and the sprite gets an empty name;
            // only the texture is kept.
            return new Sprite("") { texture = texture };
        }
    }

    //----------
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string nome, float length)
        {
            name = nome;
            this.length = length;
        }
    }

    //----------
    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    //----------
    public class AudioSource : Component
    {
        float fine = -1f;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return Time.time < fine; }
        }

        //----------
        public void Play()
        {
            // Playback only prints the clip name and records its end time. isPlaying therefore
            // turns false once Time.time passes the start time plus the clip length.
            // AudioListener.volume has no effect.
            if (clip)
            {
                Console.WriteLine("[suono] " + clip.name);
                fine = Time.time + clip.length;
            }
        }

        //----------
        public void Stop()
        {
            fine = -1f;
        }

        //----------
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip)
            {
                // Position and volume are ignored and nothing is tracked, whereas Unity creates a
                // temporary object at the position to play the clip.
                Console.WriteLine("[suono] " + clip.name);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    //----------
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Motore.RichiediScena(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            // An unknown name gives index -1, so RichiediScena throws ArgumentException, whereas
            // Unity logs an error and loads nothing.
            Motore.RichiediScena(Motore.IndiceScena(sceneName));
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Motore.NomeScena(Motore.indiceScenaAttiva), buildIndex = Motore.indiceScenaAttiva };
        }
    }
}

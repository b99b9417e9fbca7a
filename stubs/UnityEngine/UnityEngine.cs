// Stand-in for the Unity engine (namespace UnityEngine): not Unity itself, only the members that the
// game's scripts and the host in example/ call, doing their work with no renderer, physics or animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the scene's root objects, the scene builder and the frame.
    /// </summary>
    public static class Motor
    {
        public static List<GameObject> raizes = new List<GameObject>();
        public static Action<string> construirCena;

        /// <summary>
        /// One frame: Start once on each behaviour not yet started, then Update, on active objects;
        /// objects made during the frame start in the next one.
        /// </summary>
        public static void Quadro(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var ativos = new List<MonoBehaviour>();
            foreach (GameObject raiz in raizes)
            {
                Coletar(raiz, ativos);
            }
            foreach (MonoBehaviour b in ativos.Where(b => !b.iniciado))
            {
                b.iniciado = true;
                Chamar(b, "Start");
            }
            foreach (MonoBehaviour b in ativos)
            {
                Chamar(b, "Update");
            }
        }

        static void Coletar(GameObject objeto, List<MonoBehaviour> ativos)
        {
            if (!objeto.activeSelf)
                return;
            ativos.AddRange(objeto.componentes.OfType<MonoBehaviour>().Where(b => b.enabled));
            foreach (Transform filho in objeto.transform.filhos)
            {
                Coletar(filho.gameObject, ativos);
            }
        }

        /// <summary>
        /// As in Unity, an exception in one script is logged and the others go on.
        /// </summary>
        static void Chamar(MonoBehaviour b, string metodo)
        {
            try
            {
                b.Invocar(metodo);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// The rotation is ignored, and Quaternion here holds no data. Unity applies the rotation
        /// to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copia = Instantiate(original);
            copia.transform.position = position;
            return copia;
        }

        /// <summary>
        /// Deep copy of the object, its components (field values kept) and children, as a new scene
        /// root; references inside the copied tree point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copias = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Copiar(original, copias);
            foreach (object copia in copias.Values)
            {
                for (Type tipo = copia.GetType(); tipo != null; tipo = tipo.BaseType)
                {
                    foreach (FieldInfo campo in tipo.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        campo.SetValue(copia, Mapear(campo.GetValue(copia), copias));
                    }
                }
                if (copia is MonoBehaviour b)
                    b.iniciado = false;
            }
            var raiz = (GameObject)copias[original];
            raiz.transform.pai = null;
            Motor.raizes.Add(raiz);
            return raiz;
        }

        static void Copiar(GameObject objeto, Dictionary<object, object> copias)
        {
            // The clone keeps the original's name. Unity's Instantiate appends "(Clone)" to the
            // root's name.
            copias[objeto] = objeto.MemberwiseClone();
            foreach (Component c in objeto.componentes)
            {
                copias[c] = c.MemberwiseClone();
            }
            foreach (Transform filho in objeto.transform.filhos)
            {
                Copiar(filho.gameObject, copias);
            }
        }

        static object Mapear(object valor, Dictionary<object, object> copias)
        {
            if (valor == null)
                return null;
            if (copias.TryGetValue(valor, out object copia))
                return copia;
            if (valor is Material material)
                return new Material { color = material.color };
            if (valor is IList lista && !(valor is Array))
            {
                var nova = (IList)Activator.CreateInstance(valor.GetType());
                foreach (object item in lista)
                {
                    nova.Add(Mapear(item, copias));
                }
                return nova;
            }
            return valor;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> componentes = new List<Component>();
        bool ativo = true;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            componentes.Add(new Transform { gameObject = this });
            Motor.raizes.Add(this);
            foreach (Type tipo in components)
            {
                AddComponent(tipo);
            }
        }

        public Transform transform { get { return (Transform)componentes[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return ativo; } }

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is called, as Unity would call them
            // on the object's behaviours.
            ativo = value;
        }

        /// <summary>
        /// A Transform type (RectTransform) takes the place of the object's Transform, as in Unity.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            if (c is Transform)
                componentes[0] = c;
            else
                componentes.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return componentes.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The object's and all its descendants' components, depth first, inactive ones included.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Unity's GetComponentsInChildren with no argument leaves out components on inactive
            // objects; this stub keeps them.
            var lista = new List<T>(componentes.OfType<T>());
            foreach (Transform filho in transform.filhos)
            {
                lista.AddRange(filho.gameObject.GetComponentsInChildren<T>());
            }
            return lista.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the method, private too, on each MonoBehaviour that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A behaviour without the method is skipped silently. Unity by default logs an error
            // when no component receives the message.
            foreach (MonoBehaviour b in componentes.OfType<MonoBehaviour>().ToList())
            {
                b.Invocar(methodName);
            }
        }

        /// <summary>
        /// "A/B/C" is a path from an active scene root through active children; "A" a root by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // A name without a slash is looked up only among the scene roots, whereas Unity
            // searches active objects at any depth.
            IEnumerable<GameObject> nivel = Motor.raizes;
            GameObject achado = null;
            foreach (string parte in name.Split('/'))
            {
                achado = nivel.FirstOrDefault(g => g.name == parte && g.activeSelf);
                if (achado == null)
                    return null;
                nivel = achado.transform.filhos.Select(t => t.gameObject);
            }
            return achado;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool iniciado;

        internal void Invocar(string metodo)
        {
            GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// position is the parent's position plus localPosition; a transform with no parent is a scene root.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform pai;
        internal List<Transform> filhos = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent rotation and scale play no part: localScale never enters the sum. Unity's
            // position does apply the parent's rotation and scale.
            get { return pai == null ? localPosition : pai.position + localPosition; }
            set { localPosition = pai == null ? value : value - pai.position; }
        }

        public void SetParent(Transform parent)
        {
            Vector3 mundo = position;
            if (pai == null)
                Motor.raizes.Remove(gameObject);
            else
                pai.filhos.Remove(this);
            pai = parent;
            if (pai == null)
                Motor.raizes.Add(gameObject);
            else
                pai.filhos.Add(this);
            position = mundo;
        }

        /// <summary>
        /// The children, as in Unity's foreach over a Transform.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return filhos.GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object outro) { return outro is Vector3 v && this == v; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distancia = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (distancia <= maxDistanceDelta)
                return target;
            float f = maxDistanceDelta / distancia;
            return new Vector3(current.x + d.x * f, current.y + d.y * f, current.z + d.z * f);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color gray { get { return new Color(.5f, .5f, .5f); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color yellow { get { return new Color(1, .92156863f, .015686275f); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Random
    {
        static System.Random gerador = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return gerador.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            // Only the exception's type name and message are printed; Unity's log also carries the
            // stack trace.
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            // This only raises quitting, and the process keeps running. A Unity player would close
            // instead.
            quitting?.Invoke();
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Resources
    {
        /// <summary>
        /// A Sprite named path when Resources/path.png is in the output folder, else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")))
                return null;
            return new Sprite { name = path } as T;
        }
    }

    /// <summary>
    /// There are no animation clips: triggers and parameters are taken and nothing plays.
    /// </summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void SetInteger(string name, int value)
        {
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
    }
}

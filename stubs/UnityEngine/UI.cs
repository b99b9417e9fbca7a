// Stand-in for Unity's UI, events and scene manager: not Unity itself, only the members that the
// game's scripts and the host in example/ call; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        float valor;
        public float minValue;
        public float maxValue = 1;

        /// <summary>
        /// Kept within minValue..maxValue.
        /// </summary>
        public float value
        {
            get { return valor; }
            set { valor = Math.Clamp(value, minValue, maxValue); }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> ouvintes = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            ouvintes.Add(call);
        }

        public void RemoveAllListeners()
        {
            ouvintes.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction ouvinte in ouvintes.ToArray())
            {
                ouvinte();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Clears the scene and asks the host to build the named one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Motor.raizes.Clear();
            Motor.construirCena(sceneName);
        }
    }
}

// Stand-in for the Unity engine, with only the members that are called.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> vivos = new List<Object>();

        public Object()
        {
            vivos.Add(this);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return vivos.OfType<T>().ToArray();
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject;

        // Runs the named method, as the engine runs Awake and Update.
        public void SendMessage(string metodo)
        {
            GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class GameObject : Object
    {
        public string name;

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T c = new T { gameObject = this };
            c.SendMessage("Awake");
            return c;
        }
    }

    public static class Time
    {
        public static float time;
    }
}

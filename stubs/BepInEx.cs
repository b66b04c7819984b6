// Stand-in for the BepInEx loader: the plugin attribute and base class, its config file and log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    /// <summary>
    /// Takes the GUID and name from the plugin's attribute to place its config file and prefix its
    /// log lines, and config entries are plain fields.
    /// </summary>
    public class BepInPlugin : Attribute
    {
        public readonly string GUID, Name;

        /// <summary>
        /// The version argument is dropped here, while BepInEx keeps it on the attribute as
        /// Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected readonly Configuration.ConfigFile Config;
        protected readonly LogSource Logger;

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new Configuration.ConfigFile("BepInEx/config/" + info.GUID + ".cfg");
            Logger = new LogSource { LogInfo = texto => Console.WriteLine("[Info   :" + info.Name + "] " + texto) };
        }
    }

    public class LogSource
    {
        public Action<object> LogInfo;
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;
    }

    // `key = value` lines under [section]; Bind writes the bound entries back.
    public class ConfigFile
    {
        private readonly string caminho;
        private readonly Dictionary<string, string> lidos = new Dictionary<string, string>();
        private string saida = "";

        public ConfigFile(string caminho)
        {
            this.caminho = caminho;
            string secao = "";
            foreach (string linha in File.Exists(caminho) ? File.ReadAllLines(caminho) : new string[0])
            {
                string[] p = linha.Split('=');
                if (linha.StartsWith("[")) secao = linha;
                else if (p.Length == 2) lidos[secao + p[0].Trim()] = p[1].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigEntry<T> e = new ConfigEntry<T> { Value = defaultValue };
            if (lidos.TryGetValue("[" + section + "]" + key, out string texto)) e.Value = (T)Convert.ChangeType(texto, typeof(T));
            if (!saida.Contains("[" + section + "]")) saida += "[" + section + "]\n";
            saida += "\n# " + description + "\n" + key + " = " + e.Value + "\n";
            Directory.CreateDirectory(Path.GetDirectoryName(caminho));
            File.WriteAllText(caminho, saida);
            return e;
        }
    }
}

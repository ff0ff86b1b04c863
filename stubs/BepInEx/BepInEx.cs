// Stand-in for the mod loader and its shim: only what the plug-in calls. BasePlugin's
// constructor does the loader's part; ConfigFile reads the plug-in's .cfg file ([Section], Key = Value, # comments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInExResoniteShim;
using HarmonyLib;

namespace BepInEx
{
    public class BepInDependency : Attribute
    {
        public BepInDependency(string guid) { }
    }
}

namespace BepInExResoniteShim
{
    public class ResonitePlugin : Attribute
    {
        public readonly string GUID;

        public ResonitePlugin(string guid, string name, string version, string authors, string repositoryUrl) => GUID = guid;
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        /// <summary>
        /// LogError writes straight to standard error here, whereas the real ManualLogSource hands
        /// messages to its registered log listeners.
        /// </summary>
        public void LogError(object data) => Console.Error.WriteLine(data);
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        /// <summary>
        /// Value is a plain field here, so setting it raises no change event and saves nothing,
        /// unlike BepInEx, whose Value property does both.
        /// </summary>
        public T Value;
    }

    public class ConfigFile
    {
        private readonly Dictionary<string, string> _values = new();

        public ConfigFile(string path)
        {
            var section = "";
            foreach (var raw in File.Exists(path) ? File.ReadAllLines(path) : [])
            {
                var line = raw.Trim();
                var equals = line.IndexOf('=');
                if (line.StartsWith('[') && line.EndsWith(']'))
                    section = line[1..^1].Trim();
                else if (!line.StartsWith('#') && equals > 0)
                    _values[section + "/" + line[..equals].Trim()] = line[(equals + 1)..].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            new() { Value = _values.TryGetValue(section + "/" + key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue };
    }
}

namespace BepInEx.NET.Common
{
    public abstract class BasePlugin
    {
        public readonly ManualLogSource Log = new();
        public readonly ConfigFile Config;
        public readonly Harmony HarmonyInstance;

        protected BasePlugin()
        {
            var guid = GetType().GetCustomAttribute<ResonitePlugin>().GUID;
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
            HarmonyInstance = new Harmony(guid);
        }

        public abstract void Load();
    }
}

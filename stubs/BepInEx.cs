// Stand-in for the BepInEx mod loader, which is not rebuilt here: the plug-in attribute and base class,
// settings that hold their default, and the config folder.
using BepInEx.Configuration;
using System;
using System.IO;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ConfigFile Config { get; } = new ConfigFile();
    }

    public static class Paths
    {
        public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new ConfigEntry<T>(defaultValue);
    }

    public class ConfigEntry<T>
    {
        public T Value { get; }

        internal ConfigEntry(T value)
        {
            Value = value;
        }
    }

    public struct KeyboardShortcut
    {
        public KeyCode MainKey { get; }

        public KeyboardShortcut(KeyCode mainKey)
        {
            MainKey = mainKey;
        }
    }
}

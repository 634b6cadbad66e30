/*
 * Stand-in for the mod loader's settings (BepInEx.Configuration). A settings file is kept in
 * memory for the whole run, so a plug-in started again finds the values it had, and binding a key
 * again gives the same entry. A keyboard shortcut is down when its main key goes down this frame
 * while its modifiers are held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        static readonly Dictionary<string, Dictionary<string, object>> files = new Dictionary<string, Dictionary<string, object>>();
        readonly Dictionary<string, object> entries;

        public ConfigFile(string configPath)
        {
            if (!files.TryGetValue(configPath, out entries)) files[configPath] = entries = new Dictionary<string, object>();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var id = section + "." + key;
            if (!entries.TryGetValue(id, out var entry)) entries[id] = entry = new ConfigEntry<T>(defaultValue, description);
            return (ConfigEntry<T>)entry;
        }
    }

    public class ConfigEntry<T>
    {
        T value;

        internal ConfigEntry(T defaultValue, string description)
        {
            value = defaultValue;
            Description = description;
        }

        public string Description { get; }

        public event EventHandler SettingChanged;

        public T Value
        {
            get => value;
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public struct KeyboardShortcut
    {
        public KeyCode MainKey { get; }
        public KeyCode[] Modifiers { get; }

        public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
        {
            MainKey = mainKey;
            Modifiers = modifiers;
        }

        public bool IsDown()
        {
            if (!Input.GetKeyDown(MainKey)) return false;
            foreach (var key in Modifiers)
                if (!Input.GetKey(key)) return false;
            return true;
        }
    }
}

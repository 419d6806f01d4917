// Stand-in for Xam.Plugins.Settings (not served here): the values live in a JSON file, so a saved
// login survives a restart. The file is WEBSERVICE2_SETTINGS or ~/.webservice2/settings.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsArchivo();
    }

    internal class SettingsArchivo : ISettings
    {
        private readonly object bloqueo = new object();

        internal static string Ruta =>
            Environment.GetEnvironmentVariable("WEBSERVICE2_SETTINGS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".webservice2", "settings.json");

        private Dictionary<string, string> Leer()
        {
            return File.Exists(Ruta)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Ruta)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (bloqueo)
            {
                return Leer().TryGetValue(key, out var vValor) && vValor != null
                    ? JsonConvert.DeserializeObject<T>(vValor)
                    : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (bloqueo)
            {
                var vValores = Leer();
                vValores[key] = JsonConvert.SerializeObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Ruta)));
                File.WriteAllText(Ruta, JsonConvert.SerializeObject(vValores));
                // Returns true on every write, even when the stored value is unchanged, whereas
                // the plugin's AddOrUpdateValue returns whether the value was added or changed.
                return true;
            }
        }
    }
}

// Stand-in for the Xam.Plugins.Settings package (not served here): CrossSettings.Current keeps the values
// in a JSON file whose path the phone stand-in sets (FilePath), so they last between starts; Remove deletes a key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, DateTime value, string fileName = null);
        void Remove(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly FileSettings current = new FileSettings();

        // The file the values are kept in; with none, they are kept in memory only.
        public static string FilePath { get; set; }

        public static ISettings Current => current;

        class FileSettings : ISettings
        {
            readonly object gate = new object();

            readonly Dictionary<string, string> memory = new Dictionary<string, string>();

            Dictionary<string, string> Load()
            {
                if (string.IsNullOrEmpty(FilePath))
                    return memory;
                if (!File.Exists(FilePath))
                    return new Dictionary<string, string>();
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    ?? new Dictionary<string, string>();
            }

            bool Save(string key, string value, bool remove = false)
            {
                lock (gate)
                {
                    var values = Load();
                    if (remove)
                        values.Remove(key);
                    else
                        values[key] = value;
                    if (!string.IsNullOrEmpty(FilePath))
                        File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                    return true;
                }
            }

            /// <summary>
            /// Every fileName argument is ignored here, so all keys share one store, whereas the
            /// plugin keeps each fileName in its own preferences file.
            /// </summary>
            public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            {
                lock (gate)
                    return Load().TryGetValue(key, out var value) ? value : defaultValue;
            }

            public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null)
            {
                var text = GetValueOrDefault(key, (string)null);
                return text == null ? defaultValue
                    : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            public bool AddOrUpdateValue(string key, string value, string fileName = null) => Save(key, value);

            public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) =>
                Save(key, value.ToString("o", CultureInfo.InvariantCulture));

            public void Remove(string key, string fileName = null) => Save(key, null, true);
        }
    }
}

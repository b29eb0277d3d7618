/*
 * Strings are read once, in Init, from a JSON object of key/value strings into a dictionary that
 * GetString then uses. GetStringInEditor reads the file again on every call. Any key that is null
 * or missing logs a warning and comes back unchanged, so an untranslated text shows its key.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Localization
{
    /// <summary>
    /// Marks a field that holds a localization key.
    /// </summary>
    public class LocalizationKeyAttribute : PropertyAttribute
    {
    }

    public enum LocalizationEventType
    {
        Changed
    }

    /// <summary>
    /// What the texts show has changed (the strings, or the images they refer to).
    /// </summary>
    public class LocalizationEvent : BaseEvent<LocalizationEventType, object>
    {
        public LocalizationEvent(LocalizationEventType subtype)
        {
            EventSubtype = subtype;
        }
    }

    /// <summary>
    /// The game's strings by key, read from StreamingAssets/Localization/strings.json.
    /// </summary>
    public class LocalizationManager : ApplicationSingleton<LocalizationManager>
    {
        /// <summary>
        /// Filled by Init from the streaming-assets file. Lookups are case-sensitive, since the
        /// default string comparer is used.
        /// </summary>
        private Dictionary<string, string> _strings;

        public static bool IsInited { get; private set; }

        protected override void Init()
        {
            _strings = Load();
            // IsInited is static and only ever set to true, after the strings have been loaded.
            IsInited = true;
        }

        public string GetString(string key)
        {
            return Find(_strings, key);
        }

        public static string GetStringInEditor(string key)
        {
            return Find(Load(), key);
        }

        private static string Find(Dictionary<string, string> strings, string key)
        {
            // The null check comes first because Dictionary.TryGetValue throws on a null key.
            if (key != null && strings.TryGetValue(key, out string value))
            {
                return value;
            }
            Debug.LogWarning($"No localized string for '{key}'");
            // E.g. a missing "play" returns "play"; a null key returns null.
            return key;
        }

        private static Dictionary<string, string> Load()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Localization", "strings.json");
            // The file must be a flat JSON object of strings, e.g. {"play":"Play"}; nested values
            // do not fit Dictionary<string, string>.
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}

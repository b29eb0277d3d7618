/*
 * Each profile is a file named after its player plus ".profile" under ProfilesPath, and
 * active_profile.txt holds the active player's name. GetActiveProfile loads that profile lazily on
 * first use. SetActiveProfile and RenameActiveProfile write the profile file and then the active
 * name. An unreadable file raises the two static corruption flags and yields a blank profile
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Profiles
{
    /// <summary>
    /// The players' profiles: one file a player in ProfilesPath, and the name of the last active one beside them.
    /// SetActiveProfile makes a profile active and writes it.
    /// </summary>
    public class ProfileManager : ApplicationSingleton<ProfileManager>
    {
        private const string Extension = ".profile";
        private const string ActiveProfileFile = "active_profile.txt";

        /// <summary>
        /// Null means Application.persistentDataPath; setting it sends all profile files elsewhere.
        /// </summary>
        private static string _profilesPath;

        private PlayerProfile _activeProfile;

        public static string ProfilesPath
        {
            get { return _profilesPath ?? Application.persistentDataPath; }
            set { _profilesPath = value; }
        }

        /// <summary>
        /// Set to true by LoadProfile on a read failure. Nothing here sets it back to false.
        /// </summary>
        public static bool CurrentProfileCorrupted { get; set; }

        public static string CorruptedProfileName { get; private set; }

        public string ActiveProfileName
        {
            // Null until a profile is loaded or set.
            get { return _activeProfile?.PlayerName; }
        }

        public T GetActiveProfile<T>() where T : PlayerProfile
        {
            // Loading happens only while nothing is cached. If active_profile.txt is missing, null
            // is returned and the next call tries again.
            if (_activeProfile == null)
            {
                string activeFile = Path.Combine(ProfilesPath, ActiveProfileFile);
                if (File.Exists(activeFile))
                {
                    // The text of the file is used as the profile name, e.g. "Player1" loads
                    // Player1.profile, or a new profile named Player1 if that file is missing.
                    _activeProfile = LoadProfile<T>(File.ReadAllText(activeFile));
                }
            }
            // If the cached profile is not a T, the cast gives null.
            return _activeProfile as T;
        }

        public void SetActiveProfile<T>(string profileName) where T : PlayerProfile
        {
            // A profile already active under the same name is kept from memory, not reloaded from
            // disk.
            if (_activeProfile == null || _activeProfile.PlayerName != profileName)
            {
                _activeProfile = LoadProfile<T>(profileName);
            }
            // Saving happens even when nothing changed, so a newly created profile gets its file
            // here.
            SaveActiveProfile();
        }

        private void SaveActiveProfile()
        {
            Directory.CreateDirectory(ProfilesPath);
            // File.Create overwrites any existing file of that name.
            using (FileStream stream = File.Create(GetProfilePath(_activeProfile.PlayerName)))
            {
                // The runtime type is serialized so the derived class's fields are written;
                // LoadProfile reads them back as typeof(T).
                new DataContractSerializer(_activeProfile.GetType()).WriteObject(stream, _activeProfile);
            }
            // The active name is written only after the profile file.
            File.WriteAllText(Path.Combine(ProfilesPath, ActiveProfileFile), _activeProfile.PlayerName);
        }

        public List<string> GetProfileNames()
        {
            if (!Directory.Exists(ProfilesPath))
            {
                return new List<string>();
            }
            // "b.profile" and "A.profile" give ["A", "b"], because sorting ignores case. A file
            // named just ".profile" gives an empty name and is dropped.
            return Directory.GetFiles(ProfilesPath, "*" + Extension)
                .Select(Path.GetFileNameWithoutExtension)
                .Where(n => n.Length > 0)
                .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        public void RenameActiveProfile(string newName)
        {
            // Needs an active profile. The old file is deleted before the name changes, then the
            // save writes the file under the new name and updates the active name.
            File.Delete(GetProfilePath(_activeProfile.PlayerName));
            _activeProfile.PlayerName = newName;
            SaveActiveProfile();
        }

        public void DeleteProfile<T>(string profileName) where T : PlayerProfile
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete(GetProfilePath(profileName));
            if (_activeProfile?.PlayerName == profileName)
            {
                // The next profile in sorted order becomes active. With none left, "" is used,
                // which saves a new profile as ".profile"; GetProfileNames leaves that file out.
                SetActiveProfile<T>(GetProfileNames().FirstOrDefault() ?? "");
            }
        }

        private static string GetProfilePath(string profileName)
        {
            return Path.Combine(ProfilesPath, profileName + Extension);
        }

        // A profile read from its file, or a new one when there is none; an unreadable file gives a blank profile and is reported.
        private static T LoadProfile<T>(string profileName) where T : PlayerProfile
        {
            string path = GetProfilePath(profileName);
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning($"Profile '{profileName}' is corrupted: {e.Message}");
                    CurrentProfileCorrupted = true;
                    CorruptedProfileName = profileName;
                    // The name is cleared so the blank profile gets an empty name. The unreadable
                    // file stays on disk and is not overwritten by that profile's save.
                    profileName = "";
                }
            }
            // T needs a public parameterless constructor for Activator.CreateInstance.
            T profile = Activator.CreateInstance<T>();
            profile.PlayerName = profileName;
            return profile;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Player profiles and the settings all players share, kept as files in ProfilesDirectory.
	/// A profile is one file per player, "&lt;name&gt;.profile": its int properties (the difficulty
	/// among them), one "key=value" a line, closed by a "hash=" line with the SHA-256 of those lines,
	/// so a file changed outside the game no longer matches. The common store, "common.settings",
	/// holds the same lines without a check. Setters change memory; saveProfile writes both.
	/// A property never set reads 0.
	/// </summary>
	public static class CProfileManager {

		private const string hashMark = "hash=";
		private const string difficultyKey = "difficulty";

		private static string profilesDirectory;
		private static string currentName;
		private static Dictionary<string, string> properties = new Dictionary<string, string>();
		private static Dictionary<string, string> common;

		/// <summary>
		/// The folder of the profile files and the common store; by default a folder named after the
		/// product in the user's local application data. Setting it unloads the current profile.
		/// </summary>
		public static string ProfilesDirectory
		{
			get
			{
				return profilesDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), Application.productName);
			}
			set
			{
				profilesDirectory = value;
				common = null;
				unloadProfile();
			}
		}

		public static DIFFICULTY_NAMES CurrentProfileDifficulty
		{
			get { return (DIFFICULTY_NAMES)getProperty(difficultyKey); }
			set { setProperty(difficultyKey, (int)value); }
		}

		#region Current profile

		public static bool isExist()
		{
			return currentName != null;
		}

		/// <summary>
		/// Null while no profile is loaded.
		/// </summary>
		public static string getCurrentProfileName()
		{
			return currentName;
		}

		public static int getProperty(string key)
		{
			return readInt(properties, key);
		}

		public static void setProperty(string key, int value)
		{
			properties[key] = value.ToString();
		}

		/// <summary>
		/// Wipes the current player's progress; the chosen difficulty stays.
		/// </summary>
		public static void deleteAllProperty()
		{
			DIFFICULTY_NAMES difficulty = CurrentProfileDifficulty;
			properties.Clear();
			CurrentProfileDifficulty = difficulty;
		}

		/// <summary>
		/// Writes the current profile, if one is loaded, and the common store.
		/// </summary>
		public static void saveProfile()
		{
			if (isExist())
				writeProfile(currentName, properties);
			saveCommon();
		}

		/// <summary>
		/// Makes the named profile the current one. A file without its check line is read too (the
		/// caller's save adds the line); on any other failure no profile stays loaded.
		/// </summary>
		public static READ_PROFILE_RESULT loadProfile(string name)
		{
			unloadProfile();
			Dictionary<string, string> values;
			READ_PROFILE_RESULT result = readProfile(name, out values);
			if (result == READ_PROFILE_RESULT.READ_SUCCESS || result == READ_PROFILE_RESULT.HASH_NOT_FOUND)
			{
				currentName = name;
				properties = values;
			}
			return result;
		}

		#endregion

		#region Profile files

		public static PROFILE_GROOVY checkProfile(string name)
		{
			Dictionary<string, string> values;
			return (PROFILE_GROOVY)readProfile(name, out values);
		}

		/// <summary>
		/// Writes a new, empty profile at once; loading it is the caller's next step.
		/// </summary>
		public static void createProfile(string name)
		{
			writeProfile(name, new Dictionary<string, string>());
		}

		public static void deleteProfile(string name)
		{
			string path = profilePath(name);
			if (File.Exists(path))
				File.Delete(path);
			if (name == currentName)
				unloadProfile();
		}

		private static void unloadProfile()
		{
			currentName = null;
			properties = new Dictionary<string, string>();
		}

		private static string profilePath(string name)
		{
			return Path.Combine(ProfilesDirectory, name + ".profile");
		}

		private static READ_PROFILE_RESULT readProfile(string name, out Dictionary<string, string> values)
		{
			values = null;
			string path = profilePath(name);
			if (!File.Exists(path))
				return READ_PROFILE_RESULT.FILE_NOT_FOUND;

			string text = File.ReadAllText(path);
			// The check line starts the file (no properties) or follows a line break.
			int hashAt = ("\n" + text).LastIndexOf("\n" + hashMark);
			if (hashAt < 0)
			{
				values = readLines(text);
				return READ_PROFILE_RESULT.HASH_NOT_FOUND;
			}

			string body = text.Substring(0, hashAt);
			if (text.Substring(hashAt + hashMark.Length).Trim() != hash(body))
				return READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH;

			values = readLines(body);
			return READ_PROFILE_RESULT.READ_SUCCESS;
		}

		private static void writeProfile(string name, Dictionary<string, string> values)
		{
			string body = writeLines(values);
			Directory.CreateDirectory(ProfilesDirectory);
			File.WriteAllText(profilePath(name), body + hashMark + hash(body) + "\n");
		}

		private static string hash(string body)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(body)));
		}

		#endregion

		#region Common store

		/// <summary>
		/// Loaded from its file on first use; without a file, full volumes and hints on.
		/// </summary>
		private static Dictionary<string, string> Common
		{
			get
			{
				if (common == null)
					common = File.Exists(commonPath) ? readLines(File.ReadAllText(commonPath)) : new Dictionary<string, string> { { "sound_volume", "100" }, { "music_volume", "100" }, { "isShowHint", "1" } };
				return common;
			}
		}

		private static string commonPath
		{
			get { return Path.Combine(ProfilesDirectory, "common.settings"); }
		}

		public static bool HasKey(string key)
		{
			return Common.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Common.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Common[key] = value;
		}

		public static void DeleteKey(string key)
		{
			Common.Remove(key);
		}

		public static int getCommonProperty(string key)
		{
			return readInt(Common, key);
		}

		public static void setCommonProperty(string key, int value)
		{
			SetString(key, value.ToString());
		}

		private static void saveCommon()
		{
			Directory.CreateDirectory(ProfilesDirectory);
			File.WriteAllText(commonPath, writeLines(Common));
		}

		#endregion

		private static int readInt(Dictionary<string, string> values, string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? int.Parse(value) : 0;
		}

		/// <summary>
		/// One "key=value" a line; the key ends at the first '='.
		/// </summary>
		private static Dictionary<string, string> readLines(string text)
		{
			var values = new Dictionary<string, string>();
			foreach (string line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
			{
				int at = line.IndexOf('=');
				values[line.Substring(0, at)] = line.Substring(at + 1);
			}
			return values;
		}

		private static string writeLines(Dictionary<string, string> values)
		{
			var text = new StringBuilder();
			foreach (var pair in values)
				text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
			return text.ToString();
		}
	}
}

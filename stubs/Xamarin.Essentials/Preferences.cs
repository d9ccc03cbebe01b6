// Stand-in for Xamarin.Essentials.Preferences (Xamarin.Essentials), whose netstandard build throws: the settings
// are kept as a JSON object of strings in preferences.json under the app's data folder, so they survive a restart
// of the host. The folder is $QUAVERO_DATA_DIR when set, else <LocalApplicationData>/Quavero. Each call reads the
// file, and each change writes it back.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
	public static class Preferences
	{
		static readonly object fileLock = new object();

		static string FilePath
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("QUAVERO_DATA_DIR");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quavero");
				return Path.Combine(folder, "preferences.json");
			}
		}

		public static string Get(string key, string defaultValue)
		{
			lock (fileLock)
				return Read(FilePath).TryGetValue(key, out var value) ? value : defaultValue;
		}

		// As in Xamarin.Essentials, setting null removes the key.
		public static void Set(string key, string value)
		{
			lock (fileLock)
			{
				var path = FilePath;
				var values = Read(path);
				if (value == null)
					values.Remove(key);
				else
					values[key] = value;
				Write(path, values);
			}
		}

		public static void Remove(string key)
		{
			lock (fileLock)
			{
				var path = FilePath;
				var values = Read(path);
				if (values.Remove(key))
					Write(path, values);
			}
		}

		static Dictionary<string, string> Read(string path)
		{
			return File.Exists(path)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
				: new Dictionary<string, string>();
		}

		// Written to a temporary file first, then moved over the old one, so a crash leaves either file whole.
		static void Write(string path, Dictionary<string, string> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var temporary = path + ".tmp";
			File.WriteAllText(temporary, JsonConvert.SerializeObject(values, Formatting.Indented));
			if (File.Exists(path))
				File.Replace(temporary, path, null);
			else
				File.Move(temporary, path);
		}
	}
}

/* Stand-in for the engine's PlayerPrefs: int/float/string values by key, kept in memory and stored
   in the file "PlayerPrefs.dat" under Application.persistentDataPath. The file is read on first
   use (again if the data path changes) and written by Save(). */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.dat"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Load(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		// File layout: entry count, then per entry the key, a type tag (i, f, s) and the value.
		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					char tag = reader.ReadChar();
					if (tag == 'i')
					{
						values[key] = reader.ReadInt32();
					}
					else if (tag == 'f')
					{
						values[key] = reader.ReadSingle();
					}
					else
					{
						values[key] = reader.ReadString();
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Nothing reaches the file unless Save is called here; Unity also writes the preferences
		/// to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
			using (BinaryWriter writer = new BinaryWriter(File.Create(s_LoadedFrom)))
			{
				writer.Write(values.Count);
				foreach (KeyValuePair<string, object> pair in values)
				{
					writer.Write(pair.Key);
					if (pair.Value is int)
					{
						writer.Write('i');
						writer.Write((int)pair.Value);
					}
					else if (pair.Value is float)
					{
						writer.Write('f');
						writer.Write((float)pair.Value);
					}
					else
					{
						writer.Write('s');
						writer.Write((string)pair.Value);
					}
				}
			}
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}
	}
}

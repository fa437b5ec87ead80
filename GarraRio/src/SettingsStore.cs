using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The user's settings, one item per category in the settings file (default.PSSETTINGS). A file
/// of a newer breaking version or an unreadable one is refused: at the start the defaults apply,
/// when opened (Open) the settings in use stay.
/// </summary>
internal class SettingsStore : ISettingsStore
{
	private static readonly VersionNumber StoreVersion = new VersionNumber(1, 0, 0);
	private static readonly object instanceLock = new object();
	private static SettingsStore instance;

	private readonly SettingsFile file;
	private readonly string path;
	private readonly AppException refusal;

	/// <summary>
	/// The settings file last read or written.
	/// </summary>
	public static string LastFileName { get; private set; }

	public static ISettingsStore GetInstance()
	{
		lock (instanceLock)
		{
			if (instance == null)
			{
				// The user's own file wins; the shared one is read when the user has none.
				string source = File.Exists(SettingsPaths.PrimarySettingsPath) ? SettingsPaths.PrimarySettingsPath : SettingsPaths.FallbackSettingsPath;
				instance = new SettingsStore(source, SettingsPaths.PrimarySettingsPath);
			}
			return instance;
		}
	}

	/// <summary>
	/// Reads a settings file in place of the settings in use, as the start reads the user's file; a
	/// refused file leaves the settings in use and its refusal is thrown.
	/// </summary>
	public static void Open(string source)
	{
		SettingsStore store = new SettingsStore(source, SettingsPaths.PrimarySettingsPath);
		if (store.refusal != null)
		{
			throw store.refusal;
		}
		lock (instanceLock)
		{
			instance = store;
		}
	}

	public static string GetFilePath()
	{
		return SettingsPaths.PrimarySettingsPath;
	}

	/// <summary>
	/// Writes the settings to the user's settings file.
	/// </summary>
	public static void Save()
	{
		((SettingsStore)GetInstance()).SaveToFile();
	}

	internal SettingsStore(string source, string path)
	{
		this.path = path;
		if (File.Exists(source))
		{
			try
			{
				using (Stream stream = File.OpenRead(source))
				{
					file = SettingsFile.Load(stream, StoreVersion);
				}
				LastFileName = source;
			}
			catch (AppException e)
			{
				Log.Write(TraceLevel.Warning, "Settings file refused: " + source, e);
				refusal = e;
			}
		}
		if (file == null)
		{
			file = SettingsFile.CreateNew(StoreVersion);
		}
	}

	internal void SaveToFile()
	{
		lock (file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			file.SaveToFile(path);
		}
		LastFileName = path;
	}

	public void Save(Stream stream)
	{
		lock (file)
		{
			file.Save(stream);
		}
	}

	private IDataNode Category(string category)
	{
		return file.CreateItemAlways(category);
	}

	public void RemoveAllNodesAndCatergory(string category)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			if (item != null)
			{
				((ISettingsNode)item).Delete();
			}
		}
	}

	public string GetValue(string category, string preference, string defaultValue)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			return item == null ? defaultValue : item.GetString(preference, defaultValue);
		}
	}

	public string[] GetPreferences(string category)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			if (item == null)
			{
				return new string[0];
			}
			var children = ((ISettingsNode)item).Xml.ChildNodes;
			var names = new System.Collections.Generic.List<string>();
			foreach (System.Xml.XmlNode child in children)
			{
				if (child is System.Xml.XmlElement)
				{
					names.Add(child.Name);
				}
			}
			return names.ToArray();
		}
	}

	public void SetValue(string category, string preference, string value)
	{
		lock (file)
		{
			Category(category).SetValue(preference, value);
		}
	}

	public bool GetBool(string category, string preference, bool defaultValue)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			return item == null ? defaultValue : item.GetBool(preference, defaultValue);
		}
	}

	public void SetValue(string category, string preference, bool value)
	{
		lock (file)
		{
			Category(category).SetValue(preference, value);
		}
	}

	public int GetInt(string category, string preference, int defaultValue)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			return item == null ? defaultValue : item.GetInt(preference, defaultValue);
		}
	}

	public void SetValue(string category, string preference, int value)
	{
		lock (file)
		{
			Category(category).SetValue(preference, value);
		}
	}

	public void SetValue(string category, string preference, Enum value)
	{
		lock (file)
		{
			Category(category).SetValue(preference, value);
		}
	}

	public T GetEnum<T>(string category, string preference, T defaultValue) where T : struct
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			return item == null ? defaultValue : item.GetEnum(preference, defaultValue);
		}
	}

	public void Remove(string category, string preference)
	{
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			if (item != null)
			{
				((ISettingsNode)item).DeleteValue(preference);
			}
		}
	}

	public void SetValueBlob<T>(string category, string preference, T value)
	{
		var stream = new MemoryStream();
		new XmlSerializer(typeof(T)).Serialize(stream, value);
		stream.Position = 0;
		lock (file)
		{
			IDataNode item = Category(category);
			// A second binary write to a value would keep the first text, so the old value goes.
			((ISettingsNode)item).DeleteValue(preference);
			item.SetBinary(preference, stream);
		}
	}

	public T GetValueBlob<T>(string category, string preference, T defaultValue)
	{
		Stream stream;
		lock (file)
		{
			IDataNode item = file.GetItem(category);
			if (item == null || !item.ContainsKey(preference))
			{
				return defaultValue;
			}
			stream = item.GetBinary(preference);
		}
		return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
	}
}

/*
 * Settings keyed by category and preference name, with getters that take a default value for
 * string, bool, int, enum and blob types, matching setters, removal of one entry or a whole
 * category, listing a category's preferences, and saving to a stream.
 */
using System;
using System.IO;

internal interface ISettingsStore
{
	void Save(Stream stream);

	void RemoveAllNodesAndCatergory(string category);

	string GetValue(string category, string preference, string defaultValue);

	string[] GetPreferences(string category);

	void SetValue(string category, string preference, string value);

	bool GetBool(string category, string preference, bool defaultValue);

	void SetValue(string category, string preference, bool value);

	int GetInt(string category, string preference, int defaultValue);

	void SetValue(string category, string preference, int value);

	void SetValue(string category, string preference, Enum value);

	/// <summary>
	/// The struct constraint admits any value type; the compiler does not restrict T to enums.
	/// </summary>
	T GetEnum<T>(string category, string preference, T defaultValue) where T : struct;

	void Remove(string category, string preference);

	/// <summary>
	/// The blob pair stores and reads back a value of any type T under one preference.
	/// </summary>
	void SetValueBlob<T>(string category, string preference, T value);

	T GetValueBlob<T>(string category, string preference, T defaultValue);
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The save store of the current game slot: typed values by key, kept in memory and written to a
/// file per slot under Application.persistentDataPath on Save. A SavedParam key is the same entry
/// as its name written as a string.
/// </summary>
public static class Persist
{
	private static readonly string DestructablePartsKey = typeof(DestructablePartsSaveContainer).Name;

	private static PersistSlot _slot;
	private static Dictionary<string, string> _values;

	/// <summary>
	/// The slot GamePlay.Slot names is loaded on first use, since Strings and SoundManager read the
	/// store in their Awake.
	/// </summary>
	private static void LoadOnFirstUse()
	{
		if (_values == null) LoadActualPersistSlot(GamePlay.Slot);
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			LoadOnFirstUse();
			return _values;
		}
	}

	private static string SlotPath(PersistSlot slot)
	{
		return Path.Combine(Application.persistentDataPath, "Slot" + (int)slot + ".save");
	}

	/// <summary>
	/// True once the current slot has been saved.
	/// </summary>
	public static bool FileExists
	{
		get
		{
			LoadOnFirstUse();
			return File.Exists(SlotPath(_slot));
		}
	}

	public static void LoadActualPersistSlot(PersistSlot slot)
	{
		_slot = slot;
		_values = new Dictionary<string, string>();
		if (File.Exists(SlotPath(slot)))
		{
			foreach (string line in File.ReadAllLines(SlotPath(slot)))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		// The breakable objects' state of a saved mission comes back with its slot.
		Singleton<DestructablePartsSaveContainer>.Instance = _values.ContainsKey(DestructablePartsKey)
			? (DestructablePartsSaveContainer)new XmlSerializer(typeof(DestructablePartsSaveContainer)).Deserialize(new StringReader(_values[DestructablePartsKey]))
			: new DestructablePartsSaveContainer();
	}

	public static void DeletePersistSlot(PersistSlot slot)
	{
		if (File.Exists(SlotPath(slot))) File.Delete(SlotPath(slot));
		if (_values != null && slot == _slot) LoadActualPersistSlot(slot);
	}

	public static bool HasKey(string key)
	{
		return Values.ContainsKey(key);
	}

	public static bool HasKey(SavedParam key)
	{
		return HasKey(key.ToString());
	}

	public static void DeleteKey(string key)
	{
		Values.Remove(key);
	}

	public static T GetValue<T>(string key)
	{
		return GetValue(key, default(T));
	}

	public static T GetValue<T>(SavedParam key)
	{
		return GetValue<T>(key.ToString());
	}

	public static T GetValue<T>(string key, T defaultValue)
	{
		string value;
		if (!Values.TryGetValue(key, out value)) return defaultValue;
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void SetValue<T>(string key, T value)
	{
		Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public static void SetValue<T>(SavedParam key, T value)
	{
		SetValue(key.ToString(), value);
	}

	public static void Save()
	{
		Save(true);
	}

	/// <summary>
	/// Lets every holder of saved state write it (onBeforeSave), writes the slot file, then raises
	/// onAfterSave. The flag changes nothing: every form writes at once.
	/// </summary>
	public static void Save(bool flag)
	{
		LoadOnFirstUse();

		// The breakable objects add themselves again on each save of a running mission; outside a
		// mission the state of the last saved one is kept, as Map.SaveMap keeps the map's.
		if (GamePlay.State == GameState.Game) Singleton<DestructablePartsSaveContainer>.Instance.Clear();

		if (EventManager.onBeforeSave != null) EventManager.onBeforeSave();

		var xml = new StringWriter(CultureInfo.InvariantCulture);
		new XmlSerializer(typeof(DestructablePartsSaveContainer)).Serialize(xml, Singleton<DestructablePartsSaveContainer>.Instance);
		Values[DestructablePartsKey] = xml.ToString();

		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(SlotPath(_slot), Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));

		if (EventManager.onAfterSave != null) EventManager.onAfterSave();
	}

	private static string Escape(string s)
	{
		return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	private static string Unescape(string s)
	{
		var result = new System.Text.StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] == '\\' && i + 1 < s.Length)
			{
				i++;
				result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
			}
			else result.Append(s[i]);
		}
		return result.ToString();
	}
}

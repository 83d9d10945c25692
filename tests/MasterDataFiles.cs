// The host's part for master data: Unity deserializes the game's ScriptableObject assets from the
// scene; here each asset is a JSON file in data/ (copied next to the tests), read with
// ScriptableObject.CreateInstance and JsonUtility.FromJsonOverwrite.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class MasterDataFiles
{
	public static string Folder = Path.Combine(AppContext.BaseDirectory, "data");

	/// <summary>The asset in data/&lt;name&gt;.json; an empty asset when there is no such file.</summary>
	public static ScriptableObject Load(Type type, string name)
	{
		var asset = ScriptableObject.CreateInstance(type);
		asset.name = name;
		string path = Path.Combine(Folder, name + ".json");
		if (File.Exists(path)) JsonUtility.FromJsonOverwrite(File.ReadAllText(path), asset);
		return asset;
	}

	/// <summary>
	/// Sets every asset field of a holder (TestMasterData, AddMasterData, TitleController) to the
	/// asset named after the field without "Base": SpriteTableBaseForSweets reads SpriteTableForSweets.json.
	/// </summary>
	public static T Fill<T>(T holder)
	{
		foreach (var field in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
				field.SetValue(holder, Load(field.FieldType, field.Name.Replace("Base", "")));
		}
		return holder;
	}
}

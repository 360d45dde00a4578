// Stand-in for the Steam Workshop service (SteamWorkshop): a shared room is written to <persistentDataPath>/workshop/,
// a local folder that stands in for the workshop, with a small metadata file beside it; the items in that folder are
// the subscribed ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class SteamWorkshop
{
	public static readonly SteamWorkshop singleton = new SteamWorkshop();

	/// <summary>The folder that stands in for the workshop.</summary>
	public static string Folder { get { return Path.Combine(Application.persistentDataPath, "workshop"); } }

	/// <summary>
	/// Writes the item's data as workshop/NAME and its title, description and tags as workshop/NAME.meta.json.
	/// A name with directory parts keeps only its file name; an empty one becomes "no_name".
	/// </summary>
	public void SaveToWorkshop(string fileName, string data, string workshopTitle, string workshopDescription, string[] tags)
	{
		string name = Path.GetFileName(fileName ?? "");
		if (string.IsNullOrEmpty(name)) name = "no_name";
		string folder = Folder;
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, name), data ?? "");

		Dictionary<string, object> meta = new Dictionary<string, object>();
		meta["title"] = workshopTitle ?? "";
		meta["description"] = workshopDescription ?? "";
		meta["tags"] = tags ?? new string[0];
		File.WriteAllText(Path.Combine(folder, name + ".meta.json"), JsonSerializer.Serialize(meta, new JsonSerializerOptions { WriteIndented = true }));
		Debug.Log("Workshop item saved: " + name);
	}

	/// <summary>The data of each subscribed item: every item in the workshop folder, by name.</summary>
	public List<string> GetSubscribedItems()
	{
		List<string> items = new List<string>();
		if (!Directory.Exists(Folder)) return items;
		string[] files = Directory.GetFiles(Folder);
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
			if (!file.EndsWith(".meta.json")) items.Add(File.ReadAllText(file));
		return items;
	}
}

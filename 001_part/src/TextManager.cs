using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's texts by key, from Resources/Text.xml. A dialog's line count is stored under its id
/// plus "0" and its lines under its id plus "1" to "N". A key not in the table reads as itself.
/// </summary>
public class TextManager
{
	private static Dictionary<string, string> texts;

	public static string GetText(string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			foreach (XElement text in XDocument.Parse(((TextAsset)Resources.Load("Text")).text).Root.Elements("Text"))
				texts[(string)text.Attribute("id")] = text.Value;
		}
		string value;
		return texts.TryGetValue(key, out value) ? value : key;
	}
}

using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the game's configs and the player's profiles across scenes. Configs come from the XML in
/// Resources; profiles from PlayerPrefs, or on a new game from the starting profiles in Resources.
/// Loading refreshes the same instances in place, so references held by other scripts stay valid.
/// </summary>
[Serializable]
public class DataManager : MonoBehaviour
{
	public ShopProfile shopProfile = new ShopProfile();
	public PlayerProfile player = new PlayerProfile();
	public LevelProfile levelProfile = new LevelProfile();
	public LevelConfig levelConfig = new LevelConfig();
	public LevelNameConfig levelNameConfig = new LevelNameConfig();
	public ShopConfig shopConfig = new ShopConfig();
	public ItemConfig itemConfig = new ItemConfig();
	public NpcStageConfig npcStageConfig = new NpcStageConfig();
	public NpcConfig npcConfig = new NpcConfig();
	public DialogConfig dialogConfig = new DialogConfig();

	public virtual void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		LoadData();
	}

	public virtual void LoadData()
	{
		LoadConfig();
		LoadProfile();
	}

	public virtual void LoadConfig()
	{
		itemConfig.Init(ReadResource("ItemConfig"));
		Fill(levelConfig, ReadResource("LevelConfig"));
		Fill(levelNameConfig, ReadResource("LevelNameConfig"));
		Fill(shopConfig, ReadResource("ShopConfig"));
		Fill(npcStageConfig, ReadResource("NpcStageConfig"));
		Fill(npcConfig, ReadResource("NpcConfig"));
		Fill(dialogConfig, ReadResource("DialogConfig"));
	}

	public virtual void LoadProfile()
	{
		Fill(shopProfile, ReadProfile("ShopProfile"));
		Fill(player, ReadProfile("PlayerProfile"));
		Fill(levelProfile, ReadProfile("LevelProfile"));
	}

	/// <summary>Saves the shop and player profiles.</summary>
	public virtual void SaveData()
	{
		PlayerPrefs.SetString("ShopProfile", ToXml(shopProfile));
		PlayerPrefs.SetString("PlayerProfile", ToXml(player));
		PlayerPrefs.Save();
	}

	/// <summary>Saves the level profile with the others, at the end of a day.</summary>
	public virtual void SaveProfile()
	{
		PlayerPrefs.SetString("LevelProfile", ToXml(levelProfile));
		SaveData();
	}

	public virtual string ReadProfile(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : ReadResource(key);
	}

	public virtual string ReadResource(string name)
	{
		return ((TextAsset)Resources.Load(name)).text;
	}

	/// <summary>Parses the XML as the target's type and copies every field onto the target.</summary>
	public virtual void Fill(object target, string xml)
	{
		Type type = target.GetType();
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		object loaded = new XmlSerializer(type).Deserialize(XmlReader.Create(new StringReader(xml), settings));
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			f.SetValue(target, f.GetValue(loaded));
	}

	public virtual string ToXml(object data)
	{
		StringWriter sw = new StringWriter();
		new XmlSerializer(data.GetType()).Serialize(sw, data);
		return sw.ToString();
	}
}

using System;
using System.Xml.Serialization;

/// <summary>A piece of clothing: HasItem 1 when bought, Status 1 when worn.</summary>
[Serializable]
public class Equipment
{
    [XmlAttribute] public string id;
    [XmlAttribute] public string Type;
    [XmlAttribute] public int Status;
    [XmlAttribute] public int HasItem;

    public Equipment()
    {
    }

    public Equipment(string id, string type)
    {
        this.id = id;
        this.Type = type;
    }
}

using System;
using System.Xml.Serialization;

/// <summary>A one-day power-up: HasItem 1 until it is used.</summary>
[Serializable]
public class SpecialItem
{
    [XmlAttribute] public string id;
    [XmlAttribute] public int HasItem;
}

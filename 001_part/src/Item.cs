using System;
using System.Xml.Serialization;

/// <summary>An item's effect: Happy for store items, the four stats for clothes.</summary>
[Serializable]
public class Item
{
    [XmlAttribute] public string id;
    [XmlAttribute] public int Happy;
    [XmlAttribute] public int Speed;
    [XmlAttribute] public int Solve;
    [XmlAttribute] public int Serve;
    [XmlAttribute] public int Money;
}

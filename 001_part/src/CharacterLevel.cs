using System;
using System.Xml.Serialization;

/// <summary>A character level: the hearts it takes and the stat it raises.</summary>
[Serializable]
public class CharacterLevel
{
    [XmlAttribute] public int id;
    [XmlAttribute] public int exp;
    [XmlAttribute] public string ability;
    [XmlAttribute] public int addition;
}

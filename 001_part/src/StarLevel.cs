using System;
using System.Xml.Serialization;

/// <summary>The hearts a day needs for one, two and three stars.</summary>
[Serializable]
public class StarLevel
{
    [XmlAttribute] public int Level1;
    [XmlAttribute] public int Level2;
    [XmlAttribute] public int Level3;
}

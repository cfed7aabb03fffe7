using System;
using System.Xml.Serialization;

/// <summary>The money and hearts that fill the day's meters.</summary>
[Serializable]
public class StageTarget
{
    [XmlAttribute] public int Money;
    [XmlAttribute] public int Happy;
}

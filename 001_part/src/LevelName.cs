using System;
using System.Xml.Serialization;

/// <summary>A day and the customer first met on it, or "None".</summary>
[Serializable]
public class LevelName
{
    [XmlAttribute] public string id;
    [XmlAttribute] public string FirstMeet;
}

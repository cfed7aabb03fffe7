using System;
using System.Xml.Serialization;

/// <summary>A dialog line's id and the portrait shown with it.</summary>
[Serializable]
public class Dialog
{
    [XmlAttribute] public string id;
    [XmlAttribute] public string NPC;
}

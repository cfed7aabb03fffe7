using System;
using System.Xml.Serialization;

/// <summary>Which disturbing customers come on a day: 1 for yes; Santa 1 brings money, 2 hearts.</summary>
[Serializable]
public class NPCDisturb
{
    [XmlAttribute] public int DeliverMan;
    [XmlAttribute] public int Crying;
    [XmlAttribute] public int Talking;
    [XmlAttribute] public int Sitting;
    [XmlAttribute] public int Kid;
    [XmlAttribute] public int Santa;
}

using System;
using System.Xml.Serialization;

/// <summary>A week of five days: Unlock is the star total that opens it.</summary>
[Serializable]
public class Week
{
    [XmlAttribute] public int Unlock;
}

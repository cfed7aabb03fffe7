using System;
using System.Xml.Serialization;

/// <summary>The range of seconds between two new customers.</summary>
[Serializable]
public class CreateTime
{
    [XmlAttribute] public float Minimum;
    [XmlAttribute] public float Maximum;
}

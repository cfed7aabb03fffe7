using System;
using System.Xml.Serialization;

/// <summary>An in-store item: HasTutorial 1 once its intro dialog was shown.</summary>
[Serializable]
public class StoreAccessories
{
    [XmlAttribute] public string id;
    [XmlAttribute] public int HasItem;
    [XmlAttribute] public int HasTutorial;
}

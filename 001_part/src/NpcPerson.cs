/*
 * One entry of NpcConfig's personConfigList, read by XmlSerializer from the attributes of one XML
 * element. Any attribute the XML leaves out keeps its C# default of zero, and Name is the only
 * string.
 */
using System;
using System.Xml.Serialization;

/// <summary>A customer kind's behaviour: Type is NPCControl.NPCType (0 normal, 1 delivery, 2 disturbing).</summary>
[Serializable]
public class NpcPerson
{
    [XmlAttribute] public string Name;
    [XmlAttribute] public int Type;
    [XmlAttribute] public int AskInfoPercentage;
    [XmlAttribute] public int AskBookPercentage;
    [XmlAttribute] public int LeaveStorePercentage;
    [XmlAttribute] public int BuyBookPercentage;
    [XmlAttribute] public float StartMood;
    [XmlAttribute] public float DecreaseMoodRate;
    [XmlAttribute] public float DecreaseMoodTime;
    [XmlAttribute] public float ReadingTime;
    [XmlAttribute] public float PlayingTime;
    /// <summary>
    /// Seven bonus points, each its own attribute, so the XML must name HappyBonusPoint1 to
    /// HappyBonusPoint7 one by one; a missing one reads as 0.
    /// </summary>
    [XmlAttribute] public int HappyBonusPoint1;
    [XmlAttribute] public int HappyBonusPoint2;
    [XmlAttribute] public int HappyBonusPoint3;
    [XmlAttribute] public int HappyBonusPoint4;
    [XmlAttribute] public int HappyBonusPoint5;
    [XmlAttribute] public int HappyBonusPoint6;
    [XmlAttribute] public int HappyBonusPoint7;
    [XmlAttribute] public int DeliveryBonusPoint;
    [XmlAttribute] public int DisturbBonusPoint;
    /// <summary>
    /// MinMoney and MaxMoney are whole numbers, unlike the float times and rates around them.
    /// </summary>
    [XmlAttribute] public int MinMoney;
    [XmlAttribute] public int MaxMoney;
    [XmlAttribute] public float DisturbingTime;
    [XmlAttribute] public float DisturbTimeRate;
    [XmlAttribute] public int DisturbingRate;
}

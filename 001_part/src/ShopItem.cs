/*
 * One price entry, used by ShopConfig's three lists.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ShopItem
{
    [XmlAttribute] public string id;
    [XmlAttribute] public int Price;
    [XmlAttribute] public int JewelPrice;
}

/*
 * Saved with SaveData; the three counters are plain fields, so XmlSerializer writes them as
 * elements.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ShopProfile
{
    public int myMoney;
    public int myHappy;
    public int myJewel;
    public List<Equipment> equipments = new List<Equipment>();
    public List<StoreAccessories> storeAccessories = new List<StoreAccessories>();
    public List<SpecialItem> specialItem = new List<SpecialItem>();
}

using System;
using System.Collections.Generic;

/// <summary>Prices of clothes, in-store items and special items.</summary>
[Serializable]
public class ShopConfig
{
    public List<ShopItem> shopItems = new List<ShopItem>();
    public List<ShopItem> shopAccessories = new List<ShopItem>();
    public List<ShopItem> specialItems = new List<ShopItem>();
}

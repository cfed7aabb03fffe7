/*
 * Written under the PlayerProfile key by DataManager.SaveData. TutorialManager treats TutorialMenu
 * or TutorialShop equal to 1 as done, and sets it to 1 when its tutorial ends or is skipped.
 */
using System;
using System.Xml.Serialization;

/// <summary>The player's stats (1 plus worn items), level bonuses, level and prompt counters.</summary>
[Serializable]
public class Profile
{
    [XmlAttribute] public int Speed;
    [XmlAttribute] public int Solve;
    [XmlAttribute] public int Serve;
    [XmlAttribute] public int Money;
    [XmlAttribute] public int LevelSpeed;
    [XmlAttribute] public int LevelSolve;
    [XmlAttribute] public int LevelServe;
    [XmlAttribute] public int LevelMoney;
    [XmlAttribute] public int Level;
    [XmlAttribute] public int ShowRateThis;
    [XmlAttribute] public int ShowCheerLogin;
    [XmlAttribute] public int ShowCheerPopUp;
    [XmlAttribute] public int TutorialMenu;
    [XmlAttribute] public int TutorialShop;
    [XmlAttribute] public int CountingLowScore;
}

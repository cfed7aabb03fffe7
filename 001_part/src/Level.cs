using System;
using System.Xml.Serialization;

/// <summary>A day the player has unlocked: Name is its 1-based number.</summary>
[Serializable]
public class Level
{
    [XmlAttribute] public string Name;
    [XmlAttribute] public int Score;
    [XmlAttribute] public int Star;
    [XmlAttribute] public string Unlock;

    public Level()
    {
    }

    public Level(int name, int score, int star, string unlock)
    {
        this.Name = name.ToString();
        this.Score = score;
        this.Star = star;
        this.Unlock = unlock;
    }
}

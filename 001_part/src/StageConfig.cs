using System;
using System.Xml.Serialization;

/// <summary>One day: its length, crowd, tutorial customer, star levels, targets and customers.</summary>
[Serializable]
public class StageConfig
{
    [XmlAttribute] public int Level;
    [XmlAttribute] public float GameTime;
    [XmlAttribute] public int MaximumNPC;
    [XmlAttribute] public string Tutorial = "none";
    public CreateTime createTime = new CreateTime();
    public StarLevel Star = new StarLevel();
    public StageTarget stageTarget = new StageTarget();
    public NPCNormal npcNormal = new NPCNormal();
    public NPCDisturb npcDisturb = new NPCDisturb();
}

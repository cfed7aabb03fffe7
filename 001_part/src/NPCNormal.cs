/*
 * Part of each StageConfig from NpcStageConfig XML; the nine flags bear the names of the nine
 * normal customer prefabs the Day scene builds.
 */
using System;
using System.Xml.Serialization;

/// <summary>Which customer kinds come on a day: 1 for yes.</summary>
[Serializable]
public class NPCNormal
{
    [XmlAttribute] public int Boy;
    [XmlAttribute] public int Girl;
    [XmlAttribute] public int StudentBoy;
    [XmlAttribute] public int StudentGirl;
    [XmlAttribute] public int BusinessMan;
    [XmlAttribute] public int HouseWife;
    [XmlAttribute] public int GrandMa;
    [XmlAttribute] public int UniBoy;
    [XmlAttribute] public int UniGirl;
}

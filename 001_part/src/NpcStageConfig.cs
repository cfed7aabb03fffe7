/*
 * One StageConfig per day, loaded from NpcStageConfig XML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NpcStageConfig
{
    public List<StageConfig> stageLevel = new List<StageConfig>();
}

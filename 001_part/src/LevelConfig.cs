/*
 * Character levels, replaced by DataManager.Fill from LevelConfig XML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelConfig
{
    public List<CharacterLevel> levels = new List<CharacterLevel>();
}

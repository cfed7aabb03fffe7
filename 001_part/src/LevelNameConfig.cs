/*
 * Weeks and days, loaded by DataManager from LevelNameConfig XML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelNameConfig
{
    public List<Week> weeks = new List<Week>();
    public List<LevelName> levelName = new List<LevelName>();
}

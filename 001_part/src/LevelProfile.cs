/*
 * Unlocked days; only DataManager.SaveProfile writes these to PlayerPrefs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelProfile
{
    public List<Level> levelList = new List<Level>();
}

/*
 * TutorialManager reads and writes profile[0], so it must exist.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerProfile
{
    public List<Profile> profile = new List<Profile>();
}

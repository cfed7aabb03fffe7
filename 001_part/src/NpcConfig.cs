/*
 * Customer behaviours, replaced by DataManager.Fill from NpcConfig XML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NpcConfig
{
    public List<NpcPerson> personConfigList = new List<NpcPerson>();
}

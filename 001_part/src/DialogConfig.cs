/*
 * Filled by DataManager.Fill from the DialogConfig resource's XML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DialogConfig
{
    public List<Dialog> dialog = new List<Dialog>();
}

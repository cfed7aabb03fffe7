/*
 * Round-trips an item list through XML: GetXML serializes this object, and Init(xml) deserializes
 * a string into a new instance, then copies its fields onto this one by reflection, so existing
 * references to this object see the loaded items.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime;
using UnityEngine;

[Serializable, XmlRoot("ItemConfig")]
public class ItemConfig
{
    [XmlArray("Items"), XmlArrayItem("Item")] public List<Item> Items;
    public ItemConfig() => Items = new List<Item>();

    public virtual void Init()
    {
    }

    public virtual void Init(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ItemConfig));
        XmlReaderSettings settings = new XmlReaderSettings();
        // With DTDs prohibited, input containing a DOCTYPE throws, and the null resolver leaves
        // external resources unresolved.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        ItemConfig book = (serializer.Deserialize(XmlReader.Create(new StringReader(xml), settings)) as ItemConfig);
        UpdateForType(typeof(ItemConfig), book, this);
    }

    public virtual string GetXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ItemConfig));

        StringWriter sw = new StringWriter();
        serializer.Serialize(sw, this);
        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, ItemConfig source, ItemConfig destination)
    {
        // Each matching field's value is assigned as is, so for Items the destination ends up
        // holding the same list object as the source.
        FieldInfo[] f = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        for (int i = 0; i < f.Length; i++)
            f[i].SetValue(destination, f[i].GetValue(source));
    }
}

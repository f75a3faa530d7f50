/*
 * Loads a property-list style XML file into a string-keyed dictionary. Load clears the contents
 * and walks the first dict element. Parse reads its children in key/value pairs. ParseValue
 * recurses, so nested dict becomes a PList and array becomes a List<object>. Every other element
 * becomes its unescaped inner text as a string, so numbers and booleans stay strings.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PList : Dictionary<string, object>
{
    public PList()
    {
    }

    public PList(string file)
    {
        Load(file);
    }

    public void Load(string file)
    {
        Clear();
        var xml = new XmlParser();
        // If parsing fails, the dictionary is left empty because Clear already ran.
        if (xml != null && xml.Parse(file))
        {
            var rootElement = xml.root;
            var dictElement = rootElement.GetElementsByTagName("dict").Item(0);
            Parse(this, dictElement.ChildNodes);
        }
    }

    private void Parse(PList dict, XmlNodeList elements)
    {
        // Children are taken two at a time as key then value. A repeated key overwrites the
        // earlier entry through the indexer.
        for (var i = 0; i < elements.Count; i += 2)
        {
            var key = elements.Item(i);
            var value = elements.Item(i + 1);

            dict[key.InnerXml] = ParseValue(value);
        }
    }

    private List<object> ParseArray(XmlNodeList elements)
    {
        var list = new List<object>();
        foreach (XmlNode node in elements)
        {
            var val = ParseValue(node);
            list.Add(val);
        }
        return list;
    }

    private object ParseValue(XmlNode val)
    {
        switch (val.Name.ToString())
        {
            case "dict":

                var _dict = new PList();
                Parse(_dict, val.ChildNodes);
                return _dict;
            case "array":
                var _list = ParseArray(val.ChildNodes);
                return _list;

            default:
                return praseXMLValue(val.InnerXml);
        }
       
    }

   
    

    /// <summary>
    /// Order matters: "&lt;R&gt;" is lowercased first, so both cases become a newline. The
    /// double-space pass runs once, so four spaces become two, not one.
    /// </summary>
    public static string praseXMLValue(string value)
    {
        value = value.Replace("&#39;", "'");
        value = value.Replace("&amp;", "&");
        value = value.Replace("&quot;", "\"");
        value = value.Replace("&apos;", "'");
        value = value.Replace("&lt;", "<");
        value = value.Replace("&gt;", ">");
        value = value.Replace("<R>", "<r>");
        value = value.Replace("<r>", "\n");
        value = value.Replace("  "," ");
        return value;
    }
}

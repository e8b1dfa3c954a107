/*
 * Loads award level thresholds from an XML text resource into a static dictionary keyed by phrase
 * name, filled when the surviving instance wakes; a second instance destroys its own object
 * instead. Each "phrase" element's second attribute holds a '|'-separated list of integers.
 * getLevelByName accepts either a stored key, which yields its first value, or a stored key plus a
 * "_b", "_s" or "_g" suffix, which selects index 0, 1 or 2.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

public class CAwardLevelsHolder : MonoBehaviour
{
    private string insrustionName = "AwardLevels";

    public static CAwardLevelsHolder Instance = null;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        fillDictionary();
    }

    /// <summary>
    /// Static, so the data is shared by every instance, and later duplicate keys cannot replace it.
    /// </summary>
    static Dictionary<string, int[]> textDictionary = new Dictionary<string,int[]>();

    void fillDictionary()
    {
        TextAsset textXML = Resources.Load<TextAsset>(insrustionName);
        String textXMLSTring = textXML.text;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;

        Debug.Log(textXMLSTring);

        xmlDoc.LoadXml(textXMLSTring);

        foreach (XmlNode node in xmlDoc.DocumentElement)
        {
            if (node.Name != "phrase")
                continue;
            // The key and values are taken by attribute position, not by attribute name.
            if (node.Attributes.Count < 2)
                continue;

            String key = node.Attributes[0].Value;
            String[] strArr = node.Attributes[1].Value.Split('|');
            int[] values = new int[strArr.Length];
            // int.Parse throws on a non-numeric part, which stops the loading of any later
            // elements.
            for (int i = 0; i < strArr.Length; i++) values[i] = int.Parse(strArr[i]);

            // The first occurrence of a key wins; later duplicates are only logged.
            if (textDictionary.ContainsKey(key))
                Debug.Log("Double Key:" + key);
            else
                textDictionary.Add(key, values);
        }
    }

    public int getLevelByName(string key)
    {
        if (textDictionary.ContainsKey(key))
            return getLevelsByShortName(key)[0];

        // An unknown key with no '_' has no letter to read.
        int ind = key.LastIndexOf('_');
        if (ind < 0)
            return -1;
        // Example: "house_g" gives ind = 5 and s = 'g', key becomes "house", and the result is
        // that entry's levels[2].
        char s = key[ind + 1];
        key = key.Remove(ind, key.Length - ind);

        if (!textDictionary.ContainsKey(key))
            return -1;

        var levels = getLevelsByShortName(key);

        switch (s)
        {
            case 'b': return levels[0];
            case 's': return levels[1];
            case 'g': return levels[2];
            default: return -1;
        }
    }

    public int[] getLevelsByShortName(string key)
    {
        // Unknown keys get an empty array rather than null.
        if (!textDictionary.ContainsKey(key))
            return new int[] { };

        int[] t;
        textDictionary.TryGetValue(key, out t);

        return t;
    }
}

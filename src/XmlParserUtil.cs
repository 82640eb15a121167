/*
 * Flattens an XML file into a Hashtable of lower-cased keys mapped to trimmed string values.
 * LoadXmlFile clears the table, stores the root element's attributes with no prefix, then passes
 * each later non-empty element to ParseXmlTextReader. That method joins element names with
 * underscores into a key path, stores attributes as path_name and text under the path, and
 * recurses into child elements. Hashtable.Add throws on a duplicate key, so a repeated path ends
 * in the catch and a false result, with the entries added so far left in the table.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

class XmlParserUtil
{
    #region Xml Parser
    //Fill AHash with values
    public static bool LoadXmlFile(string AFilename, Hashtable AHashList)
    {
        // Cleared before the existence check, so a missing file returns false with an empty table.
        AHashList.Clear();
        if (File.Exists(AFilename))
        {
            XmlTextReader XmlReader = new XmlTextReader(AFilename);
            // With no resolver, external DTDs and entities are not fetched.
            XmlReader.XmlResolver = null;

            try
            {
                // Advance to the root element; its own name never becomes part of any key.
                while (XmlReader.Read())
                {
                    //Skip XML header
                    if (XmlReader.NodeType == XmlNodeType.Element)
                        break;
                }        
                
                //Add XML header
                if (XmlReader.HasAttributes)
                    ParseXmlAttributes(XmlReader, AHashList, "");

                //Add whole XML content
				while (XmlReader.Read())
				{
					if (XmlReader.NodeType != XmlNodeType.Element)
						continue;

					// Empty top-level elements are skipped entirely, so their attributes are lost,
					// whereas empty nested elements keep theirs.
					if (XmlReader.IsEmptyElement)
						continue;

					bool bRecursive = true;
					// The parser returns true for elements and whitespace and false at an end tag,
					// so this loop consumes the following siblings until the root's closing tag.
					while (bRecursive)
					{
						bRecursive = ParseXmlTextReader(XmlReader, AHashList, "");
						XmlReader.Read();
					}                      
				} 
                
                XmlReader.Close();
            }      
            catch
            {
                XmlReader.Close();
                return false;
            }
            return true;
        }
        return false;
    }
    static void ParseXmlAttributes(XmlTextReader XmlReader, Hashtable AHashList, string APrefix)
    {
        // Example: prefix "a" and attribute x="2" give key "a_x"; with an empty prefix the key is
        // just "x".
        for (int i = 0; i < XmlReader.AttributeCount; i++)
        {
            XmlReader.MoveToAttribute(i);
            if (APrefix != "")
                AHashList.Add((APrefix + "_" + XmlReader.Name).ToLower(), XmlReader.Value);
            else
                AHashList.Add(XmlReader.Name.ToLower(), XmlReader.Value);
        }
        // Returns the reader from the last attribute to the element, so the caller's
        // IsEmptyElement and NodeType checks see the element again.
        XmlReader.MoveToElement();
    }

    //Parse Xml element
    static bool ParseXmlTextReader(XmlTextReader XmlReader, Hashtable AHashList, string APrefix)
    {
        // Returns true to keep the caller reading and false only at an EndElement.
        if (XmlReader.NodeType == XmlNodeType.Whitespace)
            return true;

        // Example: for <a x="2"><b>t</b></a> under the root this yields a_x=2 and a_b=t.
        string sPrefix = APrefix;
        if (sPrefix != "")
            sPrefix = sPrefix + "_" + XmlReader.Name;
        else
            sPrefix = XmlReader.Name;

        if (XmlReader.HasAttributes)
        {
            ParseXmlAttributes(XmlReader, AHashList, sPrefix);
        }

        if (XmlReader.IsEmptyElement)
            return true;

        bool bRecursive = true;
        switch (XmlReader.NodeType)
        {
            case XmlNodeType.Element:
                while (true)
                {
                    // ReadString collects text until the next markup: a child start tag, handled
                    // by the recursion below, or this element's end tag, which ends the loop; text
                    // split around children reuses the same key, so a second non-empty piece
                    // throws.
                    string sValue = XmlReader.ReadString().Trim();
                    if(sValue != "")
                        AHashList.Add(sPrefix.ToLower(), sValue);
                    if (XmlReader.NodeType == XmlNodeType.EndElement)
                        break;

                    bool bLoop = true;
                    while (bLoop)
                    {
                        // Each handled child is followed by Read to move on; the loop stops when
                        // the recursion reaches this element's end tag.
                        if (ParseXmlTextReader(XmlReader, AHashList, sPrefix))
                            XmlReader.Read();
                        else
                            bLoop = false;
                    }
                }
                break;

            case XmlNodeType.Text:
                string sText = XmlReader.ReadString().Trim();
                // Text is stored under the parent path APrefix, not sPrefix.
                if (sText != "")
                    AHashList.Add(APrefix.ToLower(), sText);
                break;

            case XmlNodeType.Whitespace:
                break;

            case XmlNodeType.EndElement:
                bRecursive = false;
                break;

            case XmlNodeType.Attribute:
                break;

            case XmlNodeType.SignificantWhitespace:
                break;
        }        
        return bRecursive;
    }

    #endregion Xml Parser
}

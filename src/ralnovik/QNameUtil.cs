/*
 * Builds and parses qualified names written as "{namespace}localName".
 */
using System;
using System.Xml;

namespace ralnovik
{
    public class QNameUtil
    {
        public static XmlQualifiedName parse(string valueTxt)
        {
            if (valueTxt.StartsWith("{"))
            {
                // Both braces become "###" and the split is per '#' character, so "{urn:a}b"
                // yields ["","","","urn:a","","","b"]: index 3 is the namespace and index 6 the
                // local name. Any '#' in the text shifts these indices.
                String [] tmp = valueTxt.Replace("{", "###").Replace("}", "###").Split("###".ToCharArray());
                return new XmlQualifiedName(tmp[6], tmp[3]);
            }
            return new XmlQualifiedName(valueTxt);
        }

        public static string collab(String localName)
        {
            return "{http://fr.ixvitor.evremex/collaborative-model}" + localName;
        }

        public static string core(String localName)
        {
            return "{http://fr.ixvitor.evremex/core-model}" + localName;
        }
    }
}

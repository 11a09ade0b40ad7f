/*
 * Loads a plist XML file from the title container into a string-keyed dictionary. Load parses the
 * whole document first, then clears old entries and lets Fill walk the root dict. ReadValue turns
 * each value element into a nested PList, bool, int, float or string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SpriteReader
{
    /// <summary>
    /// A property-list dictionary as sprite-sheet XML files store it: keys map to nested dicts
    /// (PList), strings, true/false, integers and reals.
    /// </summary>
    public class PList : Dictionary<string, object>
    {
        /// <summary>Reads the plist file from the title folder into this dictionary.</summary>
        public void Load(string file)
        {
            XDocument document;
            using (var stream = TitleContainer.OpenStream(file))
            {
                document = XDocument.Load(stream);
            }
            // Clear runs only after the stream opened and parsed, so a failure there leaves the
            // old entries in place.
            Clear();
            Fill(this, document.Root.Element("dict"));
        }

        private static void Fill(PList dict, XElement element)
        {
            var children = element.Elements().ToList();
            // Children alternate key then value. With 5 children, the pairs are (0,1) and (2,3),
            // and the lone key at 4 is skipped. A repeated key keeps its last value.
            for (int i = 0; i + 1 < children.Count; i += 2)
            {
                dict[children[i].Value] = ReadValue(children[i + 1]);
            }
        }

        private static object ReadValue(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    var dict = new PList();
                    Fill(dict, element);
                    return dict;
                case "true":
                    return true;
                case "false":
                    return false;
                case "integer":
                    return int.Parse(element.Value, CultureInfo.InvariantCulture);
                case "real":
                    // Invariant culture makes "1.5" parse the same under any UI culture.
                    return float.Parse(element.Value, CultureInfo.InvariantCulture);
                default:
                    // Other elements, such as string or date, give their text.
                    return element.Value;
            }
        }
    }
}

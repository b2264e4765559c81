/*
 * One element of a document read by XMLReader: its tag name, its attributes and its child
 * elements, in document order (text, comments and declarations are not kept). The attribute
 * getters read numbers with the invariant culture; GetAttributeAsString gives null for an
 * attribute that is not there.
 */
using System.Collections.Generic;
using System.Globalization;

namespace SBS.XML
{
	public class XMLNode
	{
		public string tagName;
		public List<XMLNode> children = new List<XMLNode>();
		public Dictionary<string, string> attributes = new Dictionary<string, string>();

		public bool HasAttribute(string strName)
		{
			return attributes.ContainsKey(strName);
		}

		public string GetAttributeAsString(string strName)
		{
			string strValue;
			if (attributes.TryGetValue(strName, out strValue))
			{
				return strValue;
			}
			return null;
		}

		public int GetAttributeAsInt(string strName)
		{
			return int.Parse(GetAttributeAsString(strName), CultureInfo.InvariantCulture);
		}

		public int GetAttributeAsInt(string strName, int iDefault)
		{
			int iValue;
			if (HasAttribute(strName) && int.TryParse(attributes[strName], NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
			{
				return iValue;
			}
			return iDefault;
		}

		public float GetAttributeAsFloat(string strName)
		{
			return float.Parse(GetAttributeAsString(strName), CultureInfo.InvariantCulture);
		}
	}
}

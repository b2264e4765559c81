/*
 * Parses XML text with System.Xml into a tree of XMLNode. read returns a document node whose
 * children are the top-level elements, so children[0] is the root element.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SBS.XML
{
	public class XMLReader
	{
		public XMLNode read(string strXml)
		{
			XMLNode kDocument = new XMLNode();
			XMLNode kCurrent = kDocument;
			Stack<XMLNode> kParents = new Stack<XMLNode>();

			XmlReaderSettings kSettings = new XmlReaderSettings();
			kSettings.IgnoreComments = true;
			kSettings.IgnoreWhitespace = true;
			kSettings.IgnoreProcessingInstructions = true;
			using (XmlReader kReader = XmlReader.Create(new StringReader(strXml), kSettings))
			{
				while (kReader.Read())
				{
					if (kReader.NodeType == XmlNodeType.Element)
					{
						XMLNode kNode = new XMLNode();
						kNode.tagName = kReader.Name;
						bool bEmpty = kReader.IsEmptyElement;
						while (kReader.MoveToNextAttribute())
						{
							kNode.attributes[kReader.Name] = kReader.Value;
						}
						kCurrent.children.Add(kNode);
						if (!bEmpty)
						{
							kParents.Push(kCurrent);
							kCurrent = kNode;
						}
					}
					else if (kReader.NodeType == XmlNodeType.EndElement)
					{
						kCurrent = kParents.Pop();
					}
				}
			}
			return kDocument;
		}
	}
}

using System.Collections.Generic;
using System.Xml.Linq;

namespace XmlTool
{
	/// <summary>
	/// One element of an XML document: its name and its child elements.
	/// </summary>
	public class XmlNode
	{
		public string m_Name;
		public List<XmlNode> m_Children = new List<XmlNode>();

		public XmlNode(string i_Name)
		{
			m_Name = i_Name;
		}

		/// <summary>
		/// The root element of an XML text; throws when the text is not well-formed.
		/// </summary>
		public static XmlNode Parse(string i_Xml)
		{
			return FromElement(XElement.Parse(i_Xml));
		}

		private static XmlNode FromElement(XElement i_Element)
		{
			XmlNode node = new XmlNode(i_Element.Name.LocalName);
			foreach (XElement child in i_Element.Elements())
			{
				node.m_Children.Add(FromElement(child));
			}
			return node;
		}

		/// <summary>
		/// The first child element of that name, or null.
		/// </summary>
		public XmlNode GetChild(string i_Name)
		{
			foreach (XmlNode child in m_Children)
			{
				if (child.m_Name == i_Name)
				{
					return child;
				}
			}
			return null;
		}
	}
}

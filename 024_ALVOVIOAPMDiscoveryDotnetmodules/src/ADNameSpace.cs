/*
 * Holds one namespace name and the simple names of its classes, and writes them as a namespace
 * element with one class child per name.
 */
using System;
using System.Collections;
using System.Xml;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	public class ADNamespace
	{
		private string m_namespace;
		private ArrayList m_classes=new ArrayList();

		public ADNamespace(string nameSpace)
		{
			this.m_namespace=nameSpace;
		}	

		public void writeToXml(XmlWriter writer)
		{
			writer.WriteStartElement(Consts.XML_ELEMENT_NAME_NAMESPACE);
			writer.WriteAttributeString(Consts.XML_NAME_ATTRIBUTE,m_namespace);
			
			// Sorts the stored list in place, so classes come out alphabetically.
			m_classes.Sort();

			foreach(string aClass in m_classes)
				writer.WriteElementString(Consts.XML_ELEMENT_NAME_CLASS, aClass);

			writer.WriteEndElement();
		}

		public string Name
		{
			get{ return m_namespace;}
			set{ m_namespace = value;}
		}

		public ArrayList Classes
		{
			get{ return m_classes;}
			set{ m_classes =value;}
		}
	}
}

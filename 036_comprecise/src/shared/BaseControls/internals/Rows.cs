using System;
using System.Collections;
using System.Xml;

namespace com.precise.shared.BaseControls.internals
{
	/// <summary>
	/// The rows of a server response (rowset/row elements, as PreciseTable reads them), each one a
	/// Row of its column values, in document order.
	/// </summary>
	public class Rows
	{
		private ArrayList m_rows = new ArrayList();

		public Rows(XmlNode xml)
		{
			XmlNode rowset = xml.SelectSingleNode(".//rowset");
			if (rowset == null)
			{
				return; // no rows
			}
			foreach (XmlNode row in rowset.SelectNodes("row"))
			{
				m_rows.Add(new Row(row));
			}
		}

		public ArrayList getRows()
		{
			return m_rows;
		}

		public String getValue(int index, String name)
		{
			return ((Row)m_rows[index]).getValue(name);
		}
	}
}

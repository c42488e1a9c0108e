using System;
using System.Text;
using System.Xml;

namespace com.precise.shared.progressRequest.clsRequestFiles
{
    /// <summary>
    /// A file that the process server asks for (a "file" element of a files-sizes or
    /// files-transfers user action): its name, the CD version it comes from, the folder on this
    /// machine that holds it, its size (-1 until found) and the share of the progress it counts
    /// for (its "file-progress" child, else its size).
    /// </summary>
    public class FileInfo
    {
        private string m_fileName;
        private string m_clientCd;
        private string m_cdVersion;
        private long m_fileSize = -1;
        private long m_fileProgress = -1;

        public FileInfo(XmlNode fileNode, string distributionPath)
        {
            m_fileName = GetChildText(fileNode, "file-name");
            m_cdVersion = GetChildText(fileNode, "cd-version");
            m_clientCd = GetChildText(fileNode, "client-cd");
            if (m_clientCd == "")
            {
                m_clientCd = distributionPath;
            }
            string progress = GetChildText(fileNode, "file-progress");
            if (progress != "")
            {
                m_fileProgress = long.Parse(progress);
            }
        }

        public string FileName
        {
            get { return m_fileName; }
        }

        public string CdVersion
        {
            get { return m_cdVersion; }
        }

        public string ClientCd
        {
            get { return m_clientCd; }
            set { m_clientCd = value; }
        }

        public long FileSize
        {
            get { return m_fileSize; }
            set { m_fileSize = value; }
        }

        public long FileProgress
        {
            get { return m_fileProgress != -1 ? m_fileProgress : m_fileSize; }
        }

        /// <summary>
        /// The file as the files-sizes request reports it.
        /// </summary>
        public string toXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<file>");
            sb.Append("<file-name><![CDATA[").Append(m_fileName).Append("]]></file-name>");
            sb.Append("<client-cd><![CDATA[").Append(m_clientCd).Append("]]></client-cd>");
            sb.Append("<file-size>").Append(m_fileSize).Append("</file-size>");
            sb.Append("</file>");
            return sb.ToString();
        }

        private static string GetChildText(XmlNode node, string childName)
        {
            XmlNode child = node.SelectSingleNode(childName);
            return child == null ? "" : child.InnerText;
        }
    }
}

/*
 * Decides whether a file name passes a list of substring filters separated by '|'. The list is
 * split once, when the filter string is given to the constructor or the property. IsInFilter then
 * lowers both sides with clsUtils.lower and accepts the name if it contains any entry.
 */
using System;

using com.precise.shared.utils;

namespace com.precise.shared.I3NetworkBrowserControl
{
    public class Filter
    {
        private const string FILTER_DELIMITER = "|";

        string[] m_arrFilterList = null;
        string m_sFilterString = "";
        public Filter()
        {
        }

        public Filter(string sFilterString)
        {
            m_sFilterString = sFilterString;

            if (m_sFilterString.Length == 0)
                return;

            m_arrFilterList = m_sFilterString.Split(FILTER_DELIMITER.ToCharArray());
        } // Filter

        ~Filter()
        {
        }

        public bool IsInFilter(string sFileName)
        {
            // A filter made with the parameterless constructor or from an empty string keeps a
            // null list, so this test fails and the else branch accepts every name.
            if (m_arrFilterList != null && m_arrFilterList.Length > 0) 
            {
                for (int i = 0; i < m_arrFilterList.Length; i++)
                {
                    string sFilter = clsUtils.lower(m_arrFilterList[i]);
                    if (clsUtils.lower(sFileName).Contains(sFilter))
                        return true;
                } // for
            } // if
            else
                return true;
            return false;
        } // IsInFilter

        public string sFilterString
        {
            get { return m_sFilterString; }
            set 
            { 
                m_sFilterString = value;
                // Setting an empty string here gives one empty entry, and every name contains it,
                // so every name passes in this case as well.
                m_arrFilterList = m_sFilterString.Split(FILTER_DELIMITER.ToCharArray());
            }
        }
    } // class Filter
} // namespace

/*
 * Wraps a string that may be null and adds null-tolerant comparison and emptiness checks.
 */
using System;

namespace com.precise.shared.Shared
{
    public class EnhancedString
    {
        private string m_string;

        public EnhancedString(string data)
        {
            m_string = data;
        }

        public bool EqualsIncludingNull(string another)
        {
            // Two nulls are equal and null never equals a string. Otherwise String.Equals compares
            // ordinally and case-sensitively.
            if (m_string == null && another == null) return true;
            if (m_string == null || another == null) return false;
            return m_string.Equals(another);
        }

        public bool IsEmptyOrNull()
        {
            if (m_string == null) return true;
            // A string of only whitespace counts as empty; for example, "  " returns true.
            if (m_string.Trim().Length == 0) return true;
            return false;
        }

        public string ToUpper()
        {
            return com.precise.shared.utils.clsUtils.upper(m_string);
        }
    }
}

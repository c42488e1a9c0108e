using System;

namespace com.precise.shared.BaseControls.Table
{
	/// <summary>
	/// Compare a string with a pattern.
	/// 
	/// Matches SQL LIKE parameter
	/// <ul><li>'_' (underscore) matches any one character.</li>
	/// <li>'%' (percent) matches zero or more characters.</li></ul>
	/// 
	/// Example usage <tt>Like like = new Like( "l%r", '\\', false );
	///                   like.compare( "liner" ) => true;
	///                   like.compare( "liquid" ) => false;</tt>
	/// 
	/// The pattern to be tested must be specified on construction. Thereafter
	/// the class can be used repeatedly to test many strings. The same instance
	/// may be shared between threads.
	/// 
	/// There is one exception to the match pattern rule. Placing the escape
	/// character immediately before a character causes the literal interpretation
	/// of that character in the match pattern.
	/// 
	/// For example with a backslash as escape character, in the pattern
	/// <tt>A_C%</tt> the '_' has a special meaning but in the pattern
	/// <tt>A\_C%</tt> it does not.
	/// </summary>
	public class Like
	{
        #region Class vairables
        /// <summary>
        /// Token kinds stored per pattern position in m_iType: literal character, single-character
        /// wildcard, and group wildcard.
        /// </summary>
        private const int MATOC = 0;
        private const int MATOS = 1;
        private const int MATOG = 2;

        private char[] m_cLike;
        private int[] m_iType;
        private int m_iLen;
        private bool m_bIgnoreCase = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the matcher for the given pattern.
        /// </summary>
        /// <param name="s">match string to test against strings with LIKE</param>
        /// <param name="escape">the escape character used to escape special
        /// characters in the match string</param>
        /// <param name="ignorecase">compare without regard to case</param>
		public Like(string s, char escape, bool ignorecase)
		{

          // Upper-casing here and again in compare keeps the pattern and the input in the same
          // case.
          if ( ignorecase )
          {
              s = s.ToUpper();
          }
           normalize( s, true, escape );
           m_bIgnoreCase = ignorecase;
		}
        #endregion

        #region public methods
        /// <summary>
        /// Returns whether or not the string matches the match pattern
        /// passed into the constructor. As previously described, the
        /// match pattern uses the underscore to match any single character
        /// and the percent sign to match any characters or lack thereof.
        /// </summary>
		public bool compare( string s )
        {
            // A null input matches only an empty pattern.
            if (s == null)
                return m_iLen == 0;

            if ( m_bIgnoreCase )
            {
                s = s.ToUpper();
            }
            return compareAt( s, 0, 0, s.Length );
		}

        private bool compareAt(string s, int i, int j, int jLen)
        {
          for ( ; i < m_iLen; i++ )
		  {
		     switch ( m_iType[i] )
			 {
			    case MATOC: //Match Operator Character - literal comparison
                    if (j >= jLen || m_cLike[i] != s[j++])
                      return false;
			      break;
			    case MATOS: //Match Operator Single - a '_'
			      if ( ! (j++ < jLen) )
			        return false;
			      break;
			    case MATOG: //Match Operator Group - a '%'
			      // After a '%' the next token is examined. A trailing '%' accepts any remainder
			      // of s.
			      if ( ! ((i = i + 1) < m_iLen) ) //... % at end of pattern
			        return true;
			      while ( j < jLen )
			      {
			        // A candidate position is tried only when its character equals the next
			        // pattern character. The recursion then starts on that token, and backtracking
			        // follows by advancing j.
			        if ( m_cLike[i] == s[j] && compareAt( s, i, j, jLen ) )
			          return true;
			        j++;
			      }
			      return false;
			 }
		  }
		  
		  // A match requires both the pattern and s to be fully consumed. For example "l_" against
		  // "lin" fails here.
		  if ( ! (j == jLen) )  // used all of s then pattern exhausted
		    return false;
		
		  return true;
		}
        #endregion

        #region Private methods
        /// <summary>
        /// Compiles the pattern into parallel arrays, where m_iLen counts the kept tokens and can
        /// be shorter than the input once escapes and repeated percents are dropped. A null pattern
        /// leaves m_iLen at 0, so only a null or empty string matches.
        /// </summary>
        private void normalize(string s, bool b, char e)
        {
            if (s == null)
                return;
            //  translate constant escape into all types
            m_iLen = 0;
            int x = s.Length;
            m_cLike = new char[x];
            m_iType = new int[x];
            bool doEscape = false;
            bool multi = false;

            for (int i = 0; i < x; i++)
            {
                char c = s[i];
                if (!doEscape)
                {
                    if (b && (c == e))
                    {
                        doEscape = true;
                        continue;
                    }
                    else
                        if (c == '_')
                        {
                            m_iType[m_iLen] = MATOS;
                        }
                        else
                            if ( c == '%' )
                            {
                                // Consecutive '%' collapse into one, because "a%%b" matches
                                // exactly what "a%b" matches and the recursion has fewer branches.
                                if ( multi )
                                  continue;
                                multi = true;
                                m_iType[m_iLen] = MATOG;
                            }
                            else
                                multi = false;
                }
                else
                {
                    // An escaped character is always stored as a literal, even '_' or '%', and it
                    // ends any run of percents.
                    multi = false;
                    doEscape = false;
                }
                m_cLike[m_iLen++] = c;
            }
            // special case for %_ -> _%
            for (int i = 0; i < (m_iLen - 1); i++)
            {
                // Swapping "%_" into "_%" keeps the same matches and gives the group token a
                // literal or end after it, which compareAt's lookahead needs. For example "%_x"
                // becomes "_%x".
                if ((m_iType[i] == MATOG) && (m_iType[i + 1] == MATOS))
                {
                    m_iType[i] = MATOS;
                    m_iType[i + 1] = MATOG;
                }
            }
        }
        #endregion
    }
}

/*
 * A mutable pair of two values with value equality. Equals compares each member with
 * Object.Equals, so two null members count as equal. GetHashCode adds the members' hash codes and
 * skips a null second member. Clone makes a new pair holding the same member values.
 */
using System;

namespace com.precise.shared.ad_installer_toolkit
{
    partial class Pair<T, U> : ICloneable, IEquatable<Pair<T, U>>
    {
        public T First
        {
            get { return m_first; }
            set { m_first = value; }
        }
        
        public U Second
        {
            get { return m_second; }
            set { m_second = value; }
        }

        public Pair()
        {
        }

        public Pair( T first, U second )
        {
            m_first = first;
            m_second = second;
        }

        public object Clone()
        {
            return new Pair<T, U>( m_first, m_second );
        }

        public override string ToString()
        {
            return String.Format( "{0} => {1}", m_first, m_second );
        }

        public override int GetHashCode()
        {
            // The sum ignores order. For example, int pairs (2, 3) and (3, 2) both hash to 5, yet
            // they are not Equal.
            if ( m_second == null )
                return m_first.GetHashCode();
            else
                return m_first.GetHashCode() + m_second.GetHashCode();
        }

        public override bool Equals( object obj )
        {
            // A null argument, or an object of another type, becomes null after the cast, so the
            // typed Equals returns false.
            Pair<T, U> pair = obj as Pair<T, U>;
            return Equals( pair );
        }

        public bool Equals( Pair<T, U> other )
        {
            if ( other == null )
                return false;
            return Object.Equals( m_first, other.m_first ) && Object.Equals( m_second, other.m_second );
        }

        T m_first;
        U m_second;
    }
}

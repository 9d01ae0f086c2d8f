/*
 * Defines the 48-character record type and two ways of ordering it. recEntry splits its string
 * into a 24-character name and a 24-character number and orders records by case-insensitive
 * ordinal comparison. t9iComparer instead maps each of the first 24 characters through a 256-entry
 * table and falls back to the full case-insensitive comparison when all mapped characters match.
 */
using System;

namespace pedit
{
    /// <summary>
    /// class recEntry
    /// </summary>
    class recEntry : IComparable
    {
        /// <summary>
        /// Holds exactly 48 characters after construction, with the name in columns 0 to 23 and the
        /// number in 24 to 47; the Value setter stores any string unchanged.
        /// </summary>
        private string m_entry;

        public recEntry(string p_entry)
        {
            // Shorter input is padded with spaces and longer input is cut, so a 50-character
            // string keeps its first 48.
            int len = p_entry.Length;
            if (len == 48)
            {
                m_entry = p_entry;
            }
            else if (len < 48)
            {
                m_entry = p_entry.PadRight(48);
            }
            else
            {
                m_entry = p_entry.Substring(0, 48);
            }
        }

        public virtual int CompareTo(Object obj)
        {
            // Only an exact recEntry is accepted, not a derived type, and the text to compare
            // comes from obj.ToString(), which returns the stored entry.
            if (obj.GetType() != typeof(recEntry))
            {
                throw new ArgumentException("object is not a recEntry");
            }

            return String.Compare(m_entry, obj.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    
        public string Value
        {
            get { return m_entry; }
            set { m_entry = value; }
        }

        /// <summary>
        /// returns name
        /// </summary>
        public string Name
        {
            get { return m_entry.Substring(0, 24); }
        }

        /// <summary>
        /// returns number
        /// </summary>
        public string Number
        {
            get { return m_entry.Substring(24, 24); }
        }

        public override string ToString()
        {
            return m_entry;
        }
    } // class recEntry




    /// <summary>
    /// class t9Comparer
    /// </summary>
    class t9iComparer : System.Collections.IComparer
    {
        private char[] trans;

        public t9iComparer()
        {
            int length4;
            int i;

            // Each character of a maps to the character at the same position in b, and every other
            // table slot keeps (char)49.
            string a = " 012AaBbCc3DdEeFf4GgHhIi5JjKkLl6MmNnOo7PpQqRrSs8TtUuVv9WwXxYyZz";

            string b = "001222222233333334444444555555566666667777777778888888999999999";

            this.trans = new char[256];
            for (i = 0; i < 256; ++i)
            {
                this.trans[i] = (char)49;
            }

            length4 = a.Length;
            for (i = 0; i < length4; ++i)
            {
                this.trans[(int)a[i]] = b[i];
            }
        }

        int System.Collections.IComparer.Compare(Object p_x, Object p_y)
        {
            int i;
            char a;
            char b;

            recEntry woerter1 = p_x as recEntry;
            if (woerter1 == null)
            {
                throw new ArgumentException("Object is not a recEntry");
            }

            string s1 = woerter1.Value;

            recEntry woerter2 = p_y as recEntry;
            if (woerter2 == null)
            {
                throw new ArgumentException("Object is not a recEntry");
            }

            string s2 = woerter2.Value;

            for (i = 0; i < 24; ++i)
            {
                // Each character is reduced modulo 256 to index the table, only the first 24
                // columns (the name) are compared this way, and the first mapped character that
                // differs decides.
                char i1 = (char)(s1[i] % 256);
                char i2 = (char)(s2[i] % 256);
                b = this.trans[i1];
                a = this.trans[i2];
                if (b > a)
                {
                    return 1;
                }

                if (b < a)
                {
                    return -1;
                }
            }

            // When the mapped names are equal, the whole 48-character values decide, compared
            // ordinally and ignoring case.
            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }
        
    } // class t9Comparer


} // namespace pedit

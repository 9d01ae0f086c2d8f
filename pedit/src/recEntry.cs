/*
 * Defines the 48-character record used by the model. Its first 24 characters form the name and the
 * last 24 the number, and records are ordered ordinally, ignoring case, over all 48. t9iComparer
 * gives a second order: it first compares the name column character by character through a
 * translation table, and falls back to the full comparison on a tie.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace pedit
{
    internal class recEntry : IComparable
    {
        private String m_entry;

        public recEntry(String p_entry)
        {
            int entryLen = p_entry.Length;

            // Normalises any input to 48 characters: shorter strings are padded with spaces and
            // longer ones are cut.
            if (entryLen == 48)
            {
                m_entry = p_entry;
            }
            else if (entryLen < 48)
            {
                m_entry = p_entry.PadRight(48);
            }
            else
            {
                m_entry = p_entry.Substring(0, 48);
            }
        }

        public virtual int CompareTo(object obj)
        {
            // Only an exact recEntry is accepted; a subclass is rejected as well.
            if (obj.GetType() != typeof(recEntry))
            {
                throw (new ArgumentException("object is not a recEntry"));
            }

            return (String.Compare(m_entry, obj.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public String Value
        {
            get { return m_entry; }

            // The setter stores the string as given. Name and Number read up to index 48, which
            // throws for a shorter value.
            set { m_entry = value; }
        }

        public String Name
        {
            get { return m_entry.Substring(0, 24); }
        }

        public String Number
        {
            get { return m_entry.Substring(24, 24); }
        }

        public override string ToString()
        {
            return (m_entry);
        }
    }

    internal class t9iComparer : IComparer
    {
        private char[] trans;

        public t9iComparer()
        {
            int i;
            String tleft = " 012AaBbCc3DdEeFf4GgHhIi5JjKkLl6MmNnOo7PpQqRrSs8TtUuVv9WwXxYyZz";
            String tright = "001222222233333334444444555555566666667777777778888888999999999";

            trans = new char[256];

            int loop = 0;

            do
            {
                // Characters not listed in tleft sort as '1'.
                trans[loop] = '1';
                loop++;
            } while (loop < 256);

            int len = tleft.Length;
            i = 0;

            if (0 < len)
            {
                do
                {
                    // Each tleft character maps to the tright character at the same position, e.g.
                    // ' ' to '0', '1' to '1', and 'A' or 'a' to '2'.
                    trans[tleft[i]] = tright[i];
                    i++;
                } while (i < len);
            }
        }

        // --------------------------------------------------------

        int IComparer.Compare(Object p_x, Object p_y)
        {
            String tmpstr1;
            String tmpstr2;

            recEntry tmpRecEntry1 = p_x as recEntry;

            if (tmpRecEntry1 == null)
            {
                throw (new ArgumentException("Object is not a recEntry"));
            }

            tmpstr1 = tmpRecEntry1.Value;

            var tmpRecEntry2 = p_y as recEntry;

            if (tmpRecEntry2 == null)
            {
                throw (new ArgumentException("Object is not a recEntry"));
            }

            tmpstr2 = tmpRecEntry2.Value;

            int loop = 0;
            do
            {
                // Codes above 255 wrap around the table: U+0141 reads entry 0x41, 'A', and sorts
                // as '2'.
                char printchar_1 = trans[tmpstr1[loop] % 256];
                char printchar_2 = trans[tmpstr2[loop] % 256];

                if (printchar_1 > printchar_2)
                {
                    return (1);
                }
                if (printchar_1 < printchar_2)
                {
                    return (-1);
                }
                loop++;
            } while (loop < 24);

            // Names that are equal after translation are ordered by the full 48-character ordinal
            // comparison, ignoring case.
            return (String.Compare(tmpstr1, tmpstr2, StringComparison.OrdinalIgnoreCase));
        }
    }
}

/*
 * Keeps an in-memory list of fixed-width records, each 24 characters of name followed by 24 of
 * number held in recEntry objects, and a newest-first list of deleted record strings. buildEntry
 * checks and formats user input into a 48-character record, reporting conversions, truncation and
 * empty fields through p_queryRes. insertEntry, deleteEntry and sort change the list and set the
 * change flag that saveNeeded reports. find and contains binary-search the list, so they depend on
 * it being in the order sort produces. saveAll writes the files only after saveNam succeeds, and
 * reset clears everything for a new file.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace pedit
{
    /// <summary>
    /// class model
    /// </summary>
    internal partial class model
    {
        /// <summary>
        /// Source of the localized message templates that buildEntry, insertEntry and deleteEntry
        /// fill in with String.Format.
        /// </summary>
        private ResMan m_rm;
        private Translate m_translate;

        /// <summary>
        /// file name of .nam file
        /// </summary>
        private string m_filename;
        /// <summary>
        /// suffix of opened file
        /// </summary>
        private suffix m_filesuffix;
        private bool m_imported; // false=file is of type .nam
        
        /// <summary>
        /// Entries as recEntry objects; find and contains rely on it being in recEntry.CompareTo
        /// order, which sort establishes.
        /// </summary>
        private ArrayList m_name_rnr;
        /// <summary>
        /// Kept equal to the list count by hand: insertEntry and deleteEntry change both, and every
        /// size check and loop reads this counter instead of Count.
        /// </summary>
        private int m_name_rnr_size;
        /// <summary>
        /// Set by every list edit and by sort; saveNeeded reports it, and setting Imported to true
        /// clears it.
        /// </summary>
        private bool m_name_rnr_changed;

        /// <summary>
        /// Holds the 48-character strings of removed entries, newest at index 0, as copyToDeleted
        /// arranges them.
        /// </summary>
        private ArrayList m_deleted;
        private bool m_deleted_changed;

        /// <summary>
        /// Both formats build to {0,-24:s}, which left-aligns the argument and pads it with spaces
        /// to at least 24 characters; the s specifier has no effect on a string argument.
        /// </summary>
        private static string s_format_name = String.Format("{0}0,-{1}:s{2}", "{", 24, "}");
        private static string s_format_number = String.Format("{0}0,-{1}:s{2}", "{", 24, "}");


        /// <summary>
        /// constructor
        /// </summary>
        public model(ResMan p_rm, Translate p_translate)
        {
            m_rm = p_rm;
            m_translate = p_translate;
            m_filename = null;
            m_filesuffix = suffix.NAM;
            m_imported = false;
            m_valid_fct_col1 = 0;
            m_valid_fct_col2 = 0;

            m_name_rnr = null;
            m_name_rnr_size = 0;
            m_name_rnr_changed = false;
            m_deleted = null;
            m_deleted_changed = false;

            // reset is what creates both lists and sets the per-file state, so the null
            // assignments above are replaced at once.
            reset();
        } // constructor


        public string Filename { get { return m_filename; } }

        public suffix Filesuffix { get { return m_filesuffix; } }


        public bool Imported
        {
            get { return m_imported; }
            // Marking the data as imported clears the unsaved-changes flag, so saveNeeded returns
            // false until the next edit; setting false leaves the flag as it is.
            set
            {
                m_imported = value;
                if (value)
                {
                    m_name_rnr_changed = false;
                }
            }
        } // Imported

        

        /// <summary>
        /// method reset
        /// </summary>
        public void reset()
        {
            m_filename = null;
            m_filesuffix = suffix.NAM;
            m_imported = false;
            m_valid_fct_col1 = 0;
            m_valid_fct_col2 = 0;

            // Fresh lists discard all entries and deleted strings; the capacity of 100 only
            // presizes the lists and is not a limit.
            m_name_rnr = new ArrayList(100);
            m_name_rnr_size = 0;
            m_name_rnr_changed = false;
            m_deleted = new ArrayList(100);
            m_deleted_changed = false;
        } // reset()


        public bool read()
        {
            // The cast to Encoding selects the overload that takes an encoding and passes it null.
            return read((Encoding)null);
        }


        /// <summary>
        /// method saveAll
        /// </summary>
        /// <param name="p_saveT9i_required">true=save *.t9i file</param>
        public bool saveAll(bool p_saveT9i_required)
        {
            // The other files are written only when saveNam returns true, and the result reflects
            // saveNam alone, because the outcomes of saveRnr and saveT9i are not checked.
            if (saveNam())
            {
                saveRnr(null);
                if (p_saveT9i_required)
                {
                    saveT9i();
                }

                return true;
            }

            return false;
        } // saveAll()
        

        /// <summary>
        /// method getSize
        /// </summary>
        public int getSize()
        {
            return m_name_rnr_size;
        } // getSize()


        /// <summary>
        /// method getName
        /// </summary>
        public string getName(int p_row)
        {
            recEntry woerter = (recEntry)m_name_rnr[p_row];
            // Only the trailing padding spaces are removed and leading spaces stay; p_row must lie
            // inside the list or ArrayList throws.
            return woerter.Name.TrimEnd(new char[] { ' ' });
        } // getName()


        /// <summary>
        /// method getNumber
        /// </summary>
        public string getNumber(int p_row)
        {
            recEntry woerter = (recEntry)m_name_rnr[p_row];
            return woerter.Number.TrimEnd(new char[] { ' ' });
        } // getNumber()


        /// <summary>
        /// method getDeleted
        /// </summary>
        public ArrayList getDeleted()
        {
            // Returns the live list, so a caller's changes affect this model without setting
            // m_deleted_changed.
            return m_deleted;
        } // getDeleted()


        /// <summary>
        /// method getDeletedChanged
        /// </summary>
        public bool getDeletedChanged()
        {
            return m_deleted_changed;
        } // getDeletedChanged()


        /// <summary>
        /// method resetDeletedChanged
        /// </summary>
        public void resetDeletedChanged()
        {
            m_deleted_changed = false;
        } // resetDeletedChanged()


        /// <summary>
        /// method buildEntry
        /// </summary>
        public string buildEntry(
            string p_name,
            string p_number,
            int p_row,
            out queryResult p_queryRes,
            out bool p_changed)
        {
            // Builds the 48-character record with the name in the first 24 columns and the number
            // in the last 24. Every message raised sets p_changed; after a warning, processing
            // continues only if the value stored in p_queryRes is 0, while an empty name or number
            // always returns null.
            StringBuilder woerter = new StringBuilder();
            p_queryRes = 0;
            p_changed = false;
            string s;
            string u;
            string s1 = Module1.bp(p_name);

            s = m_translate.translate_umlaut(s1, m_valid_fct_col1).ToString().Trim();
            // Messages use p_row + 1, so the first row is reported as 1.
            if (s.Length == 0)
            {
                p_queryRes = Module1.br(textClass.error, String.Format(m_rm.GetString("noName"), p_row + 1), m_rm);
                p_changed = true;
                return null;
            }

            // Comparing with the untranslated input detects that translation or trimming altered
            // the name, and the warning shows both forms.
            if (s != s1)
            {
                p_queryRes = Module1.br(textClass.warning, String.Format(m_rm.GetString("convName"), p_row + 1, s1, s), m_rm);
                p_changed = true;
                if (p_queryRes != 0)
                {
                    return null;
                }
            }

            woerter.AppendFormat(s_format_name, s);
            // Formatting pads to at least 24 characters, so only a longer name exceeds 24; for
            // example, a 30-character name is cut to its first 24 and the warning shows the
            // original and the shortened text.
            if (woerter.Length > 24)
            {
                woerter.Length = 24;
                p_queryRes = Module1.br(textClass.warning, String.Format(m_rm.GetString("truncName"), p_row + 1, s, woerter.ToString()), m_rm);
                p_changed = true;
                if (p_queryRes != 0)
                {
                    return null;
                }
            }

            string s2 = Module1.bp(p_number);
            u = m_translate.translate_umlaut(s2, m_valid_fct_col2).ToString().Trim();
            if (u.Length == 0)
            {
                p_queryRes = Module1.br(textClass.error,
                                               String.Format(m_rm.GetString("noNumber"),
                                                                        p_row + 1,
                                                                        s),
                                               m_rm);

                p_changed = true;
                return null;
            }

            if (u != s2)
            {
                p_queryRes =
                    Module1.br(textClass.warning,
                        String.Format(m_rm.GetString("convNumber"), p_row + 1, s2, u), m_rm);
                p_changed = true;
                if (p_queryRes != 0)
                {
                    return null;
                }
            }

            // After the name step the builder holds exactly 24 characters, so the number starts at
            // column 24; for example, name Anna and number 0123 give Anna plus 20 spaces, then
            // 0123 plus 20 spaces, 48 in total.
            woerter.AppendFormat(s_format_number, u);
            if (woerter.Length > 48)
            {
                woerter.Length = 48;
                // ToString(24, 24) puts only the number half of the truncated record into the
                // warning.
                p_queryRes = Module1.br(textClass.warning,
                                                String.Format(m_rm.GetString("truncNumber"), 
                                                                        p_row + 1, 
                                                                        u,
                                                                        woerter.ToString(24, 24)), 
                                                                        m_rm);
                p_changed = true;
                if (p_queryRes != 0)
                {
                    return null;
                }
            }

            return woerter.ToString();
        } // buildEntry()


        /// <summary>
        /// method insertEntry
        /// </summary>
        public void insertEntry(string p_name, string p_number, int p_row)
        {
            // Produces the same 48-character layout as buildEntry by padding without truncating;
            // recEntry cuts anything beyond 48 characters.
            string s = p_name.PadRight(24) + p_number.PadRight(24);
            int num3 = m_name_rnr_size;
            // A p_row equal to the size appends at the end, while larger values are reported and
            // nothing is inserted.
            if (p_row > num3)
            {
                Module1.bq(textClass.error, String.Format(m_rm.GetString("badInsertPosError"), p_row, num3), m_rm);
                return;
            }

            m_name_rnr.Insert(p_row, new recEntry(s));
            m_name_rnr_size++;
            m_name_rnr_changed = true;
        } // insertEntry()


        /// <summary>
        /// method deleteEntry
        /// </summary>
        public void deleteEntry(int p_row)
        {
            if ((p_row < 0) || (p_row >= m_name_rnr_size))
            {
                Module1.bq(textClass.error, String.Format(m_rm.GetString("badDeletePosError"), p_row, m_name_rnr_size), m_rm);
                return;
            }

            // The counter and the list shrink together so m_name_rnr_size stays equal to the list
            // count.
            m_name_rnr_size--;
            m_name_rnr.RemoveAt(p_row);
            m_name_rnr_changed = true;
        } // deleteEntry()


        /// <summary>
        /// method find
        /// </summary>
        public int find(string p_value)
        {
            // BinarySearch uses recEntry.CompareTo, a case-insensitive ordinal comparison, and
            // gives a meaningful result only when the list is sorted in that order.
            int row = m_name_rnr.BinarySearch(new recEntry(p_value));
            if (row < 0)
            {
                // A miss yields the bitwise complement of the insertion point, which this turns
                // into the index of the next larger entry.
                row = ~row;
            }

            // Clamps a point past the end to the last row; with 3 entries and a value above all of
            // them, the insertion point 3 becomes 2. On an empty list the result is -1.
            if (row >= m_name_rnr_size)
            {
                row = m_name_rnr_size - 1;
            }

            return row;
        } // find


        /// <summary>
        /// method contains
        /// </summary>
        /// <param name="p_name">name to find</param>
        /// <param name="p_number">number to find</param>
        /// <param name="p_row">row in list of matching entry if found or insert point if not found</param>
        public bool contains(string p_name, string p_number, out int p_row)
        {
            // Both parts are padded to 24 so the key lines up with the stored records; matching
            // ignores case.
            string s = p_name.PadRight(24) + p_number.PadRight(24);
            int num2 = m_name_rnr.BinarySearch(new recEntry(s));
            p_row = num2;
            if (num2 < 0)
            {
                p_row = ~num2;
                return false;
            }
            return true;
        } // contains()


        /// <summary>
        /// method copyToDeleted
        /// </summary>
        public void copyToDeleted(int p_row)
        {
            recEntry woerter = (recEntry)m_name_rnr[p_row];

            // Removing an equal string first keeps each value once in the list and moves a
            // repeated deletion to the front.
            m_deleted.Remove(woerter.Value);
            m_deleted.Insert(0, woerter.Value);
            m_deleted_changed = true;
        } // copyToDeleted()


        /// <summary>
        /// method sort
        /// </summary>
        public void sort()
        {
            // ArrayList.Sort uses recEntry.CompareTo, the same order that find and contains search
            // in; the flag is set even if the order did not change.
            m_name_rnr.Sort();
            m_name_rnr_changed = true;
        } // sort()


        /// <summary>
        /// method findDuplicates
        /// </summary>
        public ArrayList findDuplicates()
        {
            int i;
            ArrayList woerter3 = new ArrayList();
            if (m_name_rnr_size < 2)
            {
                return woerter3;
            }

            // Depends on sorted order so that equal records sit next to each other; the index of
            // each repeat after the first is collected, so records A, A, B, B, B give 1, 3, 4.
            recEntry value = (recEntry)m_name_rnr[0];
            for (i = 1; i < m_name_rnr_size; ++i)
            {
                recEntry woerter2 = (recEntry)m_name_rnr[i];
                // == compares the strings exactly, including case, although sort ignores case, so
                // records that differ only in case are not reported.
                if (woerter2.Value == value.Value)
                {
                    woerter3.Add(i);
                }
                else
                {
                    value = woerter2;
                }
            } // for ...

            return woerter3;
        } // findDuplicates()


        /// <summary>
        /// method saveNeeded
        /// </summary>
        public bool saveNeeded()
        {
            return m_name_rnr_changed;
        } // saveNeeded()
        
    } // class model

} // namespace pedit

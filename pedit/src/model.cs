/*
 * Holds the editable list of fixed-width entries, each a recEntry of 24 name characters followed
 * by 24 number characters, plus a most-recent-first list of deleted entry values. Setting Filename
 * picks the file type and which character check applies to each column. buildEntry validates,
 * translates and pads user input into a 48-character record, asking the user about each change.
 * insertEntry, deleteEntry and sort mark the list changed for saveNeeded, while find and contains
 * binary-search it and so rely on it staying in recEntry order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

 namespace pedit
{
    internal partial class model
    {
       private ResMan m_rm;
       private Translate m_translate;
       private String m_filename;
       private suffix m_filesuffix;
       private bool m_imported;
       /// <summary>
       /// Character checks for the first and second 24-character column; Filename decides which
       /// checker goes to which column.
       /// </summary>
       private unsafe delegate*<char, bool> m_valid_fct_col1;
       private unsafe delegate*<char, bool> m_valid_fct_col2;
       /// <summary>
       /// List of recEntry objects. find and contains binary-search it, so inserts must go to the
       /// position that contains reports.
       /// </summary>
       private System.Collections.ArrayList m_name_rnr;
       private int m_name_rnr_size;
       private bool m_name_rnr_changed;
       /// <summary>
       /// Values of deleted entries, most recently copied first, each held at most once.
       /// </summary>
       private System.Collections.ArrayList m_deleted;
       private bool m_deleted_changed;

       private static String s_format_name = "{0,-24:s}";
       private static String s_format_number = "{0,-24:s}";

       public unsafe model(ResMan p_rm, Translate p_translate)
       {
           m_rm = p_rm;
           m_translate = p_translate;
           m_filename = null;
           m_filesuffix = suffix.NONE;
           m_imported = false;
           m_valid_fct_col1 = null;
           m_valid_fct_col2 = null;
           m_name_rnr = null;
           m_name_rnr_size = 0;
           m_name_rnr_changed = false;   // TRUE if data store changed (insert,delete,sort)
           m_deleted = null;
           m_deleted_changed = false;

           reset();
       }
 
       public unsafe String Filename
       {   get {return m_filename;}
           set {
                   m_filename = value;
                   m_filesuffix = Module1.getSuffix(value);
                   if (m_filesuffix == suffix.NAM)
                   {
                           try
                           {
                               // A read-only NAM file is reported as NAM_READONLY. Any failure
                               // reading its attributes, such as a missing file, is ignored and
                               // leaves NAM.
                               if ((File.GetAttributes(value) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                               {
                                   m_filesuffix = suffix.NAM_READONLY;
                               }
                           }
                           catch (Exception) { }
                   }
                   // TXT files hold the number first, so the checks swap: column one gets the
                   // number check and column two the name check. Every other suffix gets name,
                   // then number.
                   if (suffix.TXT == m_filesuffix)
                   {
                       m_valid_fct_col1 = &Module1.isValidNumberChar;
                       m_valid_fct_col2 = &Module1.isValidNameChar;
                   }
                   else
                   {
                       m_valid_fct_col1 = &Module1.isValidNameChar;
                       m_valid_fct_col2 = &Module1.isValidNumberChar;
                   }
               }
       }

       public suffix Filesuffix
       {   get {return m_filesuffix;}
       }

       public bool Imported
       {
           [return: MarshalAs(UnmanagedType.U1)]
           get { return m_imported; }
           [param: MarshalAs(UnmanagedType.U1)]
           set
           {
               m_imported = value;

               // if:data are just imported, then name column is already sorted
               
               if (value)
               { m_name_rnr_changed = false; }
           }
       }

       public unsafe void reset()
       {
           m_filename = null;
           m_filesuffix = suffix.NONE;
           m_imported = false;
           m_valid_fct_col1 = null;
           m_valid_fct_col2 = null;
           m_name_rnr = new ArrayList(100);
           m_name_rnr_size = 0;
           m_name_rnr_changed = false; // TRUE if data store changed (insert,delete,sort)
           m_deleted = new ArrayList(100);
           m_deleted_changed = false;
       }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool read()
        {
            return read(null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool saveAll([MarshalAs(UnmanagedType.U1)] bool p_saveT9i_required)
        {
            // saveRnr and the optional saveT9i run only after saveNam succeeds. saveRnr's result
            // is not checked, so the return value reflects saveNam alone.
            if (saveNam())
            {
                saveRnr(null);
                if (p_saveT9i_required) { saveT9i(); }

                return true;
            }

            return false;
        }

        public int getSize()
        {
            return m_name_rnr_size;
        }

        public String getName(int p_row)
        {
            recEntry entry = (recEntry) m_name_rnr[p_row];
            char[] trimChar = {' '};

            return (entry.Name.TrimEnd(trimChar));
        }

        public String getNumber(int p_row)
        {
            recEntry entry = (recEntry)m_name_rnr[p_row];
            char[] trimChar = { ' ' };

            return (entry.Number.TrimEnd(trimChar));
        }

        public System.Collections.ArrayList getDeleted()
        {
            return (m_deleted);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getDeletedChanged()
        {
            return (m_deleted_changed);
        }

        public void resetDeletedChanged()
        {
            m_deleted_changed = false;
        }

        /// <summary>
        /// Builds the 48-character record for one edited row, or returns null. *p_queryRes carries
        /// the user's last answer, and *p_changed becomes true whenever a question was shown. p_row
        /// is used only for the 1-based row number in messages.
        /// </summary>
        public unsafe String buildEntry(String p_name, String p_number, int p_row, queryResult* p_queryRes, bool* p_changed)
        {
            StringBuilder build = new StringBuilder();

            *p_queryRes = queryResult.OK;
            *p_changed = false;

            // ----- check name

            String printName = Module1.convertForPrint(p_name);    // zum formatieren die Umlaute extra konvertieren

            // Characters the column-one check rejects are replaced by their translation, or
            // dropped when none exists, and the result is trimmed.
            String writeName = m_translate.translate_umlaut(printName, m_valid_fct_col1).ToString().Trim();

            if (writeName.Length == 0)
            { DialogResult dlgresult = MessageBox.Show(
                 String.Format(m_rm.GetString("noName"), p_row + 1),
                 m_rm.GetString("peditwError"), MessageBoxButtons.YesNo);

              // Even a Yes answer returns null, so an empty name never yields a record; the answer
              // only tells the caller how to go on.
              if (dlgresult == DialogResult.Yes)
              {*p_queryRes = queryResult.OK; }
              else {*p_queryRes = (dlgresult == DialogResult.No) ? (queryResult.No) : (queryResult.Cancel);}
              *p_changed = true;

              return null;
            }

            // The texts differ when a character was translated or dropped, or when trimming
            // removed spaces. Any answer but OK abandons the row.
            if (writeName != printName)
            {
                *p_queryRes = Module1.askQuestion(textClass.yesNoCancel,
                    String.Format(m_rm.GetString("convName"), p_row + 1, printName,writeName),
                    m_rm);
                *p_changed = true;
                if (*p_queryRes != queryResult.OK) { return null;}
            }

            build.AppendFormat(s_format_name, writeName);    // left align padded with spaces
            // The length exceeds 24 only for a longer name: a 30-character name is cut to its
            // first 24 characters, and the user is asked to accept that.
            if (build.Length > 24) {
                build.Length = 24;
                *p_queryRes = Module1.askQuestion(textClass.yesNoCancel, String.Format(
                    m_rm.GetString("truncName"), p_row + 1, writeName, build.ToString()), m_rm);
                *p_changed = true;
                if ((*p_queryRes) != queryResult.OK) { return null;}
            }

            // ----- check number

            String printNumber = Module1.convertForPrint(p_number);    // zum formatieren die Umlaute extra konvertieren
            String writeNumber = m_translate.translate_umlaut(printNumber,m_valid_fct_col2).ToString().Trim();
            
             // A missing number always returns null; the yes/no answer is passed back in
             // *p_queryRes.
             if (writeNumber.Length == 0)
             {
                 *p_queryRes = Module1.askQuestion(textClass.yesNo,String.Format(
                    m_rm.GetString("noNumber"), p_row + 1, writeName), m_rm);
                 *p_changed = true;

                 return null;
             }

             if (writeNumber != printNumber)
             {
                 *p_queryRes = Module1.askQuestion(textClass.yesNoCancel,String.Format(
                    m_rm.GetString("convNumber"), p_row + 1, printNumber,writeNumber),
                    m_rm);
                 *p_changed = true;
                 if (*p_queryRes != queryResult.OK) { return null; }
             }

             build.AppendFormat(s_format_number,writeNumber);
                 // The name part is exactly 24 characters here, so only a number over 24
                 // characters exceeds 48. The message shows the part that is kept, characters 24
                 // to 47.
                 if (build.Length > 48)
                 {
                     build.Length = 48;
                     DialogResult dlgresult = MessageBox.Show(
                        String.Format(m_rm.GetString("truncNumber"), p_row + 1, writeNumber, build.ToString(24, 24)),
                        m_rm.GetString("peditwWarning"), MessageBoxButtons.YesNo);

                if (dlgresult == DialogResult.Yes) { *p_queryRes = queryResult.OK; }
                else {*p_queryRes = (dlgresult == DialogResult.No) ? (queryResult.No) : (queryResult.Cancel);}

                        *p_changed = true;
                        if (*p_queryRes != queryResult.OK ) { return null; }
                    }
            return build.ToString();
        }

        public void insertEntry(String p_name, String p_number, int p_row)
        {
            String msgString;
            int nrows;
            // Builds a key in buildEntry's layout but from the raw strings, without translation;
            // recEntry then pads or cuts it to 48.
            String searchName = p_name.PadRight(24) + p_number.PadRight(24);

            nrows = m_name_rnr_size;
            if (p_row <= nrows)
            {
                // The entry goes exactly to p_row, not to its sorted place; passing the row from
                // contains keeps the list ordered. A p_row equal to the count appends.
                m_name_rnr.Insert(p_row, new recEntry(searchName));
                m_name_rnr_size++;
                m_name_rnr_changed = true;
            }
            else
            {
                msgString = String.Format(m_rm.GetString("badInsertPosError"), p_row,nrows);
                var msgCaption = m_rm.GetString("peditwError");
                if (msgCaption != null)
                {
                    MessageBox.Show(msgString, msgCaption);
                }
                else
                {
                    MessageBox.Show(msgString);
                }
            }
        }

        public void deleteEntry(int p_row)
        {
            String msgString;

            int nrows = m_name_rnr_size;
            // Valid rows are 0 to count-1; any other row only shows an error and leaves the list
            // unchanged.
            if (p_row >= 0 && p_row < nrows)
            {
                m_name_rnr_size = nrows - 1;
                m_name_rnr.RemoveAt(p_row);
                m_name_rnr_changed = true;
            }
            else
            {
                msgString = String.Format(m_rm.GetString("badDeletePosError"), p_row, m_name_rnr_size);
                var msgCaption = m_rm.GetString("peditwError");
                if (msgCaption != null)
                {
                    MessageBox.Show(msgString, msgCaption);
                }
                else
                {
                    MessageBox.Show(msgString);
                }
            }
        }

        public int find(String p_value)
        {
            recEntry searchEntry = new recEntry(p_value);

            // BinarySearch uses recEntry.CompareTo, comparing the 48-character values ordinally
            // while ignoring case. A miss returns the complement of the insertion point.
            int row = m_name_rnr.BinarySearch(searchEntry);
            if (row < 0) { row = ~row; }
            // The insertion point is clamped to the last row. With 3 rows, a value above all gives
            // ~(-4) = 3, returned as 2; an empty list returns -1.
            if (row >= m_name_rnr_size) { row = m_name_rnr_size - 1; }

            return (row);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool contains(String p_name, String p_number, int* p_row)
        {
            int tmprow;

            String searchName = p_name.PadRight(24) + p_number.PadRight(24);
            recEntry searchEntry = new recEntry(searchName);
            tmprow = m_name_rnr.BinarySearch(searchEntry);
            *p_row = tmprow;
            // On a miss *p_row is the insertion point, e.g. 1 when the value sorts between rows 0
            // and 1, which insertEntry accepts to keep the order. On a hit it is the matching row.
            if (tmprow < 0)
            {
                *p_row = ~tmprow;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the row's value to the front of the deleted list. Remove drops the first equal
        /// string first, so a value never appears twice. The row itself stays in the main list.
        /// </summary>
        public void copyToDeleted(int p_row)
        {
            // get the entry
            recEntry entry = (recEntry)m_name_rnr[p_row];
            // remove the previous entry m_deleted table if exist
            m_deleted.Remove(entry.Value);
            // move/insert the entry to top of the m_deleted table
            m_deleted.Insert(0, entry.Value);

            // set the flag that the m_deleted table has changed
            m_deleted_changed = true;
        }

        public void sort()
        {
            m_name_rnr.Sort();
            m_name_rnr_changed = true;
        }

        public ArrayList findDuplicates()
        {
            recEntry prev;
            recEntry curr;
            int index;
            ArrayList duplicates = new ArrayList();

            if (m_name_rnr_size >= 2)
            {
                prev = (recEntry) m_name_rnr[0];

                for (index = 1; index < m_name_rnr_size; index++)
                {
                    curr = (recEntry) m_name_rnr[index];

                    // In a sorted list equal values are adjacent, and prev stays on the first of a
                    // run: equal values at rows 4, 5 and 6 report 5 and 6. The comparison is
                    // case-sensitive, so values differing only in case are not reported.
                    if (curr.Value == prev.Value)
                    {
                        duplicates.Add(index);
                    }
                    else
                    {
                        prev = curr;
                    }
                }
            }

            return (duplicates);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool saveNeeded()
        {
            // True after any insert, delete or sort since the last reset, or since Imported was
            // set true; buildEntry and copyToDeleted do not set it.
            return m_name_rnr_changed;
        }
    }
}

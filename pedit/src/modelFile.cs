using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace pedit
{
    /// <summary>
    /// The file part of the model: the main file is read and written one 48-character entry a
    /// line, with its .rnr and .t9i files beside it.
    /// </summary>
    internal partial class model
    {
        /// <summary>
        /// Reads m_filename into the list in file order; a null encoding means Encoding.Default.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool read(Encoding p_encoding)
        {
            String[] lines;

            try
            {
                lines = File.ReadAllLines(m_filename, p_encoding ?? Encoding.Default);
            }
            catch (Exception e)
            {
                Module1.showError(m_rm, "readError", m_filename, e.Message);
                return false;
            }

            m_name_rnr = new ArrayList(lines.Length);
            foreach (String line in lines) { m_name_rnr.Add(new recEntry(line)); }
            m_name_rnr_size = lines.Length;
            m_name_rnr_changed = false;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool saveNam()
        {
            if (m_filesuffix == suffix.NAM_READONLY)
            {
                Module1.showError(m_rm, "readOnlyError", m_filename);
                return false;
            }
            if (!write(m_filename, m_name_rnr, null)) { return false; }

            m_name_rnr_changed = false;
            return true;
        }

        /// <summary>
        /// Writes each entry with its two fields swapped, in recEntry order, so that an entry of a
        /// .nam is looked up by its number.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool saveRnr(Encoding p_encoding)
        {
            ArrayList rnr = new ArrayList(m_name_rnr_size);

            foreach (recEntry entry in m_name_rnr) { rnr.Add(new recEntry(entry.Number + entry.Name)); }
            rnr.Sort();
            return write(Path.ChangeExtension(m_filename, ".rnr"), rnr, p_encoding);
        }

        /// <summary>
        /// Writes the entries in keypad order of their first field.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool saveT9i()
        {
            ArrayList t9i = new ArrayList(m_name_rnr);

            t9i.Sort(new t9iComparer());
            return write(Path.ChangeExtension(m_filename, ".t9i"), t9i, null);
        }

        /// <summary>
        /// Writes one entry a line, with no byte order mark before the first; a failed write shows
        /// writeError.
        /// </summary>
        private bool write(String p_path, ArrayList p_entries, Encoding p_encoding)
        {
            StringBuilder text = new StringBuilder();

            foreach (recEntry entry in p_entries) { text.AppendLine(entry.Value); }
            try
            {
                File.WriteAllBytes(p_path, (p_encoding ?? Encoding.Default).GetBytes(text.ToString()));
            }
            catch (Exception e)
            {
                Module1.showError(m_rm, "writeError", p_path, e.Message);
                return false;
            }
            return true;
        }
    }
}

using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace pedit
{
    /// <summary>
    /// Holds the character translation table; without a loaded table every lookup yields null.
    /// </summary>
    public class Translate
    {
        private string m_hdms_conv_uml_path;
        private String[] m_translate_table;
        private ResMan m_rm;

        /// <summary>
        /// Loads the table where the file exists: UTF-8 lines, each the character, one blank and
        /// its replacement.
        /// </summary>
        public Translate(ResMan p_rm)
        {
            m_rm = p_rm;
            m_hdms_conv_uml_path = "./lib/hdms_conv_uml_doc.txt";
            m_translate_table = null;

            if (File.Exists(m_hdms_conv_uml_path))
            {
                m_translate_table = new String[256];
                foreach (String line in File.ReadAllLines(m_hdms_conv_uml_path, Encoding.UTF8))
                {
                    if (line.Length > 2) { m_translate_table[line[0] & 0xFF] = line.Substring(2); }
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool available()
        {
            // Gibt TRUE wenn Umlaut-Tabelle geladen
            return (m_translate_table != null);
        }

        public string get_hdms_conv_uml_path()
        {
            return m_hdms_conv_uml_path;
        }

        /// <summary>
        /// Only the low byte of the character picks the slot, so characters that share a low byte
        /// share a translation; the result is null when no table is loaded.
        /// </summary>
        public String translate_umlaut(char p_keyChar)
        {   String res = null;
            if (m_translate_table != null) {
                res = m_translate_table[p_keyChar&0xFF];
            }

            return res;
        }

        /// <summary>
        /// Keeps each character that p_valid accepts and replaces any other by its translation;
        /// a character without one is left out.
        /// </summary>
        public unsafe StringBuilder translate_umlaut(String p_text, delegate*<char, bool> p_valid)
        {
            StringBuilder res = new StringBuilder();

            foreach (char c in p_text)
            {
                if (p_valid(c)) { res.Append(c); }
                else { res.Append(translate_umlaut(c)); }
            }

            return res;
        }
    }
}

using System;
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
    }
}

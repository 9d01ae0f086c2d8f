namespace pedit
{
    public class Translate
    {
        // path on WINDOWS to hdms_conv_uml_doc.txt, including the file itself
        private string m_hdms_conv_uml_path = "./lib/hdms_conv_uml_doc.txt";
        private string[] m_translate_table = null;

        // access to the resource file
        private ResMan m_rm;

        // indicate whether functionality is available
        public bool available()
        {
            return m_translate_table != null;
        }

        public string get_hdms_conv_uml_path()
        {
            return m_hdms_conv_uml_path;
        }

        /// <summary>
        /// check for umlauts and return replacement, if requested
        /// </summary>
        /// <param name="p_keyChar">the character to test</param>
        /// <returns></returns>
        public string translate_umlaut(char p_keyChar)
        {
            string replacement = null;
            // Returns null when no table is loaded, so callers must handle null as well as a
            // missing replacement.
            if (m_translate_table != null)
            {
                // Only the low byte of the character is used as index, so characters above 255
                // share a slot with a Latin-1 character; the table needs at least 256 entries.
                replacement = m_translate_table[(int)(p_keyChar & 255)];
            }
            return replacement;
        }

    } // class Translate

} // namespace pedit

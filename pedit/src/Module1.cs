using System;
using System.IO;
using System.Windows.Forms;

namespace pedit
{
    /// <summary>
    /// Kind of the open file, taken from its extension.
    /// </summary>
    public enum suffix { NONE, NAM, NAM_READONLY, TXT }

    /// <summary>
    /// The answer to a question: Yes gives OK.
    /// </summary>
    public enum queryResult { OK, No, Cancel }

    /// <summary>
    /// The buttons a question offers.
    /// </summary>
    public enum textClass { yesNo, yesNoCancel }

    internal static class Module1
    {
        /// <summary>
        /// .nam gives NAM and .txt gives TXT, case ignored; any other name, null included, NONE.
        /// </summary>
        public static suffix getSuffix(String p_filename)
        {
            String ext = (p_filename == null) ? "" : Path.GetExtension(p_filename).ToLowerInvariant();

            if (ext == ".nam") { return suffix.NAM; }
            if (ext == ".txt") { return suffix.TXT; }
            return suffix.NONE;
        }

        public static bool isValidNameChar(char p_char)
        {
            return (p_char >= ' ' && p_char <= '~');
        }

        public static bool isValidNumberChar(char p_char)
        {
            return (p_char >= '0' && p_char <= '9');
        }

        /// <summary>
        /// The text ready to be formatted: null becomes "", blanks at both ends are removed.
        /// </summary>
        public static String convertForPrint(String p_text)
        {
            return (p_text == null) ? "" : p_text.Trim();
        }

        public static queryResult askQuestion(textClass p_class, String p_text, ResMan p_rm)
        {
            DialogResult dlgresult = MessageBox.Show(p_text, p_rm.GetString("peditwWarning"),
                (p_class == textClass.yesNo) ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel);

            if (dlgresult == DialogResult.Yes) { return queryResult.OK; }
            return (dlgresult == DialogResult.No) ? queryResult.No : queryResult.Cancel;
        }

        /// <summary>
        /// Shows the text of p_tag, formatted with p_args, as an error.
        /// </summary>
        public static void showError(ResMan p_rm, String p_tag, params Object[] p_args)
        {
            MessageBox.Show(String.Format(p_rm.GetString(p_tag), p_args), p_rm.GetString("peditwError"));
        }

        /// <summary>
        /// The value of an ini line "p_key=value", the key compared ignoring case; null for any
        /// other line.
        /// </summary>
        public static String iniValue(String p_line, String p_key)
        {
            if (p_line.StartsWith(p_key + "=", StringComparison.OrdinalIgnoreCase))
            {
                return p_line.Substring(p_key.Length + 1);
            }
            return null;
        }
    }
}

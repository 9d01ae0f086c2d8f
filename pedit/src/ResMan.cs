/*
 * Wraps a ResourceManager over the named resource set in the executing assembly and sets the
 * current thread's UI culture, which ResourceManager.GetString uses when no culture is passed.
 * GetString returns a formatted unknownTextTag message for tags without text.
 */
using System;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace pedit
{
    public class ResMan
    {
        private String m_strings;
        private ResourceManager m_rm;

        public ResMan(String p_strings, String p_culture)
        {
            m_strings = p_strings;
            // An empty culture name falls back to English; set_culture has no such fallback.
            if (p_culture == "")
            {
                p_culture = "en";
            }
            CultureInfo culture = new CultureInfo(p_culture);

            Thread.CurrentThread.CurrentUICulture = culture;
            Assembly a = Assembly.GetExecutingAssembly();
            m_rm = new ResourceManager(m_strings, a);
        }

        public void set_culture(String p_culture)
        {
            CultureInfo culture = new CultureInfo(p_culture);

            Thread.CurrentThread.CurrentUICulture = culture;
            Assembly a = Assembly.GetExecutingAssembly();
            m_rm = new ResourceManager(m_strings, a);
        }

        public String GetString(String p_text_tag)
        {
            String ret = m_rm.GetString(p_text_tag);

            // Null and empty both count as missing: a missing tag "abc" returns the unknownTextTag
            // text with "abc" filled into its {0}.
            if (ret != null && ret != "")
            {
                return ret;
            }

            return String.Format(m_rm.GetString("unknownTextTag"), p_text_tag);
        }
    }
}

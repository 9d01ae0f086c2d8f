/*
 * Decides whether the directory is a server directory, by the presence of dtbserver.ini, and reads
 * two file names from its firmenliste and filterliste lines. isFilenameValid accepts a file whose
 * lowercased name ends with either value. getFilter turns the same values into a file-dialog
 * filter string placed ahead of the allFilter resource. Both use the values that the last
 * updateStatus call cached.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace pedit
{
    public partial class Server
    {
        private string        m_server_ini_path;
        private ResMan        m_rm;
        private bool          m_file_exists;
        private string        m_firmen_liste;
        private string        m_filter_liste;

        public Server(string p_curr_dir, ResMan p_rm)
        {
            m_server_ini_path = p_curr_dir+"\\dtbserver.ini";
            m_rm              = p_rm;
            m_file_exists     = false;
            m_firmen_liste    = null;
            m_filter_liste    = null;

            updateStatus();
        }
 
        public bool isServer
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return m_file_exists; }
        }

        public string Firmen_liste
        {
            get{ return m_firmen_liste; }
        }

        public string Filter_liste
        {
            get{ return m_filter_liste; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isFilenameValid(string p_filename)
        {
            if (p_filename == null) return false;

            // Only the file name is lowercased; the configured values are compared exactly as read
            // from the ini file.
            string filename = p_filename.ToLower() ;
            if (m_firmen_liste != null && filename.EndsWith(m_firmen_liste)) return true;
            if (m_filter_liste != null && filename.EndsWith(m_filter_liste)) return true;
            return false;
        }

        public string getFilter()
        {
            string filter = m_rm.GetString("allFilter");

            if (m_filter_liste != null)
            {
                // Each value serves as both description and pattern. Because firmenliste is
                // prepended last it comes first: "a.lst", "b.lst" and allFilter "All|*.*" give
                // "a.lst|a.lst|b.lst|b.lst|All|*.*".
                filter = m_filter_liste + "|" + m_filter_liste + "|" + filter;
            }
            if (m_firmen_liste != null)
            {
                filter = m_firmen_liste + "|" + m_firmen_liste + "|" + filter;
            }
            return filter;
        }

        /// <summary>
        /// Server when the ini file exists; its lines firmenliste= and filterliste= name the
        /// files that may be opened.
        /// </summary>
        public void updateStatus()
        {
            m_file_exists  = File.Exists(m_server_ini_path);
            // Reset so that a key removed from the file no longer yields a value.
            m_firmen_liste = null;
            m_filter_liste = null;
            if (m_file_exists)
            {
                foreach (String line in File.ReadAllLines(m_server_ini_path))
                {
                    // The ?? keeps an earlier value on lines without the key, so the last line
                    // carrying a key wins.
                    m_firmen_liste = Module1.iniValue(line, "firmenliste") ?? m_firmen_liste;
                    m_filter_liste = Module1.iniValue(line, "filterliste") ?? m_filter_liste;
                }
            }
        }
    }
}

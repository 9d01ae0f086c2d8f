/*
 * Decides whether the directory passed in is a master directory, by the presence of dtbmaster.ini,
 * and whether that file names at least one node directory that exists. The constructor builds the
 * path and runs updateStatus once. isMaster and hasNodes only return the cached results until
 * updateStatus is called again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace pedit
{
    public partial class Master
    {
        private string        m_master_ini_path;
        private ResMan        m_rm;
        private bool          m_file_exists;
        private bool          m_node_dirs;

        public Master( string p_curr_dir, ResMan p_rm)
        {
            m_master_ini_path = p_curr_dir+"\\dtbmaster.ini";
            m_rm              = p_rm;
            m_file_exists     = false;
            m_node_dirs       = false;

            // Without this call both flags would stay false until a caller refreshes them.
            updateStatus();
        }

        public bool isMaster
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_file_exists ; }
        }

        public bool hasNodes
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_node_dirs; }
        }

        /// <summary>
        /// Master when the ini file exists; nodes when it has a line node=directory naming a
        /// directory that exists.
        /// </summary>
        public void updateStatus()
        {
            m_file_exists = File.Exists(m_master_ini_path);
            // Cleared first so that a deleted file or a vanished node directory no longer reports
            // true from an earlier run.
            m_node_dirs   = false;
            if (m_file_exists)
            {
                foreach (String line in File.ReadAllLines(m_master_ini_path))
                {
                    String dir = Module1.iniValue(line, "node");
                    // One existing directory is enough, but the loop still reads every line of the
                    // file.
                    if (dir != null && Directory.Exists(dir)) { m_node_dirs = true; }
                }
            }
        }
    }
}

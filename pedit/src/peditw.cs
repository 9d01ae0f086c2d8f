/*
 * Shows the open file's entries in a two-column grid, the deleted entries in a list beside it,
 * input boxes with buttons, and a File menu. Every command calls into m_model and then rebuilds
 * the grid through showEntries or marks rows through select, so the grid is never edited in place.
 * A null model Filename means no file is open, and most commands return early then. Opening a file
 * and closing the window both pass through changesHandled first, so unsaved changes are offered
 * for saving before they can be lost.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace pedit
{
    /// <summary>
    /// The main window: the entries of the open file, the deleted entries beside them and the
    /// commands that change them through the model.
    /// </summary>
    public class peditw : Form
    {
        private ResMan m_rm;
        private Translate m_translate;
        private Master m_master;
        private Server m_server;
        private model m_model;
        private ListView m_entries;
        private ListBox m_deleted;
        private TextBox m_name;
        private TextBox m_number;
        private TextBox m_find;

        public peditw(ResMan p_rm, Translate p_translate, Master p_master, Server p_server)
        {
            m_rm = p_rm;
            m_translate = p_translate;
            m_master = p_master;
            m_server = p_server;
            m_model = new model(p_rm, p_translate);

            m_entries = new ListView();
            m_entries.Dock = DockStyle.Fill;
            m_entries.View = View.Details;
            m_entries.FullRowSelect = true;
            // Keeps the rows chosen by add, find and findDuplicates highlighted while focus stays
            // in a text box.
            m_entries.HideSelection = false;
            m_entries.Columns.Add(m_rm.GetString("name"), 220);
            m_entries.Columns.Add(m_rm.GetString("number"), 220);

            m_deleted = new ListBox();
            m_deleted.Dock = DockStyle.Right;
            m_deleted.Width = 400;
            // Deleted entries are whole 48-character lines, so a fixed-width font keeps their two
            // 24-character fields in columns.
            m_deleted.Font = new Font(FontFamily.GenericMonospace, 9);

            m_name = new TextBox();
            m_number = new TextBox();
            m_find = new TextBox();
            // Each change to the search box runs a new search, so the selection follows the text
            // as it is typed.
            m_find.TextChanged += find;

            FlowLayoutPanel tools = new FlowLayoutPanel();
            tools.Dock = DockStyle.Top;
            tools.AutoSize = true;
            tools.Controls.AddRange(new Control[] {
                label("name"), m_name, label("number"), m_number, button("add", add), button("delete", delete),
                button("sort", sort), button("findDuplicates", findDuplicates), label("find"), m_find });

            ToolStripMenuItem file = new ToolStripMenuItem(m_rm.GetString("menuFile"));
            file.DropDownItems.Add(m_rm.GetString("menuOpen"), null, open);
            // The two Save items differ only in the flag handed to saveAll, which decides whether
            // the .t9i file is written too.
            file.DropDownItems.Add(m_rm.GetString("menuSave"), null, (s, e) => save(false));
            file.DropDownItems.Add(m_rm.GetString("menuSaveT9i"), null, (s, e) => save(true));
            file.DropDownItems.Add(m_rm.GetString("menuExit"), null, (s, e) => Close());
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(file);

            // Docking runs from the last control to the first, so the grid takes what is left.
            Controls.AddRange(new Control[] { m_entries, m_deleted, tools, MainMenuStrip });
            Size = new Size(1000, 600);
            // Closing is cancelled both on Cancel and when saving fails, as changesHandled returns
            // false in either case.
            FormClosing += (s, e) => e.Cancel = !changesHandled();
            // The check runs on Load rather than in the constructor, so the message box opens only
            // as the window is about to appear.
            Load += (s, e) =>
            {
                if (!m_translate.available())
                {
                    MessageBox.Show(String.Format(m_rm.GetString("noTable"), m_translate.get_hdms_conv_uml_path()),
                        m_rm.GetString("peditwWarning"));
                }
            };
            showTitle();
        }

        private Label label(String p_tag)
        {
            Label label = new Label();
            label.Text = m_rm.GetString(p_tag);
            label.AutoSize = true;
            return label;
        }

        private Button button(String p_tag, EventHandler p_click)
        {
            Button button = new Button();
            button.Text = m_rm.GetString(p_tag);
            button.AutoSize = true;
            button.Click += p_click;
            return button;
        }

        /// <summary>
        /// True when the window may go on: nothing to save, the changes saved, or dropped.
        /// </summary>
        private bool changesHandled()
        {
            if (!m_model.saveNeeded()) { return true; }

            // Only Yes saves, and then without the .t9i file; returning the result of saveAll
            // keeps the window and file as they are when the save fails. No drops the changes.
            queryResult res = Module1.askQuestion(textClass.yesNoCancel, m_rm.GetString("saveChanges"), m_rm);
            if (res == queryResult.OK) { return m_model.saveAll(false); }
            return (res == queryResult.No);
        }

        private void open(object p_sender, EventArgs p_e)
        {
            if (!changesHandled()) { return; }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = m_server.getFilter();
            if (dialog.ShowDialog(this) != DialogResult.OK) { return; }
            // The dialog filter also offers all files, so a server checks the chosen name again;
            // an unlisted name is reported and the current file stays open.
            if (m_server.isServer && !m_server.isFilenameValid(dialog.FileName))
            {
                Module1.showError(m_rm, "badFilename", dialog.FileName);
                return;
            }

            m_model.reset();
            m_model.Filename = dialog.FileName;
            m_model.read();
            // Imported depends on Filesuffix, which follows the name set just before, so it is set
            // last: import.txt gives true, BOOK.NAM false.
            m_model.Imported = (m_model.Filesuffix == suffix.TXT);
            m_deleted.Items.Clear();
            showEntries();
            showTitle();
        }

        private void save(bool p_saveT9i)
        {
            if (m_model.Filename != null) { m_model.saveAll(p_saveT9i); }
        }

        /// <summary>
        /// Builds the entry from the two boxes; a null entry has already been asked about or
        /// reported by the model.
        /// </summary>
        private unsafe void add(object p_sender, EventArgs p_e)
        {
            queryResult res;
            bool changed;
            int row;

            if (m_model.Filename == null) { return; }
            String entry = m_model.buildEntry(m_name.Text, m_number.Text, m_model.getSize(), &res, &changed);
            if (entry == null) { return; }

            // A built entry is two 24-character fields; for Müller and 089 123 the tests expect
            // "Mueller" and "089123", each padded to 24.
            String name = entry.Substring(0, 24);
            String number = entry.Substring(24, 24);
            // contains gives the row of an equal entry, or the row that keeps the order: with
            // Adler and Zander listed, Mueller gets 1. That row is selected either way, so adding
            // an existing entry only selects it.
            if (!m_model.contains(name, number, &row))
            {
                m_model.insertEntry(name, number, row);
                showEntries();
            }
            select(new int[] { row });
        }

        private void delete(object p_sender, EventArgs p_e)
        {
            if (m_entries.SelectedIndices.Count == 0) { return; }

            int row = m_entries.SelectedIndices[0];
            // The entry is copied while it still sits at its row, before deleteEntry removes it.
            m_model.copyToDeleted(row);
            m_model.deleteEntry(row);
            showEntries();
        }

        private void sort(object p_sender, EventArgs p_e)
        {
            if (m_model.Filename == null) { return; }

            m_model.sort();
            showEntries();
        }

        private void findDuplicates(object p_sender, EventArgs p_e)
        {
            // Only the later copies are selected: for Adler, meier, meier, meier, Zander the tests
            // expect rows 2 and 3.
            select(m_model.findDuplicates());
        }

        private void find(object p_sender, EventArgs p_e)
        {
            int row = m_model.find(m_find.Text);
            // A negative row, as from an empty model, leaves the selection unchanged.
            if (row >= 0) { select(new int[] { row }); }
        }

        /// <summary>
        /// Fills the grid from the model, and the deleted list where that has changed.
        /// </summary>
        private void showEntries()
        {
            m_entries.BeginUpdate();
            m_entries.Items.Clear();
            for (int i = 0; i < m_model.getSize(); i++)
            {
                m_entries.Items.Add(new ListViewItem(new String[] { m_model.getName(i), m_model.getNumber(i) }));
            }
            m_entries.EndUpdate();

            // The deleted list is rebuilt only after the model reports a change, and the flag is
            // reset so later redraws skip it.
            if (m_model.getDeletedChanged())
            {
                m_deleted.Items.Clear();
                m_deleted.Items.AddRange(m_model.getDeleted().ToArray());
                m_model.resetDeletedChanged();
            }
        }

        private void select(IEnumerable p_rows)
        {
            m_entries.SelectedIndices.Clear();
            foreach (int row in p_rows)
            {
                m_entries.Items[row].Selected = true;
                m_entries.EnsureVisible(row);
            }
        }

        private void showTitle()
        {
            String title = "pedit";

            if (m_model.Filename != null) { title += " - " + m_model.Filename; }
            // A server outranks a master, and a master with nodes is tested before a plain master,
            // so at most one of these texts is added.
            if (m_server.isServer) { title += " - " + m_rm.GetString("titleServer"); }
            else if (m_master.hasNodes) { title += " - " + m_rm.GetString("titleMasterNodes"); }
            else if (m_master.isMaster) { title += " - " + m_rm.GetString("titleMaster"); }
            Text = title;
        }
    }
}

/*
 * Builds a modal save window each time ShowDialog runs. The window has a panel with the file name
 * box, a type list filled from the descriptions in FileDlgFilter, and Browse, Save and Cancel
 * buttons, with this control docked below it. The handlers read the FileDlg fields and write
 * FileDlgFileName and FileDlgFilterIndex back only when Save is accepted, so after Cancel both
 * keep their old values. Browse passes the same filter and flags to a SaveFileDialog over the
 * window and copies its choice back. Changing the type swaps the extension of the name, and Save
 * appends the extension when it is missing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FenteRia
{
    public enum FileDialogType
    {
        SaveFileDlg = 0,
        OpenFileDlg = 1
    }

    public enum AddonWindowLocation
    {
        Bottom = 0,
        Right = 1
    }

    /// <summary>
    /// A save file dialog with this control's own options below it: ShowDialog shows the file name, the file
    /// types of FileDlgFilter and a Browse button that opens the system's save dialog.
    /// </summary>
    public class ControlFileDialogBase : System.Windows.Forms.UserControl
    {
        #region VARIABLE
        private FileDialogType m_file_dlg_type;
        private string m_file_dlg_filter;
        private AddonWindowLocation m_file_dlg_start_location;
        private bool m_file_dlg_check_file_exists;
        private bool m_file_dlg_dereference_links;
        private bool m_file_dlg_add_extension;
        private string m_file_dlg_file_name;
        private int m_file_dlg_filter_index;

        /// <summary>
        /// m_dialog exists only while ShowDialog runs; the handlers use it as owner of the Browse
        /// dialog and to set the result. TBFileName and CBFilter are created again on each
        /// ShowDialog.
        /// </summary>
        private Form m_dialog;
        private TextBox TBFileName;
        private ComboBox CBFilter;
        #endregion

        #region CONSTRUCT
        /// <summary>
        /// Defaults are one type covering every file, index 1 (that first type), extension adding
        /// on, and an empty name that ShowDialog shows under My Documents.
        /// </summary>
        public ControlFileDialogBase()
        {
            m_file_dlg_type = FileDialogType.SaveFileDlg;
            m_file_dlg_filter = "All Files(*.*)|*.*";
            m_file_dlg_start_location = AddonWindowLocation.Bottom;
            m_file_dlg_add_extension = true;
            m_file_dlg_file_name = "";
            m_file_dlg_filter_index = 1;
        }
        #endregion

        #region PROPERTY
        [Category("FileDialog")]
        public FileDialogType FileDlgType
        {
            get { return m_file_dlg_type; }
            set { m_file_dlg_type = value; }
        }
        /// <summary>"description|pattern|description|pattern..."</summary>
        [Category("FileDialog")]
        public string FileDlgFilter
        {
            get { return m_file_dlg_filter; }
            set { m_file_dlg_filter = value; }
        }
        [Category("FileDialog")]
        public AddonWindowLocation FileDlgStartLocation
        {
            get { return m_file_dlg_start_location; }
            set { m_file_dlg_start_location = value; }
        }
        [Category("FileDialog")]
        public bool FileDlgCheckFileExists
        {
            get { return m_file_dlg_check_file_exists; }
            set { m_file_dlg_check_file_exists = value; }
        }
        [Category("FileDialog")]
        public bool FileDlgDereferenceLinks
        {
            get { return m_file_dlg_dereference_links; }
            set { m_file_dlg_dereference_links = value; }
        }
        [Category("FileDialog")]
        public bool FileDlgAddExtension
        {
            get { return m_file_dlg_add_extension; }
            set { m_file_dlg_add_extension = value; }
        }
        [Category("FileDialog")]
        public string FileDlgFileName
        {
            get { return m_file_dlg_file_name; }
            set { m_file_dlg_file_name = value; }
        }
        /// <summary>1-based index of the chosen file type in FileDlgFilter</summary>
        [Category("FileDialog")]
        public int FileDlgFilterIndex
        {
            get { return m_file_dlg_filter_index; }
            set { m_file_dlg_filter_index = value; }
        }
        #endregion

        #region FUNCTION
        public DialogResult ShowDialog()
        {
            // Splitting on every '|' puts descriptions at even indices and patterns at odd ones:
            // "Text (*.txt)|*.txt|All|*.*" gives four parts, which makes two types.
            string[] filter = m_file_dlg_filter.Split('|');
            m_dialog = new Form();
            Panel PNLFile = new Panel();
            Label LLFileName = new Label();
            Label LLFilter = new Label();
            Button BTNBrowse = new Button();
            Button BTNOK = new Button();
            Button BTNCancel = new Button();
            TBFileName = new TextBox();
            CBFilter = new ComboBox();
            // 
            // PNLFile
            // 
            PNLFile.Controls.Add(LLFileName);
            PNLFile.Controls.Add(TBFileName);
            PNLFile.Controls.Add(BTNBrowse);
            PNLFile.Controls.Add(LLFilter);
            PNLFile.Controls.Add(CBFilter);
            PNLFile.Controls.Add(BTNOK);
            PNLFile.Controls.Add(BTNCancel);
            PNLFile.Dock = DockStyle.Fill;
            PNLFile.Name = "PNLFile";
            LLFileName.Location = new Point(8, 14);
            LLFileName.Size = new Size(96, 20);
            LLFileName.Text = "File name :";
            TBFileName.Location = new Point(108, 11);
            TBFileName.Size = new Size(380, 23);
            TBFileName.Name = "TBFileName";
            // A relative or empty stored name is shown under My Documents, so "a.txt" becomes
            // <MyDocuments>\a.txt; a rooted name is shown as it is.
            string file_name = m_file_dlg_file_name;
            if (Path.IsPathRooted(file_name) == false)
            {
                file_name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), file_name);
            }
            TBFileName.Text = file_name;
            BTNBrowse.Location = new Point(496, 10);
            BTNBrowse.Size = new Size(80, 25);
            BTNBrowse.Name = "BTNBrowse";
            BTNBrowse.Text = "Browse...";
            BTNBrowse.Click += new EventHandler(BTNBrowse_Click);
            LLFilter.Location = new Point(8, 48);
            LLFilter.Size = new Size(96, 20);
            LLFilter.Text = "Save as type :";
            CBFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            CBFilter.Location = new Point(108, 45);
            CBFilter.Size = new Size(380, 24);
            CBFilter.Name = "CBFilter";
            // Only complete description and pattern pairs add an item, and a trailing part with no
            // pattern is dropped, so item i matches pair i as read by GetFilterExtension.
            for (int i = 0; i + 1 < filter.Length; i += 2)
            {
                CBFilter.Items.Add(filter[i]);
            }
            // The stored 1-based index is clamped into the list: 0 or a negative value selects the
            // first item, and 9 with two types selects the second.
            CBFilter.SelectedIndex = Math.Max(0, Math.Min(CBFilter.Items.Count - 1, m_file_dlg_filter_index - 1));
            // The handler is attached after the first selection, so setting the starting index
            // does not rewrite the shown name.
            CBFilter.SelectedIndexChanged += new EventHandler(CBFilter_SelectedIndexChanged);
            BTNOK.Location = new Point(496, 44);
            BTNOK.Size = new Size(80, 25);
            BTNOK.Name = "BTNOK";
            BTNOK.Text = "Save";
            BTNOK.Click += new EventHandler(BTNOK_Click);
            // Cancel closes the window through its DialogResult alone. Save has no DialogResult
            // and closes the window only when BTNOK_Click sets the window's result.
            BTNCancel.DialogResult = DialogResult.Cancel;
            BTNCancel.Location = new Point(496, 76);
            BTNCancel.Size = new Size(80, 25);
            BTNCancel.Name = "BTNCancel";
            BTNCancel.Text = "Cancel";
            // 
            // this : the options
            // 
            this.Dock = DockStyle.Bottom;
            // 
            // m_dialog
            // 
            m_dialog.AcceptButton = BTNOK;
            m_dialog.CancelButton = BTNCancel;
            m_dialog.AutoScaleMode = AutoScaleMode.None;
            // The window is at least 590 wide because the buttons end at 576. It is 110 taller
            // than the options to make room for the panel rows, so options of 400x60 give 590x170.
            m_dialog.ClientSize = new Size(Math.Max(590, this.Width), 110 + this.Height);
            m_dialog.Controls.Add(PNLFile);
            // The Fill panel is added before the bottom-docked options, so WinForms docks the
            // options first and the panel takes only the space left above them.
            m_dialog.Controls.Add(this);
            m_dialog.Font = this.Font;
            m_dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            m_dialog.MaximizeBox = false;
            m_dialog.MinimizeBox = false;
            m_dialog.Name = "FileDialog";
            m_dialog.ShowInTaskbar = false;
            m_dialog.StartPosition = FormStartPosition.CenterScreen;
            m_dialog.Text = "Save As";

            DialogResult result;
            try
            {
                // This blocks until Cancel, Esc, the close box or BTNOK_Click sets a result; only
                // BTNOK_Click gives OK.
                result = m_dialog.ShowDialog();
            }
            finally
            {
                // the options stay with their owner, not with the closed window
                m_dialog.Controls.Remove(this);
                m_dialog.Dispose();
                m_dialog = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the extension of the first pattern of the 0-based type index, read from part
        /// index*2+1: type 1 reads part 3, and "*.jpg;*.jpeg" gives ".jpg". A wildcard extension
        /// such as ".*" or ".tx*", or an index past the last pair, gives "", which means no
        /// extension is forced.
        /// </summary>
        private string GetFilterExtension(int index)
        {
            string[] filter = m_file_dlg_filter.Split('|');
            int pattern = index * 2 + 1;
            if (pattern < filter.Length)
            {
                string ext = Path.GetExtension(filter[pattern].Split(';')[0].Trim());
                if (ext != ".*" && ext.IndexOf('*') < 0)
                {
                    return ext;
                }
            }
            return "";
        }
        #endregion

        #region EVENT
        /// <summary>
        /// Only a name that already has an extension gets it swapped: "C:\a\b.txt" with a ".png"
        /// type becomes "C:\a\b.png". A name without an extension is left for BTNOK_Click to
        /// extend.
        /// </summary>
        private void CBFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            string ext = GetFilterExtension(CBFilter.SelectedIndex);
            if (m_file_dlg_add_extension && ext != "" && Path.HasExtension(TBFileName.Text))
            {
                TBFileName.Text = Path.ChangeExtension(TBFileName.Text, ext);
            }
        }

        private void BTNBrowse_Click(object sender, EventArgs e)
        {
            // The system dialog starts from the window's current name and type, uses this
            // control's filter and flags, and opens modal over m_dialog.
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = m_file_dlg_filter;
                // FilterIndex is 1-based, while the combo index is 0-based.
                dialog.FilterIndex = CBFilter.SelectedIndex + 1;
                dialog.CheckFileExists = m_file_dlg_check_file_exists;
                dialog.DereferenceLinks = m_file_dlg_dereference_links;
                dialog.AddExtension = m_file_dlg_add_extension;
                try
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(TBFileName.Text);
                    dialog.FileName = Path.GetFileName(TBFileName.Text);
                }
                catch (ArgumentException)
                {
                    // no folder or file name to start from
                }
                if (dialog.ShowDialog(m_dialog) == DialogResult.OK)
                {
                    TBFileName.Text = dialog.FileName;
                    // The index is clamped as in ShowDialog. Setting it fires
                    // CBFilter_SelectedIndexChanged, which can swap the extension of the name just
                    // chosen.
                    CBFilter.SelectedIndex = Math.Max(0, Math.Min(CBFilter.Items.Count - 1, dialog.FilterIndex - 1));
                }
            }
        }

        /// <summary>
        /// A blank name keeps the window open. A relative name is resolved under My Documents,
        /// while a rooted one is kept because Combine returns the second path when it is rooted;
        /// GetFullPath then folds ".." parts. The type's extension is appended when the name's own
        /// extension differs, ignoring case: with ".csv", "report" becomes "report.csv" and
        /// "report.txt" becomes "report.txt.csv". Only after that are the name and the 1-based
        /// index stored and OK set, which closes the window.
        /// </summary>
        private void BTNOK_Click(object sender, EventArgs e)
        {
            string file_name = TBFileName.Text.Trim();
            if (file_name == "")
            {
                return;
            }
            file_name = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), file_name));
            string ext = GetFilterExtension(CBFilter.SelectedIndex);
            if (m_file_dlg_add_extension && ext != ""
                && string.Compare(Path.GetExtension(file_name), ext, StringComparison.OrdinalIgnoreCase) != 0)
            {
                file_name += ext;
            }

            m_file_dlg_file_name = file_name;
            m_file_dlg_filter_index = CBFilter.SelectedIndex + 1;
            m_dialog.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}

/*
 * A Windows Forms control that extends a file-dialog base class with video save options: save the
 * whole video or a sub-range, plus a frame rate. The sub-range is stored as absolute ids, and its
 * text boxes show it relative to ZeroId. The public setters convert the stored values to relative
 * text, and key-up handlers convert typed text back by adding ZeroId. InitialData sets the base
 * dialog up to save MP4, MPEG or BMP files, with this control placed at the bottom.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenteRia
{
    public class ControlSaveFileDialog : ControlFileDialogBase
    {
        #region  控制項宣告

        private Label label1;
        private Panel panel1;
        private Label label2;
        private TextBox TBRangeEnd;
        private TextBox TBRangeStart;
        private RadioButton RBSaveRange;
        private RadioButton RBSaveAll;
        private NumericUpDown NUDFrameRate;
        private Label label3;
        private System.ComponentModel.Container components = null;

        #endregion

        #region  函數宣告

        /// <summary>
        /// If building the controls throws, Dispose releases whatever was already created before
        /// the exception is rethrown.
        /// </summary>
        public ControlSaveFileDialog()
        {
            try
            {
                InitializeComponent();
                InitialData();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            #region  初始化控制項

            int default_frame = 30;


            label1 = new Label();
            panel1 = new Panel();
            NUDFrameRate = new NumericUpDown();
            label3 = new Label();
            label2 = new Label();
            TBRangeEnd = new TextBox();
            TBRangeStart = new TextBox();
            RBSaveRange = new RadioButton();
            RBSaveAll = new RadioButton();
            panel1.SuspendLayout();
            ((ISupportInitialize)NUDFrameRate).BeginInit();
            SuspendLayout();
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft JhengHei", 9F);
            label1.Location = new Point(13, 11);
            label1.Name = "label1";
            label1.Size = new Size(83, 16);
            label1.TabIndex = 0;
            label1.Text = "Save Options";
            //
            // panel1
            //
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
                           | AnchorStyles.Right;
            panel1.Controls.Add(NUDFrameRate);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(TBRangeEnd);
            panel1.Controls.Add(TBRangeStart);
            panel1.Controls.Add(RBSaveRange);
            panel1.Controls.Add(RBSaveAll);
            panel1.Controls.Add(label1);
            panel1.Location = new Point(50, 4);
            panel1.Margin = new Padding(3, 4, 3, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(492, 142);
            panel1.TabIndex = 1;
            //
            // NUDFrameRate
            //
            NUDFrameRate.Location = new Point(256, 109);
            NUDFrameRate.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            NUDFrameRate.Name = "NUDFrameRate";
            NUDFrameRate.Size = new Size(88, 23);
            NUDFrameRate.Value = default_frame;
            NUDFrameRate.TabIndex = 7;
            NUDFrameRate.ValueChanged += NUDFrameRate_ValueChanged;
            //
            // label3
            //
            label3.Font = new Font("Microsoft JhengHei", 9F);
            label3.Location = new Point(88, 105);
            label3.Name = "label3";
            label3.Size = new Size(98, 31);
            label3.TabIndex = 6;
            label3.Text = "Frame Rate:";
            label3.TextAlign = ContentAlignment.MiddleRight;
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft JhengHei", 9F);
            label2.Location = new Point(341, 75);
            label2.Name = "label2";
            label2.Size = new Size(20, 16);
            label2.TabIndex = 5;
            label2.Text = "to";
            //
            // TBRangeEnd
            //
            TBRangeEnd.Enabled = false;
            TBRangeEnd.Font = new Font("Microsoft JhengHei", 9F);
            TBRangeEnd.Location = new Point(377, 72);
            TBRangeEnd.Name = "TBRangeEnd";
            TBRangeEnd.Size = new Size(74, 23);
            TBRangeEnd.TabIndex = 4;
            TBRangeEnd.KeyUp += TBRangeEnd_KeyUp;
            //
            // TBRangeStart
            //
            TBRangeStart.Enabled = false;
            TBRangeStart.Font = new Font("Microsoft JhengHei", 9F);
            TBRangeStart.Location = new Point(256, 72);
            TBRangeStart.Name = "TBRangeStart";
            TBRangeStart.Size = new Size(74, 23);
            TBRangeStart.TabIndex = 3;
            TBRangeStart.KeyUp += TBRangeStart_KeyUp;
            //
            // RBSaveRange
            //
            RBSaveRange.AutoSize = true;
            RBSaveRange.Font = new Font("Microsoft JhengHei", 9F);
            RBSaveRange.Location = new Point(66, 73);
            RBSaveRange.Name = "RBSaveRange";
            RBSaveRange.Size = new Size(120, 20);
            RBSaveRange.TabIndex = 2;
            RBSaveRange.Text = "Save Sub-Range";
            RBSaveRange.UseVisualStyleBackColor = true;
            //
            // RBSaveAll
            //
            RBSaveAll.AutoSize = true;
            RBSaveAll.Checked = true;
            RBSaveAll.Font = new Font("Microsoft JhengHei", 9F);
            RBSaveAll.Location = new Point(66, 39);
            RBSaveAll.Name = "RBSaveAll";
            RBSaveAll.Size = new Size(125, 20);
            RBSaveAll.TabIndex = 1;
            RBSaveAll.TabStop = true;
            RBSaveAll.Text = "Save Entire Video";
            RBSaveAll.UseVisualStyleBackColor = true;
            RBSaveAll.CheckedChanged += RBSaveAll_CheckedChanged;
            //
            // ControlSaveFileDialog
            //
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(panel1);
            Font = new Font("Microsoft JhengHei", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            Margin = new Padding(3, 4, 3, 4);
            Name = "ControlSaveFileDialog";
            Size = new Size(654, 151);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)NUDFrameRate).EndInit();
            ResumeLayout(false);

            #endregion
        }

        #endregion

        #region 參數

        /// <summary>
        /// Kept in step with RBSaveAll by RBSaveAll_CheckedChanged, so it also changes when the
        /// user picks the sub-range radio button.
        /// </summary>
        private bool m_save_all; //最終選擇儲存裁切影片或全部影片的狀態
        private int m_zero_id; //以此作為相對歸零id
        private int m_range_start; //影片的儲存範圍開始時間
        private int m_range_end; //影片的儲存範圍結束時間
        private int m_frame_rate; //儲存影片的FPS

        #endregion

        #region 開放參數

        public bool SaveAll
        {
            get { return m_save_all; }
            set
            {
                m_save_all = value;
                RBSaveAll.Checked = value;
            }
        }

        /// <summary>
        /// Only the displayed text is rebased, not the stored absolute range. For example, with
        /// start 120, end 180 and ZeroId set to 100, the boxes show 20 and 80.
        /// </summary>
        public int ZeroId
        {
            get { return m_zero_id; }
            set
            {
                m_zero_id = value;

                int relative_range_start = m_range_start - value;
                TBRangeStart.Text = relative_range_start.ToString();
                int relative_range_end = m_range_end - m_zero_id;
                TBRangeEnd.Text = relative_range_end.ToString();
            }
        }

        /// <summary>
        /// The displayed value uses whatever ZeroId holds at that moment. If ZeroId is set
        /// afterwards, its setter redraws both boxes.
        /// </summary>
        public int RangeStart
        {
            get { return m_range_start; }
            set
            {
                m_range_start = value;
                int relative_range_start = value - m_zero_id;
                TBRangeStart.Text = relative_range_start.ToString();
            }
        }

        public int RangeEnd
        {
            get { return m_range_end; }
            set
            {
                m_range_end = value;
                int relative_range_end = value - m_zero_id;
                TBRangeEnd.Text = relative_range_end.ToString();
            }
        }

        /// <summary>
        /// Read-only and fed by NUDFrameRate. It starts at 30 to match the spinner default, and the
        /// spinner allows 0 to 30.
        /// </summary>
        public int FrameRate
        {
            get { return m_frame_rate; }
        }

        #endregion

        #region 內部函數

        private void InitialData()
        {
            m_save_all = true;
            m_frame_rate = 30;
            FileDlgType = FileDialogType.SaveFileDlg;
            FileDlgFilter = "MP4 File(*.mp4)|*.mp4|mpeg File(*.mpeg)|*.mpeg|Image Files(*.bmp)|*.bmp";
            FileDlgStartLocation = AddonWindowLocation.Bottom;
            FileDlgCheckFileExists = false;
            FileDlgDereferenceLinks = true;
            FileDlgAddExtension = true;
            FileDlgFileName = "Video";
        }

        #endregion

        #region 事件處理

        /// <summary>
        /// Both radio buttons share panel1, so checking RBSaveRange unchecks RBSaveAll and runs
        /// this handler too. That is how the range boxes get enabled.
        /// </summary>
        private void RBSaveAll_CheckedChanged(object sender, EventArgs e)
        {
            m_save_all = RBSaveAll.Checked;
            TBRangeStart.Enabled = (!RBSaveAll.Checked);
            TBRangeEnd.Enabled = (!RBSaveAll.Checked);
        }

        /// <summary>
        /// Runs after every key, so partial input such as "1" then "15" is stored in turn (101,
        /// then 115 with ZeroId 100). Text that doesn't parse leaves the last value unchanged.
        /// Setting Text in code raises no KeyUp, so the setters don't feed back here.
        /// </summary>
        private void TBRangeStart_KeyUp(object sender, KeyEventArgs e)
        {
            int value;
            if (int.TryParse(TBRangeStart.Text, out value))
            {
                m_range_start = m_zero_id + value;
            }
        }

        private void TBRangeEnd_KeyUp(object sender, KeyEventArgs e)
        {
            int value;
            if (int.TryParse(TBRangeEnd.Text, out value))
            {
                m_range_end = m_zero_id + value;
            }
        }

        /// <summary>
        /// The value is truncated to an int.
        /// </summary>
        private void NUDFrameRate_ValueChanged(object sender, EventArgs e)
        {
            m_frame_rate = (int)NUDFrameRate.Value;
        }

        #endregion
    }
}

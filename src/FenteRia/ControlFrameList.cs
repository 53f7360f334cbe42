/*
 * Shows a video's frames as a strip of thumbnails, one per column, and lets the user page through
 * them, set how many frames each column steps over, select frames and mark a start/end range.
 * InitialFrameItems builds one frame item per video frame; after that the scroll bar picks the
 * page, the track bar picks the step, and ShowPage fills each column with the frame at
 * step*(column+page), making thumbnails on first use. The page index and step are shared by every
 * handler, which turns absolute frame numbers into ticks on the four strips above and below the
 * images by subtracting the first shown frame. Clicks and context-menu commands change the
 * selection, the current item, the zero frame or the A/B range, then redraw the page and re-send
 * those ticks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FenteRia
{
    /// <summary>
    /// The column controls in TLPNLImage are looked up by index, so their order in Controls must
    /// stay the same as the column order.
    /// </summary>
    public class ControlFrameList : UserControl
    {
        #region Fields
        private TableLayoutPanel TLPNLImage;
        private TableLayoutPanel TLPNLMain;
        private int m_columns; // number of frames to show per page
        private FenteRiaControl.biHiVideoItem m_video_item; // the video item for this ui to show
        private FenteRiaControl.biVideoInfo m_video_info; // the video info we play
        private FenteRiaControl.biFrameCollection m_frame_items; // the frames for showing
        /// <summary>
        /// Page index, not a frame: the first column shows frame m_skip_now * m_now_page.
        /// </summary>
        private int m_now_page; // now showing page
        /// <summary>
        /// Largest step the track bar allows; set from the frame count when frames are loaded.
        /// </summary>
        private int m_skip_max; // maximum skip frame
        /// <summary>
        /// Step between neighbouring columns, at least 1 since the track bar's minimum is 1; it
        /// also divides the frame count in GetTotalPages.
        /// </summary>
        private int m_skip_now; // current skip frame
        /// <summary>
        /// Anchor for Ctrl/Shift range clicks; -1 means no anchor, so a range click then changes
        /// nothing.
        /// </summary>
        private int m_click_id; // the frame id we first click in this ui
        /// <summary>
        /// Selected range as absolute frame ids, kept with start &lt;= end; -1 when nothing is
        /// selected.
        /// </summary>
        private int m_select_start_frame;
        private int m_select_end_frame;
        private HScrollBar SBMain;
        private TableLayoutPanel TLPNLScroll;
        private Panel PNLZoom;
        private TrackBar TBMain;
        private int m_time_line_type; // type of time line
        private bool m_show_top_info; // show top information panel
        private bool m_show_frame_ticks; // show frame ticks under time bar
        private bool m_show_time_line; // show time bar
        private bool m_show_comment; // show frame item comments
        private ControlStripTimeLine CTRLTimeLine;
        private ControlStripFrameTicks CTRLFrameTicks;
        private ControlStripDuration CTRLDuration;
        private ControlStripTopInfo CTRLTopInfo;
        private ContextMenuStrip CMSMain;
        private ToolStripMenuItem TSMISetA;
        private ToolStripMenuItem TSMISetB;
        private ToolStripMenuItem TSMISetSelectionRange;
        private ToolStripMenuItem TSMISetRangeSelected;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem TSMISetAsZero;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem TSMISaveAs;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor
        /// <summary>
        /// If setup throws, the partly built control is disposed before the exception is passed on.
        /// </summary>
        public ControlFrameList()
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

        /// <summary>
        /// components owns the context menu, so disposing it here also releases the menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Builds a layout with six rows: top info (0), images (1), duration (2), frame ticks (3),
        /// time line (4) and scroll bar with zoom track bar (5); the Show* properties resize rows
        /// by these indexes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TLPNLImage = new System.Windows.Forms.TableLayoutPanel();
            this.TLPNLMain = new System.Windows.Forms.TableLayoutPanel();
            this.SBMain = new System.Windows.Forms.HScrollBar();
            this.TLPNLScroll = new System.Windows.Forms.TableLayoutPanel();
            this.PNLZoom = new System.Windows.Forms.Panel();
            this.TBMain = new System.Windows.Forms.TrackBar();
            this.CTRLTimeLine = new ControlStripTimeLine();
            this.CTRLFrameTicks = new ControlStripFrameTicks();
            this.CTRLDuration = new ControlStripDuration();
            this.CTRLTopInfo = new ControlStripTopInfo();
            this.CMSMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TSMISetA = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMISetB = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMISetSelectionRange = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMISetRangeSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.TSMISetAsZero = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.TSMISaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.TLPNLMain.SuspendLayout();
            this.TLPNLScroll.SuspendLayout();
            this.PNLZoom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TBMain)).BeginInit();
            this.CMSMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLPNLImage
            // 
            this.TLPNLImage.ColumnCount = 8;
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLPNLImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLPNLImage.Location = new System.Drawing.Point(0, 15);
            this.TLPNLImage.Margin = new System.Windows.Forms.Padding(0);
            this.TLPNLImage.Name = "TLPNLImage";
            this.TLPNLImage.RowCount = 1;
            this.TLPNLImage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLPNLImage.Size = new System.Drawing.Size(978, 169);
            this.TLPNLImage.TabIndex = 0;
            // 
            // TLPNLMain
            // 
            this.TLPNLMain.ColumnCount = 1;
            this.TLPNLMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLPNLMain.Controls.Add(this.TLPNLImage, 0, 1);
            this.TLPNLMain.Controls.Add(this.TLPNLScroll, 0, 5);
            this.TLPNLMain.Controls.Add(this.CTRLTimeLine, 0, 4);
            this.TLPNLMain.Controls.Add(this.CTRLFrameTicks, 0, 3);
            this.TLPNLMain.Controls.Add(this.CTRLDuration, 0, 2);
            this.TLPNLMain.Controls.Add(this.CTRLTopInfo, 0, 0);
            this.TLPNLMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLPNLMain.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.TLPNLMain.Location = new System.Drawing.Point(0, 0);
            this.TLPNLMain.Margin = new System.Windows.Forms.Padding(0);
            this.TLPNLMain.Name = "TLPNLMain";
            this.TLPNLMain.RowCount = 6;
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.TLPNLMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLPNLMain.Size = new System.Drawing.Size(978, 238);
            this.TLPNLMain.TabIndex = 1;
            // 
            // SBMain
            // 
            this.SBMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SBMain.LargeChange = 1;
            this.SBMain.Location = new System.Drawing.Point(0, 0);
            this.SBMain.Name = "SBMain";
            this.SBMain.Size = new System.Drawing.Size(684, 20);
            this.SBMain.TabIndex = 2;
            this.SBMain.TabStop = true;
            this.SBMain.ValueChanged += new System.EventHandler(this.SBMain_ValueChanged);
            // 
            // TLPNLScroll
            // 
            this.TLPNLScroll.ColumnCount = 2;
            this.TLPNLScroll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.TLPNLScroll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.TLPNLScroll.Controls.Add(this.SBMain, 0, 0);
            this.TLPNLScroll.Controls.Add(this.PNLZoom, 1, 0);
            this.TLPNLScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLPNLScroll.Location = new System.Drawing.Point(0, 218);
            this.TLPNLScroll.Margin = new System.Windows.Forms.Padding(0);
            this.TLPNLScroll.Name = "TLPNLScroll";
            this.TLPNLScroll.RowCount = 1;
            this.TLPNLScroll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLPNLScroll.Size = new System.Drawing.Size(978, 20);
            this.TLPNLScroll.TabIndex = 5;
            // 
            // PNLZoom
            // 
            this.PNLZoom.Controls.Add(this.TBMain);
            this.PNLZoom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PNLZoom.Location = new System.Drawing.Point(684, 0);
            this.PNLZoom.Margin = new System.Windows.Forms.Padding(0);
            this.PNLZoom.Name = "PNLZoom";
            this.PNLZoom.Size = new System.Drawing.Size(294, 20);
            this.PNLZoom.TabIndex = 3;
            // 
            // TBMain
            // 
            this.TBMain.AutoSize = false;
            this.TBMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TBMain.LargeChange = 1;
            this.TBMain.Location = new System.Drawing.Point(0, 0);
            this.TBMain.Minimum = 1;
            this.TBMain.Name = "TBMain";
            this.TBMain.Size = new System.Drawing.Size(294, 20);
            this.TBMain.TabIndex = 3;
            this.TBMain.Value = 1;
            this.TBMain.ValueChanged += new System.EventHandler(this.TBMain_ValueChanged);
            // 
            // CMSMain
            // 
            this.CMSMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSMISetA,
            this.TSMISetB,
            this.TSMISetSelectionRange,
            this.TSMISetRangeSelected,
            this.toolStripSeparator1,
            this.TSMISetAsZero,
            this.toolStripSeparator2,
            this.TSMISaveAs});
            this.CMSMain.Name = "CMSMain";
            this.CMSMain.Size = new System.Drawing.Size(206, 142);
            // 
            // TSMISetA
            // 
            this.TSMISetA.Name = "TSMISetA";
            this.TSMISetA.Size = new System.Drawing.Size(205, 22);
            this.TSMISetA.Text = "Set A";
            this.TSMISetA.Click += new System.EventHandler(this.TSMISetA_Click);
            // 
            // TSMISetB
            // 
            this.TSMISetB.Name = "TSMISetB";
            this.TSMISetB.Size = new System.Drawing.Size(205, 22);
            this.TSMISetB.Text = "Set B";
            this.TSMISetB.Click += new System.EventHandler(this.TSMISetB_Click);
            // 
            // TSMISetSelectionRange
            // 
            this.TSMISetSelectionRange.Name = "TSMISetSelectionRange";
            this.TSMISetSelectionRange.Size = new System.Drawing.Size(205, 22);
            this.TSMISetSelectionRange.Text = "Set Selection As Range";
            this.TSMISetSelectionRange.Click += new System.EventHandler(this.TSMISetSelectionRange_Click);
            // 
            // TSMISetRangeSelected
            // 
            this.TSMISetRangeSelected.Name = "TSMISetRangeSelected";
            this.TSMISetRangeSelected.Size = new System.Drawing.Size(205, 22);
            this.TSMISetRangeSelected.Text = "Set Range Selected";
            this.TSMISetRangeSelected.Click += new System.EventHandler(this.TSMISetRangeSelected_Click);
            // 
            // CTRLTimeLine
            // 
            this.CTRLTimeLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CTRLTimeLine.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CTRLTimeLine.FrameRate = 2400;
            this.CTRLTimeLine.Location = new System.Drawing.Point(0, 200);
            this.CTRLTimeLine.Margin = new System.Windows.Forms.Padding(0);
            this.CTRLTimeLine.Name = "CTRLTimeLine";
            this.CTRLTimeLine.GapCount = 8;
            this.CTRLTimeLine.ShowType = ControlStripTimeLine.TicksType.Frame;
            this.CTRLTimeLine.Size = new System.Drawing.Size(978, 18);
            this.CTRLTimeLine.SkipFrame = 1;
            this.CTRLTimeLine.StartFrame = 0;
            this.CTRLTimeLine.TabIndex = 6;
            this.CTRLTimeLine.Click += new System.EventHandler(this.PNLSide_Click);
            // 
            // CTRLFrameTicks
            // 
            this.CTRLFrameTicks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CTRLFrameTicks.FrameCount = 8;
            this.CTRLFrameTicks.FramePerGap = 1;
            this.CTRLFrameTicks.Location = new System.Drawing.Point(0, 192);
            this.CTRLFrameTicks.Margin = new System.Windows.Forms.Padding(0);
            this.CTRLFrameTicks.Name = "CTRLFrameTicks";
            this.CTRLFrameTicks.GapCount = 8;
            this.CTRLFrameTicks.Size = new System.Drawing.Size(978, 8);
            this.CTRLFrameTicks.TabIndex = 7;
            this.CTRLFrameTicks.Click += new System.EventHandler(this.PNLSide_Click);
            // 
            // CTRLDuration
            // 
            this.CTRLDuration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CTRLDuration.Location = new System.Drawing.Point(0, 185);
            this.CTRLDuration.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.CTRLDuration.Name = "CTRLDuration";
            this.CTRLDuration.NormalDuration = 1;
            this.CTRLDuration.RealGapNum = 8;
            this.CTRLDuration.GapCount = 8;
            this.CTRLDuration.Size = new System.Drawing.Size(978, 6);
            this.CTRLDuration.TabIndex = 8;
            this.CTRLDuration.Click += new System.EventHandler(this.PNLSide_Click);
            // 
            // CTRLTopInfo
            // 
            this.CTRLTopInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CTRLTopInfo.EndTick = -1;
            this.CTRLTopInfo.FramePerGap = 1;
            this.CTRLTopInfo.Location = new System.Drawing.Point(0, 0);
            this.CTRLTopInfo.Margin = new System.Windows.Forms.Padding(0);
            this.CTRLTopInfo.Name = "CTRLTopInfo";
            this.CTRLTopInfo.GapCount = 8;
            this.CTRLTopInfo.SelectEndTick = -1;
            this.CTRLTopInfo.SelectStartTick = -1;
            this.CTRLTopInfo.Size = new System.Drawing.Size(978, 15);
            this.CTRLTopInfo.StartTick = -1;
            this.CTRLTopInfo.TabIndex = 9;
            this.CTRLTopInfo.ZeroFrame = 0;
            this.CTRLTopInfo.ZeroTickFrame = 0;
            this.CTRLTopInfo.Click += new System.EventHandler(this.PNLSide_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(202, 6);
            // 
            // TSMISetAsZero
            // 
            this.TSMISetAsZero.Name = "TSMISetAsZero";
            this.TSMISetAsZero.Size = new System.Drawing.Size(205, 22);
            this.TSMISetAsZero.Text = "Set As Zero";
            this.TSMISetAsZero.Click += new System.EventHandler(this.TSMISetAsZero_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(202, 6);
            // 
            // TSMISaveAs
            // 
            this.TSMISaveAs.Name = "TSMISaveAs";
            this.TSMISaveAs.Size = new System.Drawing.Size(205, 22);
            this.TSMISaveAs.Text = "Save As...";
            this.TSMISaveAs.Click += new System.EventHandler(this.TSMISaveAs_Click);
            // 
            // ControlFrameList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ContextMenuStrip = this.CMSMain;
            this.Controls.Add(this.TLPNLMain);
            this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Name = "ControlFrameList";
            this.Size = new System.Drawing.Size(978, 238);
            this.TLPNLMain.ResumeLayout(false);
            this.TLPNLScroll.ResumeLayout(false);
            this.PNLZoom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TBMain)).EndInit();
            this.CMSMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        public int Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                // A change rebuilds the columns, goes back to page 0 and tells every strip the new
                // column count so their gaps line up with the images.
                if (m_columns != value)
                {
                    m_columns = value;

                    RecreateTable();
                    RefreshScrollBarBound();
                    ShowPage(0);
                    SBMain.Value = 0;
                    CTRLDuration.GapCount = m_columns;
                    CTRLFrameTicks.GapCount = m_columns;
                    CTRLTimeLine.GapCount = m_columns;
                    CTRLTopInfo.GapCount = m_columns;
                }
            }
        }

        public int TimeLineType
        {
            get
            {
                return m_time_line_type;
            }
            set
            {
                m_time_line_type = value;
                // 0 shows time ticks; any other value shows frame ticks.
                CTRLTimeLine.ShowType = (value == 0) ?
                        ControlStripTimeLine.TicksType.Time : ControlStripTimeLine.TicksType.Frame;
            }
        }

        public bool ShowTopInfo
        {
            get
            {
                return m_show_top_info;
            }
            set
            {
                m_show_top_info = value;
                // Hiding collapses the row to zero height instead of removing the control, so row
                // indexes stay the same.
                TLPNLMain.RowStyles[0].Height = (value) ? 15F : 0F;
            }
        }

        public bool ShowFrameTicks
        {
            get
            {
                return m_show_frame_ticks;
            }
            set
            {
                m_show_frame_ticks = value;
                // Row 3 holds CTRLFrameTicks.
                TLPNLMain.RowStyles[3].Height = (value) ? 8F : 0F;
            }
        }

        public bool ShowTimeLine
        {
            get
            {
                return m_show_time_line;
            }
            set
            {
                m_show_time_line = value;
                // Row 4 holds CTRLTimeLine.
                TLPNLMain.RowStyles[4].Height = (value) ? 18F : 0F;
            }
        }

        public bool ShowComment
        {
            get
            {
                return m_show_comment;
            }
            set
            {
                m_show_comment = value;
                // Redraws the current page so every column picks up the new comment setting.
                ShowPage(m_now_page);
            }
        }
        #endregion

        #region Events
        /// <summary>show frame item on this ui</summary>
        public event FenteRiaControl.biFrameItemEventHandler FrameItemClick;
        /// <summary>double click on a record</summary>
        public event FenteRiaControl.biFrameItemEventHandler FrameItemDoubleClick;
        /// <summary>click save as button</summary>
        public event EventHandler ClickSaveAs;
        #endregion

        #region Private Function for Control
        /// <summary>set initial data for this ui</summary>
        private void InitialData()
        {
            // Eight columns matches the designer layout that RecreateTable rebuilds just below.
            m_columns = 8;
            m_video_item = null;
            m_video_info = null;
            m_frame_items = new FenteRiaControl.biFrameCollection();
            m_now_page = 0;
            // Starts at 1 so GetTotalPages never divides by zero before frames are loaded.
            m_skip_now = 1;
            m_show_top_info = true;
            m_show_frame_ticks = true;
            m_show_time_line = true;
            m_click_id = -1;
            m_select_start_frame = -1;
            m_select_end_frame = -1;

            // Replaces the designer's empty table with one ControlFrameItem per column.
            RecreateTable();
        }

        /// <summary>delete all controls and recreate new TableLayoutPanel</summary>
        private void RecreateTable()
        {
            TLPNLImage.SuspendLayout();

            // Goes from the end so removing a control does not shift the index of the ones still
            // to be visited.
            for (int i = TLPNLImage.Controls.Count - 1; i >= 0; --i)
            {
                ControlFrameItem ctrl = (ControlFrameItem)TLPNLImage.Controls[i];
                if (ctrl != null)
                {
                    TLPNLImage.Controls.Remove(ctrl);
                    ctrl.Dispose();
                }
            }

            TLPNLImage.RowStyles.Clear();
            TLPNLImage.ColumnStyles.Clear();

            TLPNLImage.RowCount = 1;
            TLPNLImage.ColumnCount = m_columns;

            // A single row that fills the height; every frame item takes one cell of it.
            TLPNLImage.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            // since columns are independent, we split column by number of columns
            for (int j = 0; j < m_columns; ++j)
                TLPNLImage.ColumnStyles.Add(
                    new ColumnStyle(SizeType.Percent, 100F / (float)(m_columns))
                );

            // add control frame items to table
            for (int column = 0; column < m_columns; ++column)
            {
                // Each column is wired to this control's click handlers, which handle selection
                // and then raise this control's own events.
                ControlFrameItem cfi = new ControlFrameItem();
                cfi.FrameItemClick += new FenteRiaControl.biFrameItemEventHandler(OnFrameItemClick);
                cfi.FrameItemDoubleClick += new FenteRiaControl.biFrameItemEventHandler(OnFrameItemDoubleClick);
                cfi.Dock = DockStyle.Fill;
                cfi.UpdateItem();
                TLPNLImage.Controls.Add(cfi);
            }

            TLPNLImage.ResumeLayout();
        }

        /// <summary>
        /// Get total pages of frame items
        /// </summary>
        /// <param name="frame_items">frame items for showing</param>
        /// <returns>total pages</returns>
        private int GetTotalPages(FenteRiaControl.biFrameCollection frame_items)
        {
            // Rounds up: 100 frames at step 3 gives 33 full pages plus one, so 34; an empty
            // collection still gives 1 page.
            int pages = frame_items.Count / m_skip_now;
            if (frame_items.Count % m_skip_now != 0) pages++;
            if (pages < 1) pages = 1;
            return pages;
        }
        #region UI Control Function
        /// <summary>show record page</summary>
        /// <param name="page">page to show</param>
        private void ShowPage(int page)
        {
            // Before InitialFrameItems there is no video info, so nothing is drawn and m_now_page
            // is left unchanged.
            if (m_video_info != null)
            {
                m_now_page = page;
                int frame_id;

                for (int i = 0; i < m_columns; ++i)
                {
                    ControlFrameItem cfi = (ControlFrameItem)TLPNLImage.Controls[i];
                    // A page moves by one column: with step 3 and page 5, columns 0..7 show frames
                    // 15, 18, ..., 36.
                    frame_id = m_skip_now * (i + page);
                    if (frame_id < m_frame_items.Count)
                    {
                        // Thumbnails are made only when first shown and kept on the frame item, so
                        // later pages reuse them.
                        if (m_frame_items[frame_id].Image == null)
                        {
                            Bitmap bmp_src = m_video_item.GetImage(frame_id);
                            Image.GetThumbnailImageAbort call_back = new Image.GetThumbnailImageAbort(ThumbnailCallback);
                            m_frame_items[frame_id].Image = (Bitmap)bmp_src.GetThumbnailImage(120, 120, call_back, IntPtr.Zero);

                            if (bmp_src != null) bmp_src.Dispose();
                        }
                        cfi.FrameItem = m_frame_items[frame_id];
                    }
                    else
                    {
                        // Columns past the last frame are cleared rather than left with an old
                        // frame.
                        cfi.FrameItem = null;
                    }
                    // The column showing the current item is highlighted.
                    cfi.Selected = (frame_id == m_video_info.NowItem);
                    cfi.ShowComment = m_show_comment;
                }
                Focus();
            }
        }

        /// <summary>refresh bounds of bookmark drawer</summary>
        private void RefreshScrollBarBound()
        {
            // The scroll bar value is the page index: 34 pages give a range of 0..33.
            SBMain.Maximum = GetTotalPages(m_frame_items) - 1;
            SBMain.Invalidate();
        }
        #endregion
        #endregion

        #region Public Function
        /// <summary>initial record items by video info</summary>
        /// <param name="info">biVideoInfo information about the video</param>
        public void InitialFrameItems(FenteRiaControl.biHiVideoItem video, FenteRiaControl.biVideoInfo info)
        {
            m_video_item = video;
            m_video_info = info;

            // Frame items are rebuilt from scratch, so any thumbnails already made are dropped.
            m_frame_items.Clear();

            for (int i = 0; i < video.FrameNumber; ++i)
            {
                FenteRiaControl.biFrameItem item = new FenteRiaControl.biFrameItem();
                item.Id = i;
                // Frame numbers count from the zero frame: with ZeroItem 10, frame 25 gets FrameId
                // 15 and frame 4 gets -6.
                item.FrameId = i - m_video_info.ZeroItem;
                item.TimeS = item.FrameId / m_video_item.FrameRate;
                item.BookMark = video.BookMarks[i];
                item.Comment = video.Comments[i];
                m_frame_items.Add(item);
            }

            // With 100 frames and 8 columns this is 100/8+1 = 13, the top value of the zoom track
            // bar.
            m_skip_max = m_frame_items.Count / m_columns + 1;
            m_skip_now = 1;

            RefreshScrollBarBound();
            TBMain.Maximum = m_skip_max;
            TBMain.Value = 1;
            TBMain.Invalidate();

            // ShowPage runs before the scroll bar is set, so m_now_page is already 0 when the
            // value change arrives and the page is not drawn twice.
            ShowPage(0);
            SBMain.Value = 0;

            // update side information
            CTRLTimeLine.ZeroFrame = m_video_info.ZeroItem;
            CTRLTimeLine.FrameRate = m_video_item.FrameRate;
            // m_now_page is 0 by now, so the ticks below are absolute frame numbers.
            int StartId = m_now_page * m_skip_now;
            CTRLTopInfo.ZeroFrame = m_video_info.ZeroItem;
            CTRLTopInfo.StartTick = m_video_item.StartFrame - StartId;
            CTRLTopInfo.EndTick = m_video_item.EndFrame - StartId;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - StartId;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - StartId;
        }

        /// <summary>update frame items</summary>
        public void UpdateFrameItems()
        {
            // Assumes InitialFrameItems was already called for this video, so one item exists per
            // frame.
            for (int i = 0; i < m_video_item.FrameNumber; ++i)
            {
                m_frame_items[i].BookMark = m_video_item.BookMarks[i];
                m_frame_items[i].Comment = m_video_item.Comments[i];
                // Recomputed because the zero frame may have moved, for example after Set As Zero.
                m_frame_items[i].FrameId = m_frame_items[i].Id - m_video_info.ZeroItem;
                m_frame_items[i].TimeS = m_frame_items[i].FrameId / m_video_item.FrameRate;
            }

            ShowPage(m_now_page);

            // update side information
            int StartId = m_skip_now * m_now_page;
            CTRLTimeLine.ZeroFrame = m_video_info.ZeroItem;
            CTRLTopInfo.ZeroFrame = m_video_info.ZeroItem;
            CTRLTopInfo.StartTick = m_video_item.StartFrame - StartId;
            CTRLTopInfo.EndTick = m_video_item.EndFrame - StartId;
        }
        #endregion

        #region UI Event
        // some times we may get forever wait at Image::GetThumbnailImage()
        // to prevent it, we use a callback function return false to cross it.
        // this callback function always return false for no timeout.
        private bool ThumbnailCallback() { return false; }

        /// <summary>click on FrameItem</summary>
        private void OnFrameItemClick(object sender, FenteRiaControl.biFrameItemEventArgs e)
        {
            // 更新多選
            if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Shift)
            {
                // A plain click selects only this frame and makes it the anchor for later range
                // clicks.
                m_frame_items.SelectItem(e.FrameItem.Id);
                m_select_start_frame = m_select_end_frame = m_click_id = e.FrameItem.Id;
            }
            else
            {
                int prev = m_click_id;
                if (prev >= 0)
                {
                    // The anchor is left as it is, so repeated Ctrl or Shift clicks all extend
                    // from the same first frame.
                    m_frame_items.SelectRange(prev, e.FrameItem.Id);
                    m_select_start_frame = Math.Min(m_click_id, e.FrameItem.Id);
                    m_select_end_frame = Math.Max(m_click_id, e.FrameItem.Id);
                }
            }

            // The current item moves even when no range could be selected; the redraw then
            // highlights it.
            m_video_info.NowItem = e.FrameItem.Id;
            ShowPage(m_now_page);
            if (this.FrameItemClick != null) this.FrameItemClick(this, e);

            // update side info
            int base_id = m_skip_now * m_now_page;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - base_id;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - base_id;
        }

        private void OnFrameItemDoubleClick(object sender, FenteRiaControl.biFrameItemEventArgs e)
        {
            // Only the current item changes here; the page is not redrawn.
            m_video_info.NowItem = e.FrameItem.Id;
            if (this.FrameItemDoubleClick != null) this.FrameItemDoubleClick(this, e);
        }

        private void SBMain_ValueChanged(object sender, EventArgs e)
        {
            // TBMain_ValueChanged and InitialFrameItems call ShowPage before they set the value,
            // so in those cases the page is not drawn twice.
            if (SBMain.Value != m_now_page) ShowPage(SBMain.Value);
            if (m_video_item == null) return;

            // update side information
            int StartId = m_skip_now * m_now_page;
            CTRLTimeLine.StartFrame = StartId;
            CTRLFrameTicks.FrameCount = m_video_item.FrameNumber - StartId;
            // Number of columns that still have a frame, rounded up by adding 0.9: 10 frames left
            // at step 3 gives 3.33+0.9, which truncates to 4.
            CTRLDuration.RealGapNum = (int)((m_video_item.FrameNumber - StartId) / (float)m_skip_now + 0.9f);
            CTRLTopInfo.ZeroTickFrame = StartId;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - StartId;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - StartId;
            CTRLTopInfo.StartTick = m_video_item.StartFrame - StartId;
            CTRLTopInfo.EndTick = m_video_item.EndFrame - StartId;
        }

        private void TBMain_ValueChanged(object sender, EventArgs e)
        {
            // The first shown frame is kept about the same when the step changes: base 20 at step
            // 2 becomes page 20/3 = 6, base 18, at step 3.
            int old_base = m_skip_now * m_now_page;

            m_skip_now = TBMain.Value;

            int new_page = old_base / m_skip_now;
            // The scroll bar range is updated before its value is set, so the new page falls
            // inside the new range.
            RefreshScrollBarBound();
            ShowPage(new_page);
            SBMain.Value = new_page;
            if (m_video_item == null) return;

            // update side information
            int StartId = m_skip_now * m_now_page;
            CTRLTimeLine.StartFrame = StartId;
            CTRLTimeLine.SkipFrame = m_skip_now;
            CTRLFrameTicks.FramePerGap = m_skip_now;
            CTRLFrameTicks.FrameCount = m_video_item.FrameNumber - StartId;
            // A duration of 1/step per column: step 4 gives 0.25.
            CTRLDuration.NormalDuration = 1D / m_skip_now;
            CTRLDuration.RealGapNum = (int)((m_video_item.FrameNumber - StartId) / (float)m_skip_now + 0.9f);
            CTRLTopInfo.ZeroTickFrame = StartId;
            CTRLTopInfo.FramePerGap = m_skip_now;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - StartId;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - StartId;
            CTRLTopInfo.StartTick = m_video_item.StartFrame - StartId;
            CTRLTopInfo.EndTick = m_video_item.EndFrame - StartId;
        }

        /// <summary>
        /// Clicking any of the four strips clears the selection and the anchor; the ticks sent
        /// afterwards are -1 minus the page base.
        /// </summary>
        private void PNLSide_Click(object sender, EventArgs e)
        {
            m_frame_items.UnselectAll();
            m_click_id = m_select_start_frame = m_select_end_frame = -1;
            ShowPage(m_now_page);

            // update side info
            int base_id = m_skip_now * m_now_page;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - base_id;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - base_id;
        }
        #endregion

        #region Context Menu Strip Event
        private void TSMISetA_Click(object sender, EventArgs e)
        {
            int id = m_video_info.NowItem;
            // A is moved only up to the current B, so the range never has start after end.
            if (id <= m_video_item.EndFrame)
            {
                m_video_item.StartFrame = id;
                CTRLTopInfo.StartTick = m_video_item.StartFrame - m_skip_now * m_now_page;
            }
        }

        private void TSMISetB_Click(object sender, EventArgs e)
        {
            int id = m_video_info.NowItem;
            // B is moved only down to the current A, for the same reason.
            if (id >= m_video_item.StartFrame)
            {
                m_video_item.EndFrame = id;
                CTRLTopInfo.EndTick = m_video_item.EndFrame - m_skip_now * m_now_page;
            }
        }

        private void TSMISetSelectionRange_Click(object sender, EventArgs e)
        {
            // Needs a selection; after a strip click both ends are -1 and nothing changes.
            if (m_select_start_frame >= 0 && m_select_end_frame >= 0)
            {
                m_video_item.StartFrame = m_select_start_frame;
                m_video_item.EndFrame = m_select_end_frame;
                int base_id = m_skip_now * m_now_page;
                CTRLTopInfo.StartTick = m_video_item.StartFrame - base_id;
                CTRLTopInfo.EndTick = m_video_item.EndFrame - base_id;
            }
        }

        private void TSMISetRangeSelected_Click(object sender, EventArgs e)
        {
            // The opposite of Set Selection As Range: the A/B range becomes the selection, with no
            // anchor set for range clicks.
            m_frame_items.SelectRange(m_video_item.StartFrame, m_video_item.EndFrame);

            m_select_start_frame = m_video_item.StartFrame;
            m_select_end_frame = m_video_item.EndFrame;

            ShowPage(m_now_page);

            // update side info
            int base_id = m_skip_now * m_now_page;
            CTRLTopInfo.SelectStartTick = m_select_start_frame - base_id;
            CTRLTopInfo.SelectEndTick = m_select_end_frame - base_id;
        }

        private void TSMISetAsZero_Click(object sender, EventArgs e)
        {
            // The current frame becomes frame 0; UpdateFrameItems then renumbers every item and
            // redraws the page.
            m_video_info.ZeroItem = m_video_info.NowItem;

            UpdateFrameItems();
        }

        private void TSMISaveAs_Click(object sender, EventArgs e)
        {
            // Only raises the event; any saving is left to whoever handles ClickSaveAs.
            if (ClickSaveAs != null) ClickSaveAs(this, new EventArgs());
        }
        #endregion
    }
}

/*
 * Main window that hosts three tabs: a recorder on the Acquire tab, a strip of frames from one
 * opened .bsi file on the Strip tab, and a per-video working view on the Working tab. Opening a
 * file, or the recorder finishing a save, goes through LoadAndOpenBsiFile. That method tears down
 * any current strip view and working view, builds a new FormStripView and caches its video and
 * info in m_now_video and m_now_info. The floating preview window follows frame clicks and the
 * form's position. Saving and waiting for the recorder at shutdown each run on a BackgroundWorker,
 * and the UI is locked or hidden until that worker completes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using FenteRiaControl;

namespace FenteRia
{
    public partial class FormBestViewer : System.Windows.Forms.Form
    {
        #region VARIABLE
        /// <summary>
        /// Output format picked in SaveVideo from the dialog's filter index; BMP also changes how
        /// the path is trimmed and which save method the worker calls.
        /// </summary>
        private enum SaveType
        {
            MPEG = 0,
            MP4 = 1,
            BMP = 2
        }
        /// <summary>
        /// Selects which strip view property SetToolStrip pushes to every open strip view.
        /// </summary>
        private enum ToolStripType
        {
            AlignTime = 0,
            AlignFrame = 1,
            TimeLine = 2,
            FrameTicks = 3,
            Marker = 4,
            TopInfo = 5
        }
        #endregion

        #region VARIABLE : FORM
        private System.Windows.Forms.MenuStrip MSMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TSMIOpen;
        private System.Windows.Forms.ToolStripMenuItem TSMISaveAs;
        private System.Windows.Forms.TabControl TabCMain;
        private System.Windows.Forms.TabPage TabPageStrip;
        private System.Windows.Forms.TableLayoutPanel TLPNLStripMain;
        private System.Windows.Forms.ToolStrip TSStrip;
        private System.Windows.Forms.TabPage TapPageWorking;
        private System.Windows.Forms.OpenFileDialog OFDialog;
        private System.Windows.Forms.Panel PNLStripMain;
        private System.Windows.Forms.ToolStripButton TSBTNAlignTime;
        private System.Windows.Forms.ToolStripButton TSBTNAlignFrame;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton TSBTNTimeLine;
        private System.Windows.Forms.ToolStripButton TSBTNFrameTicks;
        private System.Windows.Forms.ToolStripButton TSBTNMarker;
        private System.Windows.Forms.ToolStripButton TSBTNTopInfo;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TSMIAbout;
        private System.Windows.Forms.StatusStrip SSMain;
        private System.Windows.Forms.ToolStripStatusLabel TSSLState;
        private System.Windows.Forms.Panel PNLWorkingMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton TSBTNPreview;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem TSMIExit;
        /// <summary>
        /// Runs the export off the UI thread; its IsBusy flag is what blocks Open and Save As while
        /// an export is in progress.
        /// </summary>
        private System.ComponentModel.BackgroundWorker BWorkerSaveVideo;
        private System.Windows.Forms.TabPage TabPageAcquire;
        private System.Windows.Forms.Panel PNLAcquireMain;
        /// <summary>
        /// Polls the recorder during shutdown so the form can close only after the recorder stops
        /// reporting busy.
        /// </summary>
        private System.ComponentModel.BackgroundWorker BWorkerWaitRecorderFinish;
        private System.ComponentModel.Container components;
        #endregion

        #region VARIABLE : INTERNAL
        /// <summary>
        /// LoadAndOpenBsiFile clears this list before adding, so on that path it holds a single
        /// view, and other code reads only index 0.
        /// </summary>
        private List<FenteRia.FormStripView> m_strip_view_list;
        private FenteRia.FormWorkingView m_working_view;
        private FenteRia.FormRecorder m_recorder_view;
        /// <summary>
        /// Created with closing disabled; FormBestViewer_FormClosed turns closing back on.
        /// </summary>
        private FormPreview m_preview_form;
        private ControlSaveFileDialog m_save_form;
        private FormWait m_wait_form;

        /// <summary>
        /// Shortcuts to the current strip view's video item and info; null when nothing is open,
        /// which the save handlers check before exporting.
        /// </summary>
        private biHiVideoItem m_now_video;
        private biVideoInfo m_now_info;
        private SaveType m_save_type;
        /// <summary>
        /// m_save_start through m_save_path are written by SaveVideo on the UI thread and read by
        /// BWorkerSaveVideo_DoWork on the worker thread. They must not change while the worker is
        /// busy.
        /// </summary>
        private int m_save_start;
        private int m_save_end;
        private int m_save_frame_rate;
        private string m_save_path;
        #endregion

        #region CONSTRUCT / DESTRUCT
        /// <summary>
        /// If InitializeComponent or InitialData throws, the form is disposed in the finally block
        /// before the exception leaves the constructor.
        /// </summary>
        public FormBestViewer()
        {
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                this.InitialData();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container on an explicit dispose, and still reaches the base
        /// dispose even if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion

        #region WNDPROC
        /// <summary>
        /// Forwards system suspend and resume power notifications to the embedded recorder. Every
        /// message, handled or not, is still passed to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x218)  // WM_POWERBROADCAST = 0x218
            {
                uint PBT_EVENT = (uint)m.WParam.ToInt32();
                switch (PBT_EVENT)
                {
                    case 0x0004: // PBT_APMSUSPEND
                        m_recorder_view.EnterSuspend();
                        break;
                    case 0x0007: // PBT_APMRESUMESUSPEND
                    case 0x0012: // PBT_APMRESUMEAUTOMATIC
                        m_recorder_view.ResumeFromSuspend();
                        break;
                    default:
                        break;
                }
            }
            base.WndProc(ref m);
        }
        #endregion

        #region INITIAL : Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBestViewer));
            MSMain = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TSMIOpen = new System.Windows.Forms.ToolStripMenuItem();
            TSMISaveAs = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            TSMIExit = new System.Windows.Forms.ToolStripMenuItem();
            viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TSMIAbout = new System.Windows.Forms.ToolStripMenuItem();
            TabCMain = new System.Windows.Forms.TabControl();
            TabPageAcquire = new System.Windows.Forms.TabPage();
            PNLAcquireMain = new System.Windows.Forms.Panel();
            TabPageStrip = new System.Windows.Forms.TabPage();
            TLPNLStripMain = new System.Windows.Forms.TableLayoutPanel();
            TSStrip = new System.Windows.Forms.ToolStrip();
            TSBTNAlignTime = new System.Windows.Forms.ToolStripButton();
            TSBTNAlignFrame = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            TSBTNTimeLine = new System.Windows.Forms.ToolStripButton();
            TSBTNFrameTicks = new System.Windows.Forms.ToolStripButton();
            TSBTNMarker = new System.Windows.Forms.ToolStripButton();
            TSBTNTopInfo = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            TSBTNPreview = new System.Windows.Forms.ToolStripButton();
            PNLStripMain = new System.Windows.Forms.Panel();
            TapPageWorking = new System.Windows.Forms.TabPage();
            PNLWorkingMain = new System.Windows.Forms.Panel();
            OFDialog = new System.Windows.Forms.OpenFileDialog();
            SSMain = new System.Windows.Forms.StatusStrip();
            TSSLState = new System.Windows.Forms.ToolStripStatusLabel();
            BWorkerSaveVideo = new System.ComponentModel.BackgroundWorker();
            BWorkerWaitRecorderFinish = new System.ComponentModel.BackgroundWorker();
            MSMain.SuspendLayout();
            TabCMain.SuspendLayout();
            TabPageAcquire.SuspendLayout();
            TabPageStrip.SuspendLayout();
            TLPNLStripMain.SuspendLayout();
            TSStrip.SuspendLayout();
            TapPageWorking.SuspendLayout();
            SSMain.SuspendLayout();
            SuspendLayout();
            // 
            // MSMain
            // 
            MSMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileToolStripMenuItem,
            viewToolStripMenuItem,
            helpToolStripMenuItem});
            MSMain.Location = new System.Drawing.Point(0, 0);
            MSMain.Name = "MSMain";
            MSMain.Size = new System.Drawing.Size(964, 24);
            MSMain.TabIndex = 0;
            MSMain.Text = "MenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            TSMIOpen,
            TSMISaveAs,
            toolStripSeparator3,
            TSMIExit});
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            fileToolStripMenuItem.Text = "File";
            // 
            // TSMIOpen
            // 
            TSMIOpen.Name = "TSMIOpen";
            TSMIOpen.Size = new System.Drawing.Size(128, 22);
            TSMIOpen.Text = "Open";
            TSMIOpen.Click += new System.EventHandler(TSMIOpen_Click);
            // 
            // TSMISaveAs
            // 
            TSMISaveAs.Name = "TSMISaveAs";
            TSMISaveAs.Size = new System.Drawing.Size(128, 22);
            TSMISaveAs.Text = "Save As...";
            TSMISaveAs.Click += new System.EventHandler(TSMISaveAs_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(125, 6);
            // 
            // TSMIExit
            // 
            TSMIExit.Name = "TSMIExit";
            TSMIExit.Size = new System.Drawing.Size(128, 22);
            TSMIExit.Text = "Exit";
            TSMIExit.Click += new System.EventHandler(TSMIExit_Click);
            // 
            // viewToolStripMenuItem
            // 
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            viewToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            viewToolStripMenuItem.Text = "View";
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            TSMIAbout});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            helpToolStripMenuItem.Text = "Help";
            // 
            // TSMIAbout
            // 
            TSMIAbout.Name = "TSMIAbout";
            TSMIAbout.Size = new System.Drawing.Size(152, 22);
            TSMIAbout.Text = "About";
            TSMIAbout.Click += new System.EventHandler(TSMIAbout_Click);
            // 
            // TabCMain
            // 
            TabCMain.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right;
            TabCMain.Controls.Add(TabPageAcquire);
            TabCMain.Controls.Add(TabPageStrip);
            TabCMain.Controls.Add(TapPageWorking);
            TabCMain.Location = new System.Drawing.Point(0, 27);
            TabCMain.Name = "TabCMain";
            TabCMain.SelectedIndex = 0;
            TabCMain.Size = new System.Drawing.Size(964, 655);
            TabCMain.TabIndex = 1;
            TabCMain.SelectedIndexChanged += new System.EventHandler(TabCMain_SelectedIndexChanged);
            // 
            // TabPageAcquire
            // 
            TabPageAcquire.Controls.Add(PNLAcquireMain);
            TabPageAcquire.Location = new System.Drawing.Point(4, 22);
            TabPageAcquire.Margin = new System.Windows.Forms.Padding(0);
            TabPageAcquire.Name = "TabPageAcquire";
            TabPageAcquire.Size = new System.Drawing.Size(956, 629);
            TabPageAcquire.TabIndex = 2;
            TabPageAcquire.Text = "Acquire View";
            TabPageAcquire.UseVisualStyleBackColor = true;
            // 
            // PNLAcquireMain
            // 
            PNLAcquireMain.Dock = System.Windows.Forms.DockStyle.Fill;
            PNLAcquireMain.Location = new System.Drawing.Point(0, 0);
            PNLAcquireMain.Name = "PNLAcquireMain";
            PNLAcquireMain.Size = new System.Drawing.Size(956, 629);
            PNLAcquireMain.TabIndex = 0;
            // 
            // TabPageStrip
            // 
            TabPageStrip.Controls.Add(TLPNLStripMain);
            TabPageStrip.Location = new System.Drawing.Point(4, 22);
            TabPageStrip.Margin = new System.Windows.Forms.Padding(0);
            TabPageStrip.Name = "TabPageStrip";
            TabPageStrip.Size = new System.Drawing.Size(956, 629);
            TabPageStrip.TabIndex = 0;
            TabPageStrip.Text = "Strip View";
            TabPageStrip.UseVisualStyleBackColor = true;
            // 
            // TLPNLStripMain
            // 
            TLPNLStripMain.ColumnCount = 1;
            TLPNLStripMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            TLPNLStripMain.Controls.Add(TSStrip, 0, 0);
            TLPNLStripMain.Controls.Add(PNLStripMain, 0, 1);
            TLPNLStripMain.Dock = System.Windows.Forms.DockStyle.Fill;
            TLPNLStripMain.Location = new System.Drawing.Point(0, 0);
            TLPNLStripMain.Name = "TLPNLStripMain";
            TLPNLStripMain.RowCount = 2;
            TLPNLStripMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            TLPNLStripMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            TLPNLStripMain.Size = new System.Drawing.Size(956, 629);
            TLPNLStripMain.TabIndex = 0;
            // 
            // TSStrip
            // 
            TSStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            TSStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            TSBTNAlignTime,
            TSBTNAlignFrame,
            toolStripSeparator1,
            TSBTNTimeLine,
            TSBTNFrameTicks,
            TSBTNMarker,
            TSBTNTopInfo,
            toolStripSeparator2,
            TSBTNPreview});
            TSStrip.Location = new System.Drawing.Point(0, 0);
            TSStrip.Name = "TSStrip";
            TSStrip.Size = new System.Drawing.Size(956, 32);
            TSStrip.TabIndex = 1;
            TSStrip.Text = "toolStrip1";
            // 
            // TSBTNAlignTime
            // 
            TSBTNAlignTime.Checked = true;
            TSBTNAlignTime.CheckOnClick = true;
            TSBTNAlignTime.CheckState = System.Windows.Forms.CheckState.Checked;
            TSBTNAlignTime.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNAlignTime.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNAlignTime.Image")));
            TSBTNAlignTime.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNAlignTime.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNAlignTime.Margin = new System.Windows.Forms.Padding(1);
            TSBTNAlignTime.Name = "TSBTNAlignTime";
            TSBTNAlignTime.Size = new System.Drawing.Size(28, 30);
            TSBTNAlignTime.Text = "TimeAlign";
            TSBTNAlignTime.Click += new System.EventHandler(TSBTNAlignTime_Click);
            // 
            // TSBTNAlignFrame
            // 
            TSBTNAlignFrame.CheckOnClick = true;
            TSBTNAlignFrame.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNAlignFrame.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNAlignFrame.Image")));
            TSBTNAlignFrame.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNAlignFrame.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNAlignFrame.Margin = new System.Windows.Forms.Padding(1);
            TSBTNAlignFrame.Name = "TSBTNAlignFrame";
            TSBTNAlignFrame.Size = new System.Drawing.Size(28, 30);
            TSBTNAlignFrame.Text = "FrameAlign";
            TSBTNAlignFrame.Click += new System.EventHandler(TSBTNAlignFrame_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 32);
            // 
            // TSBTNTimeLine
            // 
            TSBTNTimeLine.CheckOnClick = true;
            TSBTNTimeLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNTimeLine.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNTimeLine.Image")));
            TSBTNTimeLine.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNTimeLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNTimeLine.Margin = new System.Windows.Forms.Padding(1);
            TSBTNTimeLine.Name = "TSBTNTimeLine";
            TSBTNTimeLine.Size = new System.Drawing.Size(28, 30);
            TSBTNTimeLine.Text = "TimeLine";
            TSBTNTimeLine.Click += new System.EventHandler(TSBTNTimeLine_Click);
            // 
            // TSBTNFrameTicks
            // 
            TSBTNFrameTicks.CheckOnClick = true;
            TSBTNFrameTicks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNFrameTicks.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNFrameTicks.Image")));
            TSBTNFrameTicks.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNFrameTicks.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNFrameTicks.Margin = new System.Windows.Forms.Padding(1);
            TSBTNFrameTicks.Name = "TSBTNFrameTicks";
            TSBTNFrameTicks.Size = new System.Drawing.Size(28, 30);
            TSBTNFrameTicks.Text = "FrameTicks";
            TSBTNFrameTicks.Click += new System.EventHandler(TSBTNFrameTicks_Click);
            // 
            // TSBTNMarker
            // 
            TSBTNMarker.CheckOnClick = true;
            TSBTNMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNMarker.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNMarker.Image")));
            TSBTNMarker.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNMarker.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNMarker.Margin = new System.Windows.Forms.Padding(1);
            TSBTNMarker.Name = "TSBTNMarker";
            TSBTNMarker.Size = new System.Drawing.Size(28, 30);
            TSBTNMarker.Text = "Marker";
            TSBTNMarker.Click += new System.EventHandler(TSBTNMarker_Click);
            // 
            // TSBTNTopInfo
            // 
            TSBTNTopInfo.CheckOnClick = true;
            TSBTNTopInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNTopInfo.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNTopInfo.Image")));
            TSBTNTopInfo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNTopInfo.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNTopInfo.Margin = new System.Windows.Forms.Padding(1);
            TSBTNTopInfo.Name = "TSBTNTopInfo";
            TSBTNTopInfo.Size = new System.Drawing.Size(28, 30);
            TSBTNTopInfo.Text = "TopInfo";
            TSBTNTopInfo.Click += new System.EventHandler(TSBTNTopInfo_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 32);
            // 
            // TSBTNPreview
            // 
            TSBTNPreview.CheckOnClick = true;
            TSBTNPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TSBTNPreview.Image = ((System.Drawing.Image)(resources.GetObject("TSBTNPreview.Image")));
            TSBTNPreview.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            TSBTNPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            TSBTNPreview.Margin = new System.Windows.Forms.Padding(1);
            TSBTNPreview.Name = "TSBTNPreview";
            TSBTNPreview.Size = new System.Drawing.Size(28, 30);
            TSBTNPreview.Text = "Preview";
            TSBTNPreview.Click += new System.EventHandler(TSBTNPreview_Click);
            // 
            // PNLStripMain
            // 
            PNLStripMain.AutoScroll = true;
            PNLStripMain.Dock = System.Windows.Forms.DockStyle.Fill;
            PNLStripMain.Location = new System.Drawing.Point(0, 32);
            PNLStripMain.Margin = new System.Windows.Forms.Padding(0);
            PNLStripMain.Name = "PNLStripMain";
            PNLStripMain.Size = new System.Drawing.Size(956, 597);
            PNLStripMain.TabIndex = 2;
            // 
            // TapPageWorking
            // 
            TapPageWorking.Controls.Add(PNLWorkingMain);
            TapPageWorking.Location = new System.Drawing.Point(4, 22);
            TapPageWorking.Margin = new System.Windows.Forms.Padding(0);
            TapPageWorking.Name = "TapPageWorking";
            TapPageWorking.Size = new System.Drawing.Size(956, 629);
            TapPageWorking.TabIndex = 1;
            TapPageWorking.Text = "Working View";
            TapPageWorking.UseVisualStyleBackColor = true;
            // 
            // PNLWorkingMain
            // 
            PNLWorkingMain.Dock = System.Windows.Forms.DockStyle.Fill;
            PNLWorkingMain.Location = new System.Drawing.Point(0, 0);
            PNLWorkingMain.Name = "PNLWorkingMain";
            PNLWorkingMain.Size = new System.Drawing.Size(956, 629);
            PNLWorkingMain.TabIndex = 0;
            // 
            // OFDialog
            // 
            OFDialog.FileName = "openFileDialog1";
            // 
            // SSMain
            // 
            SSMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            TSSLState});
            SSMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            SSMain.Location = new System.Drawing.Point(0, 685);
            SSMain.Name = "SSMain";
            SSMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            SSMain.Size = new System.Drawing.Size(964, 22);
            SSMain.SizingGrip = false;
            SSMain.TabIndex = 2;
            SSMain.Text = "StatusStrip";
            // 
            // TSSLState
            // 
            TSSLState.ActiveLinkColor = System.Drawing.Color.Yellow;
            TSSLState.BackColor = System.Drawing.SystemColors.Control;
            TSSLState.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            TSSLState.LinkColor = System.Drawing.Color.Yellow;
            TSSLState.Name = "TSSLState";
            TSSLState.Size = new System.Drawing.Size(44, 17);
            TSSLState.Text = "Ready";
            // 
            // BWorkerSaveVideo
            // 
            BWorkerSaveVideo.DoWork += new System.ComponentModel.DoWorkEventHandler(BWorkerSaveVideo_DoWork);
            BWorkerSaveVideo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BWorkerSaveVideo_RunWorkerCompleted);
            // 
            // BWorkerWaitRecorderFinish
            // 
            BWorkerWaitRecorderFinish.DoWork += new System.ComponentModel.DoWorkEventHandler(BWorkerWaitRecorderFinish_DoWork);
            BWorkerWaitRecorderFinish.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BWorkerWaitRecorderFinish_RunWorkerCompleted);
            // 
            // FormBestViewer
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(964, 707);
            Controls.Add(SSMain);
            Controls.Add(TabCMain);
            Controls.Add(MSMain);
            MainMenuStrip = MSMain;
            MinimumSize = new System.Drawing.Size(720, 735);
            Name = "FormBestViewer";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "FenteRia";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormBestViewer_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormBestViewer_FormClosed);
            Shown += new System.EventHandler(FormBestViewer_Shown);
            LocationChanged += new System.EventHandler(FormBestViewer_LocationChanged);
            MSMain.ResumeLayout(false);
            MSMain.PerformLayout();
            TabCMain.ResumeLayout(false);
            TabPageAcquire.ResumeLayout(false);
            TabPageStrip.ResumeLayout(false);
            TLPNLStripMain.ResumeLayout(false);
            TLPNLStripMain.PerformLayout();
            TSStrip.ResumeLayout(false);
            TSStrip.PerformLayout();
            TapPageWorking.ResumeLayout(false);
            SSMain.ResumeLayout(false);
            SSMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        #region INIALIZATION
        /// <summary>
        /// Sets up the objects the handlers depend on. It must run after InitializeComponent,
        /// because it adds the recorder to PNLAcquireMain and sets the filter on OFDialog.
        /// </summary>
        private void InitialData()
        {
            OFDialog.Filter = "Image Files (*.bsi)|*.bsi|All Files (*.*)|*.*";

            m_strip_view_list = new List<FormStripView>();

            m_preview_form = new FormPreview();
            // Keeps the preview from being closed on its own while the main window lives; closing
            // is enabled again in FormBestViewer_FormClosed.
            m_preview_form.EnableClose = false;

            m_save_form = new ControlSaveFileDialog();

            m_now_video = null;
            m_now_info = null;

            // The recorder form is embedded as a borderless, non-top-level child that fills the
            // Acquire panel. Its save events let this form release the open file and then reopen
            // the recorded one.
            m_recorder_view = new FormRecorder();
            m_recorder_view.SaveVideoPrepare += new System.EventHandler(this.OnRecorderSavePrepare);
            m_recorder_view.SaveVideoDone += new System.EventHandler(this.OnRecorderSaveDone);
            m_recorder_view.FormBorderStyle = FormBorderStyle.None;
            m_recorder_view.Dock = DockStyle.Fill;
            m_recorder_view.TopLevel = false;
            m_recorder_view.Visible = true;

            PNLAcquireMain.Controls.Add(m_recorder_view);

            // Wait Form
            m_wait_form = new FormWait();
        }

        #endregion

        #region FUNCTION
        /// <summary>
        /// Replaces whatever is open with the given .bsi file. The old strip view is saved, its
        /// video item and the view are disposed, and the working view is dropped. A new strip view
        /// is then built with the current toolbar state, the preview and shortcuts are updated, and
        /// the Strip tab is selected.
        /// </summary>
        private void LoadAndOpenBsiFile(string file)
        {
            // clear first
            if (m_strip_view_list.Count >= 1)
            {
                // The controls are detached from the panel before the view is disposed, and the
                // list is cleared so no handler can still reach the old view.
                PNLStripMain.Controls.Clear();
                FormStripView strip_view = m_strip_view_list[0];
                m_strip_view_list.Clear();
                // Save is called while the view and its video item are still alive, before either
                // is disposed.
                strip_view.Save();
                if (strip_view.VideoItem != null)
                {
                    strip_view.VideoItem.Dispose();
                }
                if (strip_view != null)
                {
                    strip_view.Dispose();
                }

                // Cleared so the preview stops pointing at an image from the video item just
                // disposed.
                m_preview_form.Image = null;

                PNLWorkingMain.Controls.Clear();
                if (m_working_view != null)
                {
                    m_working_view.Dispose();
                }
                m_working_view = null;
            }

            FileInfo file_info = new FileInfo(file);
            // The companion comment file sits next to the video with the extension swapped; for
            // example, C:\data\run1.bsi gives C:\data\run1.comment.
            string file_path_comment = file_info.DirectoryName + "\\" + file_info.Name.Substring(0, file_info.Name.Length - file_info.Extension.Length) + ".comment";
            FormStripView strip_view_add = new FormStripView();
            // These handlers route frame selection, double-click, Save As and closing from the
            // strip view back to this form.
            strip_view_add.FrameItemClick += new EventHandler(OnFrameItemClick);
            strip_view_add.FrameItemDoubleClick += new EventHandler(OnFrameItemDoubleClick);
            strip_view_add.ClickSaveAs += new EventHandler(OnClickSaveAs);
            strip_view_add.Closed += new EventHandler(OnFormStripViewClosed);
            strip_view_add.Load(file, file_path_comment);

            strip_view_add.Dock = DockStyle.Top;
            strip_view_add.TopLevel = false;
            strip_view_add.Visible = true;

            // 0 means time alignment and 1 means frame alignment, the same mapping SetToolStrip
            // uses, so a new view matches the toolbar buttons.
            int time_line_type = (TSBTNAlignTime.Checked == true) ? 0 : 1;
            strip_view_add.TimeLineType = time_line_type;
            strip_view_add.ShowTimeLine = TSBTNTimeLine.Checked;
            strip_view_add.ShowFrameTicks = TSBTNFrameTicks.Checked;
            strip_view_add.ShowComment = TSBTNMarker.Checked;
            strip_view_add.ShowTopInfo = TSBTNTopInfo.Checked;

            PNLStripMain.Controls.Add(strip_view_add);
            m_strip_view_list.Add(strip_view_add);

            // Renders the current frame first, so NowImage is ready for the preview on the next
            // line.
            strip_view_add.VideoItem.UpdateImage(strip_view_add.VideoInfo.NowItem);

            m_preview_form.Image = strip_view_add.VideoItem.NowImage;

            // shortcut link
            m_now_video = strip_view_add.VideoItem;
            m_now_info = strip_view_add.VideoInfo;

            this.Focus();

            // Index 1 is the Strip View tab, because the pages are added Acquire, Strip, Working.
            TabCMain.SelectedIndex = 1;
        }
        /// <summary>
        /// Applies one toolbar toggle to every open strip view. The two align buttons map onto the
        /// same TimeLineType: AlignTime checked gives 0, and AlignFrame checked gives 1. Their
        /// click handlers always pass true, so the result is 0 or 1 respectively.
        /// </summary>
        private void SetToolStrip(ToolStripType type, bool @checked)
        {
            foreach (FormStripView strip_view in m_strip_view_list)
            {
                switch (type)
                {
                    case ToolStripType.AlignTime:
                        {
                            int time_line_type = (@checked == true) ? 0 : 1;
                            strip_view.TimeLineType = time_line_type;
                            break;
                        }
                    case ToolStripType.AlignFrame:
                        {
                            int time_line_type = (@checked == true) ? 1 : 0;
                            strip_view.TimeLineType = time_line_type;
                            break;
                        }
                    case ToolStripType.TimeLine:
                        {
                            strip_view.ShowTimeLine = @checked;
                            break;
                        }
                    case ToolStripType.FrameTicks:
                        {
                            strip_view.ShowFrameTicks = @checked;
                            break;
                        }
                    case ToolStripType.Marker:
                        {
                            strip_view.ShowComment = @checked;
                            break;
                        }
                    case ToolStripType.TopInfo:
                        {
                            strip_view.ShowTopInfo = @checked;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Shows the save dialog, seeded with the video's zero item and its current start and end
        /// frames. If the dialog returns OK, it records the range, rate, format and path for the
        /// worker, locks the tabs and starts BWorkerSaveVideo.
        /// </summary>
        private void SaveVideo()
        {
            m_save_form.ZeroId = m_now_info.ZeroItem;
            m_save_form.RangeStart = m_now_video.StartFrame;
            m_save_form.RangeEnd = m_now_video.EndFrame;
            if (m_save_form.ShowDialog() == DialogResult.OK)
            {
                // set global save variable
                m_save_frame_rate = m_save_form.FrameRate;
                // Save all covers every frame; for a 500-frame video, m_save_start is 0 and
                // m_save_end is 499.
                if (m_save_form.SaveAll == true)
                {
                    m_save_start = 0;
                    m_save_end = m_now_video.FrameNumber - 1;
                }
                else
                {
                    m_save_start = m_save_form.RangeStart;
                    m_save_end = m_save_form.RangeEnd;

                    // update range
                    m_now_video.StartFrame = m_save_start;
                    m_now_video.EndFrame = m_save_end;
                }

                // Filter index 1 maps to MP4, 2 to MPEG and 3 to BMP. Any other index leaves
                // m_save_type at its previous value, which starts as MPEG.
                switch (m_save_form.FileDlgFilterIndex)
                {
                    case 1:
                        {
                            // MP4
                            m_save_type = SaveType.MP4;
                            break;
                        }
                    case 2:
                        {
                            // MPEG
                            m_save_type = SaveType.MPEG;
                            break;
                        }
                    case 3:
                        {
                            // BMP
                            m_save_type = SaveType.BMP;
                            break;
                        }
                }
                m_save_path = m_save_form.FileDlgFileName;
                if (m_save_type == SaveType.BMP)
                {
                    // For BMP, the last four characters (the extension) are cut off, so shot.bmp
                    // becomes shot. That base path is then passed to SaveBmp.
                    m_save_path = m_save_path.Substring(0, m_save_path.Length - 4);
                }

                TSSLState.Text = "Save Video...";
                // Disabling the tabs stops view switching during the export;
                // BWorkerSaveVideo_RunWorkerCompleted enables them again.
                TabCMain.Enabled = false;

                BWorkerSaveVideo.RunWorkerAsync();
            }
        }
        #endregion

        #region SLOT
        /// <summary>
        /// Runs when the recorder raises SaveVideoPrepare. It performs the same teardown as
        /// LoadAndOpenBsiFile and also clears the shortcuts, so Save As refuses until a file is
        /// reopened.
        /// </summary>
        private void OnRecorderSavePrepare(object sender, EventArgs e)
        {
            // clear first
            if (m_strip_view_list.Count >= 1)
            {
                PNLStripMain.Controls.Clear();
                FormStripView strip_view = m_strip_view_list[0];
                m_strip_view_list.Clear();
                strip_view.Save();
                if (strip_view.VideoItem != null)
                {
                    strip_view.VideoItem.Dispose();
                }
                if (strip_view != null)
                {
                    strip_view.Dispose();
                }

                m_preview_form.Image = null;

                PNLWorkingMain.Controls.Clear();
                if (m_working_view != null)
                {
                    m_working_view.Dispose();
                }
                m_working_view = null;

                m_now_video = null;
                m_now_info = null;
            }
        }
        /// <summary>
        /// Opens the file the recorder just wrote, which also switches to the Strip tab.
        /// </summary>
        private void OnRecorderSaveDone(object sender, EventArgs e)
        {
            // load and open
            LoadAndOpenBsiFile(m_recorder_view.VideoFilePath);
        }
        /// <summary>
        /// Renders the strip view's current item and shows it in the preview.
        /// </summary>
        private void OnFrameItemClick(object sender, EventArgs e)
        {
            FormStripView form_view = sender as FormStripView;
            if (form_view != null)
            {
                form_view.VideoItem.UpdateImage(form_view.VideoInfo.NowItem);
                m_preview_form.Image = form_view.VideoItem.NowImage;

                this.Focus();
            }
        }
        /// <summary>
        /// Replaces any working view with a new one bound to the same video item and info, then
        /// selects the Working tab. If the tab actually changes, TabCMain_SelectedIndexChanged
        /// starts the new view.
        /// </summary>
        private void OnFrameItemDoubleClick(object sender, EventArgs e)
        {
            FormStripView form_view = sender as FormStripView;
            if (form_view != null)
            {
                PNLWorkingMain.Controls.Clear();
                if (m_working_view != null)
                {
                    m_working_view.Dispose();
                }
                m_working_view = new FormWorkingView();
                m_working_view.Dock = DockStyle.Fill;
                m_working_view.TopLevel = false;
                m_working_view.Visible = true;
                m_working_view.InitialVideo(form_view.VideoItem, form_view.VideoInfo);
                PNLWorkingMain.Controls.Add(m_working_view);

                TabCMain.SelectedIndex = 2;
            }
        }
        /// <summary>
        /// Uses the same guards as the Save As menu item: there must be a current video, and no
        /// export may already be running.
        /// </summary>
        private void OnClickSaveAs(object sender, EventArgs e)
        {
            if (m_now_video == null)
            {
                FormMessage.ShowMessage("Warning", "Unknown Video!!");
                return;
            }
            if (BWorkerSaveVideo.IsBusy == true)
            {
                FormMessage.ShowMessage("Warning", "Processing Save!!");
                return;
            }
            this.SaveVideo();
        }
        /// <summary>
        /// Runs when a strip view closes. It saves the view, disposes its video item, removes it
        /// from the list and drops the working view and shortcuts, so later saves report an unknown
        /// video.
        /// </summary>
        private void OnFormStripViewClosed(object sender, EventArgs e)
        {
            FormStripView strip_view = sender as FormStripView;
            if (strip_view != null)
            {
                strip_view.Save();

                if (strip_view.VideoItem != null)
                {
                    strip_view.VideoItem.Dispose();
                }
                m_strip_view_list.Remove(strip_view);

                m_preview_form.Image = null;

                PNLWorkingMain.Controls.Clear();
                if (m_working_view != null)
                {
                    m_working_view.Dispose();
                }
                m_working_view = null;

                m_now_video = null;
                m_now_info = null;
            }
        }

        /// <summary>
        /// Raised by the video item during an export, so it may arrive on the worker thread; Invoke
        /// re-enters this method on the UI thread before the label is touched.
        /// </summary>
        private void OnSaveVideoProgressChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(OnSaveVideoProgressChanged), sender, e);
            }
            else
            {
                if (m_now_video != null)
                {
                    int progress = m_now_video.SaveProgress;
                    TSSLState.Text = "Processing...." + progress.ToString();
                    // Toggling IsLink flips the label between its normal color and the yellow link
                    // color. For example, progress 30 shows plain text and 31 shows yellow, which
                    // gives a blinking effect while the export runs.
                    if (m_now_video.SaveProgress % 3 == 0)
                    {
                        TSSLState.IsLink = false;
                    }
                    else
                    {
                        TSSLState.IsLink = true;
                    }
                }
            }
        }
        #endregion

        #region EVENT
        /// <summary>
        /// Puts the assembly's four-part version in the title bar.
        /// </summary>
        private void FormBestViewer_Shown(object sender, EventArgs e)
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = "FenteRia - " + string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
        }

        /// <summary>
        /// When the recorder reports 0 from CheckIsEnableClose, this close is cancelled. Instead
        /// the recording is closed, a wait window is shown, the main form is hidden and
        /// BWorkerWaitRecorderFinish polls until the recorder is done; its completion handler calls
        /// Close again, which then falls through to the default case.
        /// </summary>
        private void FormBestViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (m_recorder_view.CheckIsEnableClose())
            {
                case 0:
                    {
                        // recorder is busy, close and wait
                        m_recorder_view.CloseRecord();

                        m_wait_form.CaptionStr = "Warning!!";
                        m_wait_form.MessageStr = "Application is closing,  please wait....";
                        m_wait_form.Show();
                        // DoEvents lets the wait window paint before control returns.
                        System.Windows.Forms.Application.DoEvents();
                        BWorkerWaitRecorderFinish.RunWorkerAsync();
                        // hide
                        this.Visible = false;
                        e.Cancel = true;
                        break;
                    }
                default:
                    {
                        // recorder is close, do nothing
                        break;
                    }
            }
        }
        /// <summary>
        /// Lets the preview window close now that the main form is gone, and saves the remaining
        /// strip view.
        /// </summary>
        private void FormBestViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_preview_form != null)
            {
                m_preview_form.EnableClose = true;
            }

            if (m_strip_view_list.Count >= 1)
            {
                m_strip_view_list[0].Save();
            }
        }

        /// <summary>
        /// Keeps the preview docked to the right of the main window, 10 px past its right edge and
        /// 50 px below its top. If that spot does not fit the primary screen's working area, the
        /// preview moves to the form's left edge with its bottom level with the form's bottom. For
        /// example, a 964 px wide form at (100,100) puts the preview at (1074,150) when it fits.
        /// </summary>
        private void FormBestViewer_LocationChanged(object sender, EventArgs e)
        {
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            #region Correction
            {
                Point location = this.Location;
                Size size = this.Size;
                Point location_new = new Point(location.X + size.Width + 10, location.Y + 50);
                Rectangle area = new Rectangle(location_new, m_preview_form.Size);

                if (screen.Contains(area) == false)
                {
                    location_new = new Point(location.X, this.Height + location.Y - m_preview_form.Height);
                }

                m_preview_form.Location = location_new;
            }
            #endregion
        }

        /// <summary>
        /// Index 0 is Acquire, 1 is Strip and 2 is Working. The working view runs only while its
        /// tab is shown, and the preview is visible only on the Strip tab, where it follows the
        /// Preview button.
        /// </summary>
        private void TabCMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (TabCMain.SelectedIndex)
            {
                case 0:
                    {
                        // Acquire
                        if (m_working_view != null)
                        {
                            m_working_view.Stop();
                        }
                        break;
                    }
                case 1:
                    {
                        // Strip
                        if (m_working_view != null)
                        {
                            m_working_view.Stop();
                            if (m_strip_view_list.Count > 0)
                            {
                                // The frame items are refreshed after the working view stops, so
                                // the strip reflects any changes made there.
                                m_strip_view_list[0].UpdateFrameItems();
                            }
                        }

                        m_preview_form.Visible = TSBTNPreview.Checked;
                        break;
                    }
                case 2:
                    {
                        // Working
                        m_preview_form.Visible = false;
                        if (m_working_view != null)
                        {
                            m_working_view.Start();
                        }
                        break;
                    }
            }
        }

        #endregion

        #region MENU EVENT
        /// <summary>
        /// Opening is refused while an export runs, because loading disposes the video item the
        /// worker is saving from.
        /// </summary>
        private void TSMIOpen_Click(object sender, EventArgs e)
        {
            if (BWorkerSaveVideo.IsBusy == true)
            {
                FormMessage.ShowMessage("Warning", "Processing Save!!");
                return;
            }

            if (OFDialog.ShowDialog() == DialogResult.OK)
            {
                this.LoadAndOpenBsiFile(OFDialog.FileName);
            }
        }
        private void TSMISaveAs_Click(object sender, EventArgs e)
        {
            if (m_now_video == null)
            {
                FormMessage.ShowMessage("Warning", "Unknown Video!!");
                return;
            }
            if (BWorkerSaveVideo.IsBusy == true)
            {
                FormMessage.ShowMessage("Warning", "Processing Save!!");
                return;
            }
            this.SaveVideo();
        }
        /// <summary>
        /// Queries WMI Win32_VideoController and appends each adapter name. Names after the first
        /// go on a new line, indented to line up under the Display label in the About text. Any
        /// exception is swallowed, leaving whatever was collected so far.
        /// </summary>
        private void GetDisplayInfo(ref string pszDisplayInfo)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("select * from Win32_VideoController")))
                using (ManagementObjectCollection results = searcher.Get())
                foreach (ManagementObject video_controller in results)
                {
                    if ("" != pszDisplayInfo)
                    {
                        pszDisplayInfo += "\n                  ";
                    }
                    pszDisplayInfo += (string)video_controller["Name"];
                }
            }
            catch (Exception)
            {
            }
        }
        private void TSMIExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region TOOLSTRIP EVENT
        /// <summary>
        /// The two align buttons act as a radio pair: they check on click, so the clicked one is
        /// forced back to checked and the other cleared.
        /// </summary>
        private void TSBTNAlignTime_Click(object sender, EventArgs e)
        {
            TSBTNAlignTime.Checked = true;
            TSBTNAlignFrame.Checked = false;
            SetToolStrip(ToolStripType.AlignTime, TSBTNAlignTime.Checked);
        }
        private void TSBTNAlignFrame_Click(object sender, EventArgs e)
        {
            TSBTNAlignTime.Checked = false;
            TSBTNAlignFrame.Checked = true;
            SetToolStrip(ToolStripType.AlignFrame, TSBTNAlignFrame.Checked);
        }
        private void TSBTNTimeLine_Click(object sender, EventArgs e)
        {
            SetToolStrip(ToolStripType.TimeLine, TSBTNTimeLine.Checked);
        }
        private void TSBTNFrameTicks_Click(object sender, EventArgs e)
        {
            SetToolStrip(ToolStripType.FrameTicks, TSBTNFrameTicks.Checked);
        }
        private void TSBTNMarker_Click(object sender, EventArgs e)
        {
            SetToolStrip(ToolStripType.Marker, TSBTNMarker.Checked);
        }
        private void TSBTNTopInfo_Click(object sender, EventArgs e)
        {
            SetToolStrip(ToolStripType.TopInfo, TSBTNTopInfo.Checked);
        }
        /// <summary>
        /// Focus goes back to the main form after toggling the preview.
        /// </summary>
        private void TSBTNPreview_Click(object sender, EventArgs e)
        {
            m_preview_form.Visible = TSBTNPreview.Checked;

            this.Focus();
        }
        #endregion

        #region HELP EVENT
        /// <summary>
        /// Gathers the version, display adapters, USB host details and camera firmware and FPGA
        /// versions into one message; fields the callees leave unset stay empty.
        /// </summary>
        private void TSMIAbout_Click(object sender, EventArgs e)
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string display_info = "";
            string host_name = "", speed_type = "", serial_number = "";
            string firmware_ver = "", fpga_ver = "";
            this.GetDisplayInfo(ref display_info);
            m_recorder_view.GetUSBHostInfo(ref host_name, ref speed_type, ref serial_number);
            m_recorder_view.GetCameraVersionInfo(ref firmware_ver, ref fpga_ver);

            FormMessage.ShowMessage("About FenteRia", string.Format(
                "FenteRia {0}.{1}.{2}.{3}\n\nDisplay :         {4}\nUSB Host :       {5}\nUSB Speed :     {6}\nSerial Number : {7}\nFirmware :       {8}\nFPGA :             {9}",
                version.Major, version.Minor, version.Build, version.Revision, display_info,
                host_name, speed_type, serial_number, firmware_ver, fpga_ver));
        }
        #endregion

        #region BACKGROUND WORKER
        /// <summary>
        /// Runs on the worker thread. The progress handler is subscribed here and unsubscribed in
        /// RunWorkerCompleted, and the bool returned by the save call becomes e.Result.
        /// </summary>
        private void BWorkerSaveVideo_DoWork(object sender, DoWorkEventArgs e)
        {
            // Hook
            m_now_video.SaveVideoProgressChanged += OnSaveVideoProgressChanged;

            if (m_save_type == SaveType.BMP)
            {
                e.Result = m_now_video.SaveBmp(m_save_path, m_save_start, m_save_end);
            }
            else
            {
                // Any non-BMP type other than MP4 is passed to SaveVideo as mpeg.
                string format = (m_save_type == SaveType.MP4) ? "mp4" : "mpeg";
                e.Result = m_now_video.SaveVideo(m_save_path, m_save_start, m_save_end, m_save_frame_rate, format);
            }
        }
        /// <summary>
        /// Runs on the UI thread. It unhooks progress, unlocks the tabs and resets the status
        /// label. An error or cancellation shows a generic message; a true result opens the saved
        /// path with the shell, and false shows the video item's NowError.
        /// </summary>
        private void BWorkerSaveVideo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // UnHook
            if (m_now_video != null)
            {
                m_now_video.SaveVideoProgressChanged -= OnSaveVideoProgressChanged;
            }

            TabCMain.Enabled = true;
            TSSLState.IsLink = false;
            TSSLState.Text = "Ready";

            if (e.Cancelled == true || e.Error != null)
            {
                FormMessage.ShowMessage("Warning", "Save File Error!!");
            }
            else
            {
                bool result = (bool)e.Result;
                if (result == true)
                {
                    // Exec
                    System.Diagnostics.Process.Start(m_save_path);
                }
                else
                {
                    FormMessage.ShowMessage("Warning", "Save File Error!! " + m_now_video.NowError.ToString());
                }
            }
        }
        /// <summary>
        /// Sleeps in 100 ms steps on the worker thread until CheckIsEnableClose no longer returns
        /// 0, so the UI thread stays free during shutdown.
        /// </summary>
        private void BWorkerWaitRecorderFinish_DoWork(object sender, DoWorkEventArgs e)
        {
            #region LOOP
            {
                switch (m_recorder_view.CheckIsEnableClose())
                {
                    case 0:
                        {
                            // recorder is busy, close and wait
                            do
                            {
                                System.Threading.Thread.Sleep(100);
                            } while (m_recorder_view.CheckIsEnableClose() == 0);
                            break;
                        }
                    default:
                        {
                            // recorder is close, do nothing
                            break;
                        }
                }
            }
            #endregion
        }
        /// <summary>
        /// Hides the wait window and calls Close again; with the recorder no longer busy,
        /// FormBestViewer_FormClosing lets the close proceed.
        /// </summary>
        private void BWorkerWaitRecorderFinish_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_wait_form.Hide();

            // close
            this.Close();
        }

        #endregion
    }
}

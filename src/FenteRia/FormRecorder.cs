/*
 * Configures a USB camera (resolution, exposure time, gain, auto-shot rate), starts a live
 * preview, and arms a trigger that records a fixed number of frames split into pre-trigger and
 * post-trigger parts. The Preview button validates the settings and starts capture through
 * StartGrabImageFromCamera. A display BackgroundWorker drains a native image ring buffer and
 * marshals each bitmap to the picture box with Invoke. UI handlers and workers coordinate through
 * Int32 flag fields used as booleans (0 or nonzero), mainly m_bIsStopProcess, m_bIsStartSaveFile,
 * m_bIsStopPreview and m_bIsStopRecord. An owner form stops work with CloseRecord and then polls
 * CheckIsEnableClose until both stop flags are set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using System.Diagnostics;

using System.Xml;                       // for read, modify xml
using System.Threading;
using System.Management;
using IUSBCamera;
using HQ.Controls;
using FenteRiaControl;

namespace FenteRia
{
    public partial class FormRecorder : Form
    {
        #region --- Parameters ---
        #region --- Data Member ---
        /// <summary>
        /// Zoomable picture box that shows frames; UpdateImage sets its Image and AutoZoom, and the
        /// Fit, 1:1 and zoom buttons call into it.
        /// </summary>
        private HQ.Controls.hqGridPictureBox    PBImageView;
        private Button BtnShowImage;
        private OpenFileDialog OFDialog;
        /// <summary>
        /// Started by BtnGrabeImage_Click and cancelled by BtnStopGrabImage_Click; its completion
        /// handler only logs.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bkWorker_GetVideo;
        private Button BtnGrabeImage;
        private Button BtnStopGrabImage;
        private ComboBox comboBoxResolution;
        private Label lblResolution;
        private Button btnGetParameter;
        private Label lblSensorType;
        private TextBox txtSensorType;
        private Label lblExposureTime;
        private ComboBox comboBoxExposureTime;
        private TextBox txtExposureTime;
        private System.Windows.Forms.Label lblTimeUnit;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.ComboBox comboBoxGain;
        private Label lblAutoShotSpeed;
        private TextBox txtAutoShotSpeed;
        private Label lblAutoShotSpeedUnit_FPS;
        private Label lblAutoShotNote;
        private Button BtnExit;
        private Button BtnSpeedGrab;
        private Button BtnStopSpeedGrab;
        private System.Windows.Forms.Label lblInformation;
        /// <summary>
        /// Cancelled together with bkWorker_DisplayImage by the stop and close paths when no file
        /// save is in progress.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bkWorker_ShowVideo;
        private System.Windows.Forms.Label lblDisplayFrameRate;
        /// <summary>
        /// Its range is 0 to the record frame count; the value is the number of pre-trigger frames
        /// and Maximum minus Value is the post-trigger count.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarTirgger;
        private System.Windows.Forms.Label lblTriggerInfo1;
        private System.Windows.Forms.Label lblTriggerInfo2;
        private System.Windows.Forms.Label lblTriggerInfo3;
        private System.Windows.Forms.GroupBox groupBoxRecord;
        private System.Windows.Forms.Label lblTriggerSetting;
        private System.Windows.Forms.TextBox textBoxTrigger;
        private System.Windows.Forms.TextBox textBoxMaxFrameNumber;
        private System.Windows.Forms.Label lblMaxFrameNumber;
        private System.Windows.Forms.TextBox textBoxRecordFrameNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BtnTrigger;
        private System.Windows.Forms.ProgressBar progressBarProcess;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblProgressInformation;
        /// <summary>
        /// Runs bkWorker_DisplayImage_DoWork, which keeps draining m_pRingBufferImage until
        /// CancellationPending is set.
        /// </summary>
        private BackgroundWorker bkWorker_DisplayImage;
        private Button btnFit;
        private Button btnRealSize;
        private Button btnZoomIn;
        private Button btnZoomOut;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtRecordTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBoxTrigger;
        private System.Windows.Forms.GroupBox groupBoxDevice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxTriggerPrecentage;
        private System.Windows.Forms.TextBox textBoxPostTriggerFrames;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblPreTriggerInfo;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxPostTriggerTimes;
        private System.Windows.Forms.TextBox textBoxPreTriggerTimes;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.ComponentModel.Container components;

        private biHiVideoItem m_video_item;
        private biVideoInfo m_video_info;

        // 硬體資訊
        private IUSBCamera.biCamera m_biCamera;
        
        // 靜態資料
        private Int32 m_bIsInitial;         // Initial we need setting paramters before start grab video
        /// <summary>
        /// Set to 1 in FormRecorder_Shown; FormRecorder_VisibleChanged re-reads camera information
        /// only after this is set.
        /// </summary>
        private Int32 m_bIsShownWindow;
        /// <summary>
        /// With m_i32CameraMaxHeight, used by Resolution_DropDown to centre the chosen window on
        /// the sensor.
        /// </summary>
        private Int32 m_i32CameraMaxWidth;
        private Int32 m_i32CameraMaxHeight;
        private Int32 m_i32InternalRingBufferCnt;

        private unsafe Byte* m_pReceiveDataBufferInfo;  // Here to record Grab thread ring buffer information
        private unsafe Byte* m_pImageDataBufferInfo;    // Used to record Show video thread ring buffer information
        private Int32 m_i32CurBufferSize;               // 1 Frame item need buffer size 
        private Int32 m_i32CurTempBufferIndex;          // used to identify received buffer index

        private Int32 m_i32CurImageBufferIndex;         // Record current show index item
        private Int32 m_bIsStopGrabImage;
        private Int32 m_i32CurInternalFullCount;        // here to record internal FIFO try to wait show image thread, if FIFO is fulled
                                                        // it will pass to show image thread for display imager
        private UInt32 m_dwFrameCounter;

        /// <summary>
        /// Chosen by ReCalculateShowInfoBase from the measured frame rate: 10, 20, 200 or 500.
        /// </summary>
        private Int32 m_i32ShowInfoIndexBase;
        private double m_dFrequency;
        private Int32 m_i32StartTime;
        private Int32 m_i32EndTime;
        private Int32 m_i32StartDisplayTime;
        private Int32 m_i32EndDisplayTime;
        /// <summary>
        /// m_i32Width, m_i32Height and m_i32Pixel tell GetImageFromBuffer how to turn one ring
        /// buffer entry into a bitmap in the display worker.
        /// </summary>
        private Int32 m_i32Width;
        private Int32 m_i32Height;
        private Int32 m_i32Pixel;

        private Int32 m_i32RecordTime;
        private Int32 m_uSkipFramesCount;           // Here to record show skip frame count if frame rate is too fast
        /// <summary>
        /// Recomputed by ReCalculateFrameDividBase through TryToMeetHumanEye or
        /// TryToGetHigherFrameRate.
        /// </summary>
        private Int32 m_i32FrameDividBase;          // Here to record show skip frame count base if frame rate is too fast
        private UInt32 m_dwProcessFrameCount;       // Here to record process frame count
        private UInt32 m_dwShowFrameCount;          // Here to record show frame count

        /// <summary>
        /// Upper bound enforced by textBoxRecordFrameNumber_TextChanged; recalculated whenever the
        /// resolution changes.
        /// </summary>
        private Int32 m_i32MaxFrame;                // Max Record Frame set by user 
        private Int32 m_i32ExposureTime;
        private Int32 m_i32LastProgressValue;

        /// <summary>
        /// Set to 1 by CloseRecord and BtnStopSpeedGrab_Click and cleared by BtnSpeedGrab_Click;
        /// FormRecorder_VisibleChanged re-reads camera info only while it is nonzero.
        /// </summary>
        private Int32 m_bIsStopProcess;
        /// <summary>
        /// Set by BtnTrigger_Click; once set, UpdateFrameRate also drives the progress bar.
        /// </summary>
        private Int32 m_bIsTriggerEnable;
        /// <summary>
        /// While nonzero, the stop and close paths only disable buttons and leave the workers
        /// running.
        /// </summary>
        private Int32 m_bIsStartSaveFile;
        private Int32 m_bIsPreviewMode;
        /// <summary>
        /// Set by CloseRecord.
        /// </summary>
        private Int32 m_bIsCloseMode;
        /// <summary>
        /// CheckIsEnableClose reports the form closable only when this and m_bIsStopRecord are both
        /// nonzero; BtnSpeedGrab_Click clears both.
        /// </summary>
        private Int32 m_bIsStopPreview;
        private Int32 m_bIsStopRecord;
        /// <summary>
        /// Record frames minus pre-trigger frames, computed in BtnTrigger_Click; it is the
        /// denominator of the progress percentage in UpdateFrameRate.
        /// </summary>
        private Int32 m_i32ReceiveExtraFrame;

        /// <summary>
        /// Count compared against m_i32ReceiveExtraFrame to get the progress percentage.
        /// </summary>
        private Int32 m_i32CurReceiveExtraFrame;
        private String m_csVideoFolderPath;
        /// <summary>
        /// Exposed read-only through VideoFilePath.
        /// </summary>
        private String m_video_file_path;

        private unsafe C_MtLargeMemRingBuffer* m_pLargeRingBuffer;
        
        private unsafe C_BV_CyUSB_ImageStreamRingBuffer* m_pRingBuffer;
        /// <summary>
        /// Consumed by the display worker, which reads each entry with OutPtr and releases it with
        /// OutDone.
        /// </summary>
        private unsafe C_BV_CyUSB_ImageStreamRingBuffer* m_pRingBufferImage;
        private unsafe C_RawImageVideoFile* m_phRawImageVideoFile;

        #region --- notify part ---
        private unsafe void* m_hDeviceNotify;              // device notify handler
        #endregion

        // Here to record need modify resolution / not
        private Int32 m_bIsModifyResolution;            // Default is 0, while resolution is modified will update to 1

        private unsafe CpuUsage* m_pCPU_LoadingMeter;
        #endregion

        // sent signal to main dialog if parameter is select from main dialog (start/ stop)
        public event System.EventHandler SaveVideoPrepare;
        /// <summary>
        /// Raised through raise_SaveVideoDone.
        /// </summary>
        public event System.EventHandler SaveVideoDone;
        #endregion

        #region --- help function ---
        /// <summary>
        /// Sets close mode. If preview or record is still running (either stop flag is 0), it
        /// raises the stop flag and disables Stop and Trigger. With no file being saved it also
        /// hides the progress UI and cancels both workers; during a save the workers are left to
        /// finish the write. The owner then polls CheckIsEnableClose.
        /// </summary>
        public void CloseRecord()   // used by main dialog close function
        {
            m_bIsCloseMode = 1;
            if((0 == m_bIsStopPreview) || (0 == m_bIsStopRecord))
            {   // while preview mode or record mode, need let stop job before close 
                m_bIsStopProcess = 1;

                // A file is being written, so the workers must not be cancelled here or the
                // recording would be cut short.
                if (0 != m_bIsStartSaveFile)
                {
                    // need to disable button on FormRecorder 
                    // message need new thread to give form recorder 
                    // waiting for data writing done message
                    this.BtnStopSpeedGrab.Enabled = false;
                    this.BtnTrigger.Enabled = false;
                }
                else    // no data no complete file, just stop process
                {
                    this.BtnStopSpeedGrab.Enabled = false;
                    this.BtnTrigger.Enabled = false;
                    this.progressBarProcess.Visible = false;
                    this.lblProgressInformation.Visible = false;
                    // CancelAsync only sets CancellationPending; the display loop exits the next
                    // time it checks that flag at the end of a pass.
                    this.bkWorker_ShowVideo.CancelAsync();
                    this.bkWorker_DisplayImage.CancelAsync();
                }
            }
        }

        // used by main dialog check is this dialog close done or not
        public Int32 CheckIsEnableClose()
        {
            // Both flags must be nonzero; for example, preview stopped while the record flag is
            // still 0 gives 0.
            if((0 != m_bIsStopPreview) && (0 != m_bIsStopRecord))
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Uses the Stop button's Enabled state as the sign that capture is running, and runs the
        /// same stop path with a null sender.
        /// </summary>
        public void EnterSuspend()
        {
            if (BtnStopSpeedGrab.Enabled)
                this.BtnStopSpeedGrab_Click(null, null);
        }
        public void ResumeFromSuspend()
        {
            // PostMessageW queues the message and returns at once, so whatever handles 0x0504 runs
            // later on the UI thread's message loop, not inside this call.
            NativeMethods.PostMessageW(this.Handle, 0x0504, 0, 0);
        }
         
        /// <summary>
        /// Forwards to m_biCamera, which fills the three ref strings; m_biCamera must already be
        /// assigned.
        /// </summary>
        public void GetUSBHostInfo(
            ref String pszUSBHostName,
            ref String pszUSBSpeedType,
            ref String pszCameraSerialNumber
        )
        {
            m_biCamera.GetUSBHostInfo(ref pszUSBHostName, ref pszUSBSpeedType, ref pszCameraSerialNumber);
        }

        /// <summary>
        /// Forwards to m_biCamera, which fills the firmware and FPGA version strings.
        /// </summary>
        public void GetCameraVersionInfo(
            ref String pszFirmwareVer,
            ref String pszFPGAVer
        )
        {
            m_biCamera.GetCameraDeviceVersionStr(ref pszFirmwareVer, ref pszFPGAVer);
        }
        #endregion

        #region --- UI design ---
        /// <summary>
        /// Builds and places every control and wires their events. The resolution and exposure
        /// combos use SelectionChangeCommitted, which fires only on a user choice, so setting
        /// SelectedIndex from code (as UndoExposureSettings does) does not call their handlers
        /// again. The gain combo uses SelectedValueChanged, which also fires when code changes the
        /// selection. The auto-shot controls are created hidden, and the three workers get
        /// cancellation support and their handlers after layout resumes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRecorder));
            this.BtnShowImage = new System.Windows.Forms.Button();
            this.OFDialog = new System.Windows.Forms.OpenFileDialog();
            this.bkWorker_GetVideo = new System.ComponentModel.BackgroundWorker();
            this.BtnGrabeImage = new System.Windows.Forms.Button();
            this.BtnStopGrabImage = new System.Windows.Forms.Button();
            this.comboBoxResolution = new System.Windows.Forms.ComboBox();
            this.lblResolution = new System.Windows.Forms.Label();
            this.btnGetParameter = new System.Windows.Forms.Button();
            this.lblSensorType = new System.Windows.Forms.Label();
            this.txtSensorType = new System.Windows.Forms.TextBox();
            this.lblExposureTime = new System.Windows.Forms.Label();
            this.comboBoxExposureTime = new System.Windows.Forms.ComboBox();
            this.txtExposureTime = new System.Windows.Forms.TextBox();
            this.lblTimeUnit = new System.Windows.Forms.Label();
            this.lblGain = new System.Windows.Forms.Label();
            this.comboBoxGain = new System.Windows.Forms.ComboBox();
            this.lblAutoShotSpeed = new System.Windows.Forms.Label();
            this.txtAutoShotSpeed = new System.Windows.Forms.TextBox();
            this.lblAutoShotSpeedUnit_FPS = new System.Windows.Forms.Label();
            this.lblAutoShotNote = new System.Windows.Forms.Label();
            this.BtnExit = new System.Windows.Forms.Button();
            this.BtnSpeedGrab = new System.Windows.Forms.Button();
            this.BtnStopSpeedGrab = new System.Windows.Forms.Button();
            this.lblInformation = new System.Windows.Forms.Label();
            this.bkWorker_ShowVideo = new System.ComponentModel.BackgroundWorker();
            this.lblDisplayFrameRate = new System.Windows.Forms.Label();
            this.trackBarTirgger = new System.Windows.Forms.TrackBar();
            this.lblTriggerInfo1 = new System.Windows.Forms.Label();
            this.lblTriggerInfo2 = new System.Windows.Forms.Label();
            this.lblTriggerInfo3 = new System.Windows.Forms.Label();
            this.groupBoxRecord = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRecordTime = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxRecordFrameNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxMaxFrameNumber = new System.Windows.Forms.TextBox();
            this.lblMaxFrameNumber = new System.Windows.Forms.Label();
            this.lblTriggerSetting = new System.Windows.Forms.Label();
            this.textBoxTrigger = new System.Windows.Forms.TextBox();
            this.PBImageView = new HQ.Controls.hqGridPictureBox();
            this.BtnTrigger = new System.Windows.Forms.Button();
            this.progressBarProcess = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxTrigger = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxPostTriggerTimes = new System.Windows.Forms.TextBox();
            this.textBoxPreTriggerTimes = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxPostTriggerFrames = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lblPreTriggerInfo = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxTriggerPrecentage = new System.Windows.Forms.TextBox();
            this.groupBoxDevice = new System.Windows.Forms.GroupBox();
            this.lblProgressInformation = new System.Windows.Forms.Label();
            this.bkWorker_DisplayImage = new System.ComponentModel.BackgroundWorker();
            this.btnFit = new System.Windows.Forms.Button();
            this.btnRealSize = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTirgger)).BeginInit();
            this.groupBoxRecord.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBoxTrigger.SuspendLayout();
            this.groupBoxDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSensorType
            // 
            this.lblSensorType.AutoSize = true;
            this.lblSensorType.Location = new System.Drawing.Point(18, 27);
            this.lblSensorType.Name = "lblSensorType";
            this.lblSensorType.Size = new System.Drawing.Size(83, 16);
            this.lblSensorType.TabIndex = 0;
            this.lblSensorType.Text = "Model Type :";
            // 
            // txtSensorType
            // 
            this.txtSensorType.Location = new System.Drawing.Point(128, 22);
            this.txtSensorType.Name = "txtSensorType";
            this.txtSensorType.ReadOnly = true;
            this.txtSensorType.Size = new System.Drawing.Size(122, 23);
            this.txtSensorType.TabIndex = 1;
            // 
            // lblResolution
            // 
            this.lblResolution.AutoSize = true;
            this.lblResolution.Location = new System.Drawing.Point(24, 54);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(77, 16);
            this.lblResolution.TabIndex = 2;
            this.lblResolution.Text = "Resolution : ";
            // 
            // comboBoxResolution
            // 
            this.comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResolution.FormattingEnabled = true;
            this.comboBoxResolution.Location = new System.Drawing.Point(128, 48);
            this.comboBoxResolution.Name = "comboBoxResolution";
            this.comboBoxResolution.Size = new System.Drawing.Size(122, 24);
            this.comboBoxResolution.TabIndex = 3;
            this.comboBoxResolution.SelectionChangeCommitted += new System.EventHandler(this.Resolution_DropDown);
            // 
            // lblExposureTime
            // 
            this.lblExposureTime.AutoSize = true;
            this.lblExposureTime.Location = new System.Drawing.Point(4, 82);
            this.lblExposureTime.Name = "lblExposureTime";
            this.lblExposureTime.Size = new System.Drawing.Size(97, 16);
            this.lblExposureTime.TabIndex = 4;
            this.lblExposureTime.Text = "Exposure Time :";
            // 
            // comboBoxExposureTime
            // 
            this.comboBoxExposureTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExposureTime.FormattingEnabled = true;
            this.comboBoxExposureTime.Location = new System.Drawing.Point(128, 76);
            this.comboBoxExposureTime.Name = "comboBoxExposureTime";
            this.comboBoxExposureTime.Size = new System.Drawing.Size(122, 24);
            this.comboBoxExposureTime.TabIndex = 5;
            this.comboBoxExposureTime.SelectionChangeCommitted += new System.EventHandler(this.ExposureTime_Changed);
            // 
            // txtExposureTime
            // 
            this.txtExposureTime.Location = new System.Drawing.Point(129, 105);
            this.txtExposureTime.Name = "txtExposureTime";
            this.txtExposureTime.Size = new System.Drawing.Size(66, 23);
            this.txtExposureTime.TabIndex = 6;
            this.txtExposureTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtExposureTime.TextChanged += new System.EventHandler(this.txtExposureTime_Changed);
            // 
            // lblTimeUnit
            // 
            this.lblTimeUnit.AutoSize = true;
            this.lblTimeUnit.Location = new System.Drawing.Point(211, 109);
            this.lblTimeUnit.Name = "lblTimeUnit";
            this.lblTimeUnit.Size = new System.Drawing.Size(36, 16);
            this.lblTimeUnit.TabIndex = 7;
            this.lblTimeUnit.Text = "u sec";
            // 
            // lblGain
            // 
            this.lblGain.AutoSize = true;
            this.lblGain.Location = new System.Drawing.Point(61, 134);
            this.lblGain.Name = "lblGain";
            this.lblGain.Size = new System.Drawing.Size(40, 16);
            this.lblGain.TabIndex = 8;
            this.lblGain.Text = "Gain :";
            // 
            // comboBoxGain
            // 
            this.comboBoxGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGain.FormattingEnabled = true;
            this.comboBoxGain.Location = new System.Drawing.Point(128, 131);
            this.comboBoxGain.Name = "comboBoxGain";
            this.comboBoxGain.Size = new System.Drawing.Size(66, 24);
            this.comboBoxGain.TabIndex = 9;
            this.comboBoxGain.SelectedValueChanged += new System.EventHandler(this.comboBoxGain_Changed);
            // 
            // btnGetParameter
            // 
            this.btnGetParameter.Location = new System.Drawing.Point(196, 132);
            this.btnGetParameter.Name = "btnGetParameter";
            this.btnGetParameter.Size = new System.Drawing.Size(54, 24);
            this.btnGetParameter.TabIndex = 10;
            this.btnGetParameter.Text = "Get Settings";
            this.btnGetParameter.UseVisualStyleBackColor = true;
            this.btnGetParameter.Click += new System.EventHandler(this.btnGetParameter_Click);
            // 
            // lblAutoShotSpeed
            // 
            this.lblAutoShotSpeed.AutoSize = true;
            this.lblAutoShotSpeed.Location = new System.Drawing.Point(3, 167);
            this.lblAutoShotSpeed.Name = "lblAutoShotSpeed";
            this.lblAutoShotSpeed.Size = new System.Drawing.Size(111, 16);
            this.lblAutoShotSpeed.TabIndex = 11;
            this.lblAutoShotSpeed.Text = "Auto Shot Speed :";
            this.lblAutoShotSpeed.Hide();
            // 
            // txtAutoShotSpeed
            // 
            this.txtAutoShotSpeed.Location = new System.Drawing.Point(130, 164);
            this.txtAutoShotSpeed.Name = "txtAutoShotSpeed";
            this.txtAutoShotSpeed.Size = new System.Drawing.Size(75, 23);
            this.txtAutoShotSpeed.TabIndex = 12;
            this.txtAutoShotSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAutoShotSpeed.AcceptsReturn = true;
            this.txtAutoShotSpeed.TextChanged += new System.EventHandler(this.txtAutoShotSpeed_Changed);
            this.txtAutoShotSpeed.Hide();
            // 
            // lblAutoShotSpeedUnit_FPS
            // 
            this.lblAutoShotSpeedUnit_FPS.AutoSize = true;
            this.lblAutoShotSpeedUnit_FPS.Location = new System.Drawing.Point(214, 167);
            this.lblAutoShotSpeedUnit_FPS.Name = "lblAutoShotSpeedUnit_FPS";
            this.lblAutoShotSpeedUnit_FPS.Size = new System.Drawing.Size(25, 16);
            this.lblAutoShotSpeedUnit_FPS.TabIndex = 13;
            this.lblAutoShotSpeedUnit_FPS.Text = "fps";
            this.lblAutoShotSpeedUnit_FPS.Hide();
            // 
            // lblAutoShotNote
            // 
            this.lblAutoShotNote.AutoSize = true;
            this.lblAutoShotNote.Location = new System.Drawing.Point(3, 187);
            this.lblAutoShotNote.Name = "lblAutoShotNote";
            this.lblAutoShotNote.Size = new System.Drawing.Size(250, 16);
            this.lblAutoShotNote.Text = "(Set 0 fps to disable \"Auto Shot Speed\")";
            this.lblAutoShotNote.Hide();
            // 
            // groupBoxDevice
            // 
            this.groupBoxDevice.Controls.Add(this.lblSensorType);
            this.groupBoxDevice.Controls.Add(this.comboBoxResolution);
            this.groupBoxDevice.Controls.Add(this.lblResolution);
            this.groupBoxDevice.Controls.Add(this.btnGetParameter);
            this.groupBoxDevice.Controls.Add(this.txtSensorType);
            this.groupBoxDevice.Controls.Add(this.lblExposureTime);
            this.groupBoxDevice.Controls.Add(this.comboBoxGain);
            this.groupBoxDevice.Controls.Add(this.comboBoxExposureTime);
            this.groupBoxDevice.Controls.Add(this.lblGain);
            this.groupBoxDevice.Controls.Add(this.txtExposureTime);
            this.groupBoxDevice.Controls.Add(this.lblTimeUnit);
            this.groupBoxDevice.Controls.Add(this.lblAutoShotSpeedUnit_FPS);
            this.groupBoxDevice.Controls.Add(this.txtAutoShotSpeed);
            this.groupBoxDevice.Controls.Add(this.lblAutoShotSpeed);
            this.groupBoxDevice.Controls.Add(this.lblAutoShotNote);
            this.groupBoxDevice.Location = new System.Drawing.Point(6, 7);
            this.groupBoxDevice.Name = "groupBoxDevice";
            this.groupBoxDevice.Size = new System.Drawing.Size(263, 210);
            this.groupBoxDevice.TabIndex = 14;
            this.groupBoxDevice.TabStop = false;
            this.groupBoxDevice.Text = "Camera Settings";
            // 
            // lblMaxFrameNumber
            // 
            this.lblMaxFrameNumber.AutoSize = true;
            this.lblMaxFrameNumber.Location = new System.Drawing.Point(25, 20);
            this.lblMaxFrameNumber.Name = "lblMaxFrameNumber";
            this.lblMaxFrameNumber.Size = new System.Drawing.Size(82, 16);
            this.lblMaxFrameNumber.TabIndex = 15;
            this.lblMaxFrameNumber.Text = "Max Frames :";
            // 
            // textBoxMaxFrameNumber
            // 
            this.textBoxMaxFrameNumber.Location = new System.Drawing.Point(138, 20);
            this.textBoxMaxFrameNumber.Name = "textBoxMaxFrameNumber";
            this.textBoxMaxFrameNumber.ReadOnly = true;
            this.textBoxMaxFrameNumber.Size = new System.Drawing.Size(78, 23);
            this.textBoxMaxFrameNumber.TabIndex = 16;
            this.textBoxMaxFrameNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 16);
            this.label1.TabIndex = 17;
            this.label1.Text = "Record Frames :";
            // 
            // textBoxRecordFrameNumber
            // 
            this.textBoxRecordFrameNumber.Location = new System.Drawing.Point(138, 50);
            this.textBoxRecordFrameNumber.Name = "textBoxRecordFrameNumber";
            this.textBoxRecordFrameNumber.Size = new System.Drawing.Size(78, 23);
            this.textBoxRecordFrameNumber.TabIndex = 18;
            this.textBoxRecordFrameNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxRecordFrameNumber.TextChanged += new System.EventHandler(this.textBoxRecordFrameNumber_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 16);
            this.label2.TabIndex = 19;
            this.label2.Text = "Record Time :";
            // 
            // txtRecordTime
            // 
            this.txtRecordTime.Location = new System.Drawing.Point(138, 78);
            this.txtRecordTime.Name = "txtRecordTime";
            this.txtRecordTime.ReadOnly = true;
            this.txtRecordTime.Size = new System.Drawing.Size(79, 23);
            this.txtRecordTime.TabIndex = 20;
            this.txtRecordTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(218, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 16);
            this.label3.TabIndex = 21;
            this.label3.Text = "sec";
            // 
            // groupBoxRecord
            // 
            this.groupBoxRecord.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxRecord.Controls.Add(this.label3);
            this.groupBoxRecord.Controls.Add(this.txtRecordTime);
            this.groupBoxRecord.Controls.Add(this.label2);
            this.groupBoxRecord.Controls.Add(this.textBoxRecordFrameNumber);
            this.groupBoxRecord.Controls.Add(this.label1);
            this.groupBoxRecord.Controls.Add(this.textBoxMaxFrameNumber);
            this.groupBoxRecord.Controls.Add(this.lblMaxFrameNumber);
            this.groupBoxRecord.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.groupBoxRecord.Location = new System.Drawing.Point(6, 223);
            this.groupBoxRecord.Name = "groupBoxRecord";
            this.groupBoxRecord.Size = new System.Drawing.Size(263, 110);
            this.groupBoxRecord.TabIndex = 22;
            this.groupBoxRecord.TabStop = false;
            this.groupBoxRecord.Text = "Record Settings";
            // 
            // trackBarTirgger
            // 
            this.trackBarTirgger.Location = new System.Drawing.Point(1, 20);
            this.trackBarTirgger.Name = "trackBarTirgger";
            this.trackBarTirgger.Size = new System.Drawing.Size(251, 45);
            this.trackBarTirgger.TabIndex = 23;
            this.trackBarTirgger.Scroll += new System.EventHandler(this.trackBarTirgger_Scroll);
            // 
            // lblTriggerInfo1
            // 
            this.lblTriggerInfo1.AutoSize = true;
            this.lblTriggerInfo1.Location = new System.Drawing.Point(9, 49);
            this.lblTriggerInfo1.Name = "lblTriggerInfo1";
            this.lblTriggerInfo1.Size = new System.Drawing.Size(15, 16);
            this.lblTriggerInfo1.TabIndex = 24;
            this.lblTriggerInfo1.Text = "0";
            // 
            // lblTriggerInfo2
            // 
            this.lblTriggerInfo2.AutoSize = true;
            this.lblTriggerInfo2.Location = new System.Drawing.Point(118, 49);
            this.lblTriggerInfo2.Name = "lblTriggerInfo2";
            this.lblTriggerInfo2.Size = new System.Drawing.Size(22, 16);
            this.lblTriggerInfo2.TabIndex = 25;
            this.lblTriggerInfo2.Text = "50";
            // 
            // lblTriggerInfo3
            // 
            this.lblTriggerInfo3.AutoSize = true;
            this.lblTriggerInfo3.Location = new System.Drawing.Point(223, 49);
            this.lblTriggerInfo3.Name = "lblTriggerInfo3";
            this.lblTriggerInfo3.Size = new System.Drawing.Size(29, 16);
            this.lblTriggerInfo3.TabIndex = 26;
            this.lblTriggerInfo3.Text = "100";
            // 
            // lblTriggerSetting
            // 
            this.lblTriggerSetting.AutoSize = true;
            this.lblTriggerSetting.Location = new System.Drawing.Point(5, 72);
            this.lblTriggerSetting.Name = "lblTriggerSetting";
            this.lblTriggerSetting.Size = new System.Drawing.Size(122, 16);
            this.lblTriggerSetting.TabIndex = 27;
            this.lblTriggerSetting.Text = "Trigger Percentage :";
            // 
            // textBoxTriggerPrecentage
            // 
            this.textBoxTriggerPrecentage.Location = new System.Drawing.Point(160, 69);
            this.textBoxTriggerPrecentage.Name = "textBoxTriggerPrecentage";
            this.textBoxTriggerPrecentage.ReadOnly = true;
            this.textBoxTriggerPrecentage.Size = new System.Drawing.Size(67, 23);
            this.textBoxTriggerPrecentage.TabIndex = 28;
            this.textBoxTriggerPrecentage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;

            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(230, 73);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(19, 16);
            this.label4.TabIndex = 29;
            this.label4.Text = "%";
            // 
            // lblPreTriggerInfo
            // 
            this.lblPreTriggerInfo.AutoSize = true;
            this.lblPreTriggerInfo.Location = new System.Drawing.Point(11, 101);
            this.lblPreTriggerInfo.Name = "lblPreTriggerInfo";
            this.lblPreTriggerInfo.Size = new System.Drawing.Size(116, 16);
            this.lblPreTriggerInfo.TabIndex = 30;
            this.lblPreTriggerInfo.Text = "Pre-trigger frames :";
            // 
            // textBoxTrigger
            // 
            this.textBoxTrigger.Location = new System.Drawing.Point(160, 93);
            this.textBoxTrigger.Name = "textBoxTrigger";
            this.textBoxTrigger.ReadOnly = true;
            this.textBoxTrigger.Size = new System.Drawing.Size(67, 23);
            this.textBoxTrigger.TabIndex = 31;
            this.textBoxTrigger.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxTrigger.TextChanged += new System.EventHandler(this.textBoxTrigger_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(105, 125);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(42, 16);
            this.label6.TabIndex = 32;
            this.label6.Text = "Time :";
            // 
            // textBoxPreTriggerTimes
            // 
            this.textBoxPreTriggerTimes.Location = new System.Drawing.Point(160, 122);
            this.textBoxPreTriggerTimes.Name = "textBoxPreTriggerTimes";
            this.textBoxPreTriggerTimes.ReadOnly = true;
            this.textBoxPreTriggerTimes.Size = new System.Drawing.Size(67, 23);
            this.textBoxPreTriggerTimes.TabIndex = 33;
            this.textBoxPreTriggerTimes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(228, 125);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(26, 16);
            this.label8.TabIndex = 34;
            this.label8.Text = "sec";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(122, 16);
            this.label5.TabIndex = 35;
            this.label5.Text = "Post-trigger frames :";
            // 
            // textBoxPostTriggerFrames
            // 
            this.textBoxPostTriggerFrames.Location = new System.Drawing.Point(160, 149);
            this.textBoxPostTriggerFrames.Name = "textBoxPostTriggerFrames";
            this.textBoxPostTriggerFrames.ReadOnly = true;
            this.textBoxPostTriggerFrames.Size = new System.Drawing.Size(67, 23);
            this.textBoxPostTriggerFrames.TabIndex = 36;
            this.textBoxPostTriggerFrames.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(105, 178);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 16);
            this.label7.TabIndex = 37;
            this.label7.Text = "Time :";
            // 
            // textBoxPostTriggerTimes
            // 
            this.textBoxPostTriggerTimes.Location = new System.Drawing.Point(160, 175);
            this.textBoxPostTriggerTimes.Name = "textBoxPostTriggerTimes";
            this.textBoxPostTriggerTimes.ReadOnly = true;
            this.textBoxPostTriggerTimes.Size = new System.Drawing.Size(67, 23);
            this.textBoxPostTriggerTimes.TabIndex = 38;
            this.textBoxPostTriggerTimes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(228, 180);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(26, 16);
            this.label9.TabIndex = 39;
            this.label9.Text = "sec";
            // 
            // groupBoxTrigger
            // 
            this.groupBoxTrigger.Controls.Add(this.label9);
            this.groupBoxTrigger.Controls.Add(this.label8);
            this.groupBoxTrigger.Controls.Add(this.textBoxPostTriggerTimes);
            this.groupBoxTrigger.Controls.Add(this.textBoxPreTriggerTimes);
            this.groupBoxTrigger.Controls.Add(this.label7);
            this.groupBoxTrigger.Controls.Add(this.label6);
            this.groupBoxTrigger.Controls.Add(this.textBoxPostTriggerFrames);
            this.groupBoxTrigger.Controls.Add(this.label5);
            this.groupBoxTrigger.Controls.Add(this.lblPreTriggerInfo);
            this.groupBoxTrigger.Controls.Add(this.label4);
            this.groupBoxTrigger.Controls.Add(this.textBoxTriggerPrecentage);
            this.groupBoxTrigger.Controls.Add(this.lblTriggerSetting);
            this.groupBoxTrigger.Controls.Add(this.textBoxTrigger);
            this.groupBoxTrigger.Controls.Add(this.lblTriggerInfo3);
            this.groupBoxTrigger.Controls.Add(this.lblTriggerInfo2);
            this.groupBoxTrigger.Controls.Add(this.lblTriggerInfo1);
            this.groupBoxTrigger.Controls.Add(this.trackBarTirgger);
            this.groupBoxTrigger.Location = new System.Drawing.Point(6, 335);
            this.groupBoxTrigger.Name = "groupBoxTrigger";
            this.groupBoxTrigger.Size = new System.Drawing.Size(263, 203);
            this.groupBoxTrigger.TabIndex = 40;
            this.groupBoxTrigger.TabStop = false;
            this.groupBoxTrigger.Text = "Trigger Settings";
            // 
            // lblProgressInformation
            // 
            this.lblProgressInformation.AutoSize = true;
            this.lblProgressInformation.Location = new System.Drawing.Point(17, 546);
            this.lblProgressInformation.Name = "lblProgressInformation";
            this.lblProgressInformation.Size = new System.Drawing.Size(74, 16);
            this.lblProgressInformation.TabIndex = 41;
            this.lblProgressInformation.Text = "Information";
            this.lblProgressInformation.Visible = false;
            // 
            // progressBarProcess
            // 
            this.progressBarProcess.Location = new System.Drawing.Point(15, 568);
            this.progressBarProcess.Name = "progressBarProcess";
            this.progressBarProcess.Size = new System.Drawing.Size(248, 23);
            this.progressBarProcess.TabIndex = 42;
            // 
            // BtnSpeedGrab
            // 
            this.BtnSpeedGrab.Location = new System.Drawing.Point(15, 594);
            this.BtnSpeedGrab.Name = "BtnSpeedGrab";
            this.BtnSpeedGrab.Size = new System.Drawing.Size(75, 29);
            this.BtnSpeedGrab.TabIndex = 43;
            this.BtnSpeedGrab.Text = "Preview";
            this.BtnSpeedGrab.UseVisualStyleBackColor = true;
            this.BtnSpeedGrab.Click += new System.EventHandler(this.BtnSpeedGrab_Click);
            // 
            // BtnTrigger
            // 
            this.BtnTrigger.Location = new System.Drawing.Point(105, 594);
            this.BtnTrigger.Name = "BtnTrigger";
            this.BtnTrigger.Size = new System.Drawing.Size(72, 29);
            this.BtnTrigger.TabIndex = 44;
            this.BtnTrigger.Text = "Trigger";
            this.BtnTrigger.UseVisualStyleBackColor = true;
            this.BtnTrigger.Click += new System.EventHandler(this.BtnTrigger_Click);
            // 
            // BtnStopSpeedGrab
            // 
            this.BtnStopSpeedGrab.Location = new System.Drawing.Point(192, 594);
            this.BtnStopSpeedGrab.Name = "BtnStopSpeedGrab";
            this.BtnStopSpeedGrab.Size = new System.Drawing.Size(71, 29);
            this.BtnStopSpeedGrab.TabIndex = 45;
            this.BtnStopSpeedGrab.Text = "Stop";
            this.BtnStopSpeedGrab.UseVisualStyleBackColor = true;
            this.BtnStopSpeedGrab.Click += new System.EventHandler(this.BtnStopSpeedGrab_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.groupBoxTrigger);
            this.panel1.Controls.Add(this.groupBoxDevice);
            this.panel1.Controls.Add(this.lblProgressInformation);
            this.panel1.Controls.Add(this.progressBarProcess);
            this.panel1.Controls.Add(this.BtnTrigger);
            this.panel1.Controls.Add(this.groupBoxRecord);
            this.panel1.Controls.Add(this.BtnStopSpeedGrab);
            this.panel1.Controls.Add(this.BtnSpeedGrab);
            this.panel1.Location = new System.Drawing.Point(650, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(277, 625);
            this.panel1.TabIndex = 46;
            // 
            // btnFit
            // 
            this.btnFit.Location = new System.Drawing.Point(17, 11);
            this.btnFit.Name = "btnFit";
            this.btnFit.Size = new System.Drawing.Size(42, 42);
            this.btnFit.TabIndex = 47;
            this.btnFit.Text = "Fit";
            this.btnFit.UseVisualStyleBackColor = true;
            this.btnFit.Click += new System.EventHandler(this.btnFit_Click);
            // 
            // btnRealSize
            // 
            this.btnRealSize.Location = new System.Drawing.Point(67, 11);
            this.btnRealSize.Name = "btnRealSize";
            this.btnRealSize.Size = new System.Drawing.Size(42, 42);
            this.btnRealSize.TabIndex = 48;
            this.btnRealSize.Text = "1:1";
            this.btnRealSize.UseVisualStyleBackColor = true;
            this.btnRealSize.Click += new System.EventHandler(this.btnRealSize_Click);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.Location = new System.Drawing.Point(117, 11);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(42, 42);
            this.btnZoomIn.TabIndex = 49;
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.Location = new System.Drawing.Point(167, 11);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(42, 42);
            this.btnZoomOut.TabIndex = 50;
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // PBImageView
            // 
            this.PBImageView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PBImageView.AutoZoom = false;
            this.PBImageView.CenterPoint = new System.Drawing.Point(-1073741824, -1073741824);
            this.PBImageView.ColorAlpha = 0.1;
            this.PBImageView.EnableMove = true;
            this.PBImageView.EnableZoom = true;
            this.PBImageView.ForeColor = System.Drawing.Color.White;
            this.PBImageView.GridColor = System.Drawing.Color.White;
            this.PBImageView.GridFix = true;
            this.PBImageView.GridSize = 100;
            this.PBImageView.Image = null;
            this.PBImageView.Location = new System.Drawing.Point(12, 60);
            this.PBImageView.Name = "PBImageView";
            this.PBImageView.Offset = new System.Drawing.Point(0, 0);
            this.PBImageView.Scale = 0;
            this.PBImageView.ShowGrid = false;
            this.PBImageView.Size = new System.Drawing.Size(632, 474);
            this.PBImageView.TabIndex = 51;
            this.PBImageView.UseImagePalette = true;
            // 
            // BtnGrabeImage
            // 
            this.BtnGrabeImage.Location = new System.Drawing.Point(452, 542);
            this.BtnGrabeImage.Name = "BtnGrabeImage";
            this.BtnGrabeImage.Size = new System.Drawing.Size(72, 22);
            this.BtnGrabeImage.TabIndex = 52;
            this.BtnGrabeImage.Text = "Grab Image";
            this.BtnGrabeImage.UseVisualStyleBackColor = true;
            this.BtnGrabeImage.Visible = false;
            this.BtnGrabeImage.Click += new System.EventHandler(this.BtnGrabeImage_Click);
            // 
            // BtnExit
            // 
            this.BtnExit.Location = new System.Drawing.Point(530, 542);
            this.BtnExit.Name = "BtnExit";
            this.BtnExit.Size = new System.Drawing.Size(72, 23);
            this.BtnExit.TabIndex = 53;
            this.BtnExit.Text = "Exit";
            this.BtnExit.UseVisualStyleBackColor = true;
            this.BtnExit.Visible = false;
            this.BtnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // BtnShowImage
            // 
            this.BtnShowImage.Location = new System.Drawing.Point(452, 570);
            this.BtnShowImage.Name = "BtnShowImage";
            this.BtnShowImage.Size = new System.Drawing.Size(72, 21);
            this.BtnShowImage.TabIndex = 54;
            this.BtnShowImage.Text = "Show Image";
            this.BtnShowImage.UseVisualStyleBackColor = true;
            this.BtnShowImage.Visible = false;
            this.BtnShowImage.Click += new System.EventHandler(this.BtnShowImage_Click);
            // 
            // BtnStopGrabImage
            // 
            this.BtnStopGrabImage.Location = new System.Drawing.Point(530, 570);
            this.BtnStopGrabImage.Name = "BtnStopGrabImage";
            this.BtnStopGrabImage.Size = new System.Drawing.Size(72, 23);
            this.BtnStopGrabImage.TabIndex = 55;
            this.BtnStopGrabImage.Text = "Stop Grab Image";
            this.BtnStopGrabImage.UseVisualStyleBackColor = true;
            this.BtnStopGrabImage.Visible = false;
            this.BtnStopGrabImage.Click += new System.EventHandler(this.BtnStopGrabImage_Click);
            // 
            // lblInformation
            // 
            this.lblInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInformation.AutoSize = true;
            this.lblInformation.Location = new System.Drawing.Point(14, 570);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new System.Drawing.Size(125, 16);
            this.lblInformation.TabIndex = 56;
            this.lblInformation.Text = "Receive Frame Rate :";
            // 
            // lblDisplayFrameRate
            // 
            this.lblDisplayFrameRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDisplayFrameRate.AutoSize = true;
            this.lblDisplayFrameRate.Location = new System.Drawing.Point(14, 600);
            this.lblDisplayFrameRate.Name = "lblDisplayFrameRate";
            this.lblDisplayFrameRate.Size = new System.Drawing.Size(117, 16);
            this.lblDisplayFrameRate.TabIndex = 57;
            this.lblDisplayFrameRate.Text = "Display Frame Rate :";
            // 
            // FormRecorder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(935, 630);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnRealSize);
            this.Controls.Add(this.BtnShowImage);
            this.Controls.Add(this.btnFit);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.BtnGrabeImage);
            this.Controls.Add(this.BtnStopGrabImage);
            this.Controls.Add(this.lblDisplayFrameRate);
            this.Controls.Add(this.lblInformation);
            this.Controls.Add(this.PBImageView);
            this.Controls.Add(this.BtnExit);
            this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.Name = "FormRecorder";
            this.Text = "Preview and Record video";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormRecorder_FormClosing);
            this.Shown += new System.EventHandler(this.FormRecorder_Shown);
            this.SizeChanged += new System.EventHandler(this.FormRecorder_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.FormRecorder_VisibleChanged);
            this.Leave += new System.EventHandler(this.FormRecorder_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTirgger)).EndInit();
            this.groupBoxRecord.ResumeLayout(false);
            this.groupBoxRecord.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxTrigger.ResumeLayout(false);
            this.groupBoxTrigger.PerformLayout();
            this.groupBoxDevice.ResumeLayout(false);
            this.groupBoxDevice.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            //
            //bkWorker_GetVideo
            //
            this.bkWorker_GetVideo.WorkerSupportsCancellation = true;
            this.bkWorker_GetVideo.DoWork += new DoWorkEventHandler(bkWorker_GetVideo_DoWork);
            this.bkWorker_GetVideo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bkWorker_GetVideo_Completed);
            //
            //bkWorker_ShowVideo
            //
            this.bkWorker_ShowVideo.WorkerSupportsCancellation = true;
            this.bkWorker_ShowVideo.DoWork += new DoWorkEventHandler(bkWorker_ShowVideo_DoWork);
            this.bkWorker_ShowVideo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bkWorker_ShowVideo_Completed);
            //
            //bkWorker_DisplayImage
            //
            this.bkWorker_DisplayImage.WorkerSupportsCancellation = true;
            this.bkWorker_DisplayImage.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkWorker_DisplayImage_DoWork);
            this.bkWorker_DisplayImage.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bkWorker_DisplayImage_Completed);
        }
        #endregion

        /// <summary>
        /// Read-only access to m_video_file_path for the owner form.
        /// </summary>
        public string VideoFilePath { get { return m_video_file_path; } }

        #region --- event handler ---
        /// <summary>
        /// Copies the event to a local before the null check, so a subscriber removed on another
        /// thread between the check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void raise_SaveVideoPrepare(object sender, System.EventArgs e)
        {
            System.EventHandler handler = SaveVideoPrepare;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Same copy-then-check pattern as raise_SaveVideoPrepare, for SaveVideoDone.
        /// </summary>
        protected void raise_SaveVideoDone(object sender, System.EventArgs e)
        {
            System.EventHandler handler = SaveVideoDone;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Removes both handlers first so repeated calls never stack duplicate subscriptions;
        /// removing a handler that is not attached does nothing. While a capture runs (nonzero),
        /// only KeyPress is attached, so typing is limited to digits and the value is applied on
        /// Enter. Otherwise every TextChanged applies the value at once.
        /// </summary>
        private void SetExposureTimeTextBox_EventHandler(Int32 bIsAsynJob_Running)
        {
            this.txtExposureTime.TextChanged -= new EventHandler(this.txtExposureTime_Changed);
            this.txtExposureTime.KeyPress -= new KeyPressEventHandler(this.txtExposureTime_Keypress);
            if (0 != bIsAsynJob_Running)
            {
                this.txtExposureTime.KeyPress += new KeyPressEventHandler(this.txtExposureTime_Keypress);
            }
            else
            {
                this.txtExposureTime.TextChanged += new EventHandler(this.txtExposureTime_Changed);
            }
        }
        /// <summary>
        /// Same switching as SetExposureTimeTextBox_EventHandler, for the auto-shot FPS box.
        /// </summary>
        private void SetAutoShotFPSTextBox_EventHandler(Int32 bIsAsynJob_Running)
        {
            this.txtAutoShotSpeed.TextChanged -= new EventHandler(this.txtAutoShotSpeed_Changed);
            this.txtAutoShotSpeed.KeyPress -= new KeyPressEventHandler(this.txtAutoShotSpeed_Keypress);
            if (0 != bIsAsynJob_Running)
            {
                this.txtAutoShotSpeed.KeyPress += new KeyPressEventHandler(this.txtAutoShotSpeed_Keypress);
            }
            else
            {
                this.txtAutoShotSpeed.TextChanged += new EventHandler(this.txtAutoShotSpeed_Changed);
            }
        }
        #endregion

        #region --- read data ---
        /// <summary>
        /// Loads frames from data_file into m_video_item, selects frame 0 and sets the play range
        /// to the whole clip; for example, 300 frames gives 0 to 299.
        /// </summary>
        private void Load(string config_file, string data_file)
        {
            this.m_video_item.ReadBuffert(data_file);
            this.m_video_info.NowItem = 0;
            this.m_video_item.StartFrame = 0;
            this.m_video_item.EndFrame = this.m_video_item.FrameNumber - 1;
            this.m_video_item.UpdateImage(10);
            this.PBImageView.Image = this.m_video_item.NowImage;
            // Repaints only when the item produced an image.
            if (null != this.PBImageView.Image)
            {
                this.PBImageView.Invalidate();
            }
        }
        #endregion

        #region --- UpdateImage / Update Frmae Rate function ---
        // Invoke to display show image
        private delegate void UpdateImageCallback(Bitmap bmpInfo);
        /// <summary>
        /// Runs on the UI thread through Invoke from the display worker. The worker increments
        /// m_dwShowFrameCount only after Invoke returns, so the first frame sees 0. After a
        /// resolution change that first frame turns AutoZoom on to fit the new size and clears the
        /// flag. Otherwise the second frame (count 1) turns AutoZoom off so a user's zoom is kept.
        /// </summary>
        private void UpdateImage(Bitmap bmpInfo)
        {
            this.PBImageView.Image = bmpInfo;
            if (this.PBImageView.Image != null)
            {
                if (0 != m_bIsModifyResolution)
                {
                    if (0 == m_dwShowFrameCount)
                    {
                        this.PBImageView.AutoZoom = true;
                        m_bIsModifyResolution = 0;
                    }
                }
                else
                {
                    if (1 == m_dwShowFrameCount)
                    {
                        this.PBImageView.AutoZoom = false;
                    }
                }
                // Passing false repaints the picture box without invalidating its child controls.
                this.PBImageView.Invalidate(false);
            }
        }

        /// <summary>
        /// Delegate used to marshal frame-rate text onto the UI thread.
        /// </summary>
        private delegate void UpdateFrameRateCallback(String strFrameRate);
        /// <summary>
        /// Once the trigger is armed, the progress is current extra frames times 100 divided by the
        /// total; for example, 150 of 600 gives 25. Multiplying before dividing keeps integer
        /// precision, and the positive check avoids dividing by zero.
        /// </summary>
        private void UpdateFrameRate(String strFrameRate)
        {
            this.lblDisplayFrameRate.Text = strFrameRate;
            if (0 != m_bIsTriggerEnable)
            {
                if (0 < m_i32ReceiveExtraFrame)
                {
                    this.progressBarProcess.Value = (Int32)((m_i32CurReceiveExtraFrame * 100) / m_i32ReceiveExtraFrame);
                }

            }
        }
        #endregion

        #region --- calculate frame rate function ---
        /// <summary>
        /// Gets the frame rate and elapsed milliseconds from CalcuateFrameRate and returns the
        /// elapsed time in seconds. Only after more than 0.5 s of measurement does it choose the
        /// base: above 1000 fps 500, above 500 fps 200, above 100 fps 20, otherwise 10. For
        /// example, 800 fps measured over 0.6 s gives 200; before 0.5 s the base stays as it was.
        /// </summary>
        private void ReCalculateShowInfoBase(ref float fTotalSec, ref float fFrameRate)
        {
            float fTotalSecBase;
            float fTotalMilliSecBase = 0;
            fFrameRate = this.CalcuateFrameRate(ref fTotalMilliSecBase);
            fTotalSecBase = (float)(fTotalMilliSecBase / 1000.0);
            fTotalSec = fTotalSecBase;
            if (0.5 < fTotalSecBase) // 0.5 s
            {
                if (1000 < fFrameRate) // 1000 fps
                {
                    m_i32ShowInfoIndexBase = 500;
                }
                else if (500 < fFrameRate) // 500 fps
                {
                    m_i32ShowInfoIndexBase = 200;
                }
                else if (100 < fFrameRate) // 100 fps
                {
                    m_i32ShowInfoIndexBase = 20;
                }
                else
                {
                    m_i32ShowInfoIndexBase = 10;
                }
            }
        }

        /// <summary>
        /// fTime is in milliseconds, so the shown rate is shown frames / ms * 1000. The target
        /// divisor is rate/30+1; for example, 300 fps gives 11. If more than 30 frames per second
        /// are being shown, the divisor rises to 11, or by one if it is already at least 11. Below
        /// 25 it falls back to 11, or down by one, and a 0 result is reset to 11. Between 25 and 30
        /// it is left unchanged.
        /// </summary>
        private void TryToMeetHumanEye(float fFrameRate, float fTime)
        {
            float fShowFrameRate;
            Int32 iDividBaseBack;
            Int32 iDividBasePlusOne;
            Int32 iDividBaseHumanEye;
            fShowFrameRate = (float)m_dwShowFrameCount / fTime * 1000;
            iDividBaseHumanEye = (Int32)(fFrameRate / 30 + 1);
            if (30 < fShowFrameRate)
            {
                iDividBasePlusOne = m_i32FrameDividBase;
                if (iDividBasePlusOne < iDividBaseHumanEye)
                {
                    m_i32FrameDividBase = iDividBaseHumanEye; // skip OK
                }
                else
                {
                    m_i32FrameDividBase = (iDividBasePlusOne + 1); // skip more
                }
                return;
            }
            if (25 > fShowFrameRate)
            {
                iDividBaseBack = m_i32FrameDividBase;
                if (iDividBaseBack > iDividBaseHumanEye)
                {
                    // skip too many frame, we need modify back to base "iDividBaseHumanEye"
                    m_i32FrameDividBase = iDividBaseHumanEye;
                }
                else
                {
                    m_i32FrameDividBase = (iDividBaseBack - 1);
                    if (0 == m_i32FrameDividBase)
                    {
                        m_i32FrameDividBase = iDividBaseHumanEye;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Used when receiving at 60 fps or less; each band divides the rate by a target display
        /// rate. For example, 56 fps / 28 gives 2 (every second frame) and 40 / 25 gives 1. At 10
        /// fps or less the divisor grows by one per call but is capped at half the rate, with the
        /// cap at least 1: at 6 fps a divisor of 1 becomes 2 (cap 3), and at 1 fps it stays 1.
        /// </summary>
        private void TryToGetHigherFrameRate(float fFrameRate, float fTime)
        {
            Int32 iDividBasePlusOne;
            Int32 iDividBaseCal;

            if (50 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 28);
            }
            else if (30 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 25);
            }
            else if (25 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 20);
            }
            else if (20 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 15);
            }
            else if (15 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 10);
            }
            else if (10 < fFrameRate)
            {
                m_i32FrameDividBase = (Int32)(fFrameRate / 7);
            }
            else
            {

                iDividBasePlusOne = m_i32FrameDividBase + 1;
                m_i32FrameDividBase = iDividBasePlusOne;
                iDividBaseCal = (Int32)(fFrameRate * 0.5);
                if (0 == iDividBaseCal)
                {
                    iDividBaseCal = 1;
                }
                if (iDividBaseCal < iDividBasePlusOne)
                {
                    m_i32FrameDividBase = iDividBaseCal;
                }
            }
        }

        /// <summary>
        /// When SetDisplaySkipFramesRangeBy_CpuLoading returns 0, the divisor is taken from the
        /// frame rate instead: the human-eye rule above 60 fps, the higher-frame-rate rule
        /// otherwise.
        /// </summary>
        private void ReCalculateFrameDividBase()
        {
            float fTotalMilliSecBase = 0, fFrameRate;

            if (0 == SetDisplaySkipFramesRangeBy_CpuLoading())
            {
                fFrameRate = CalcuateFrameRate(ref fTotalMilliSecBase);
                if (60 < fFrameRate)
                {
                    TryToMeetHumanEye(fFrameRate, fTotalMilliSecBase);
                }
                else
                {
                    TryToGetHigherFrameRate(fFrameRate, fTotalMilliSecBase);
                }
            }
            // Restarts skip counting from one whichever path ran.
            m_uSkipFramesCount = 1;
        }
        #endregion

        /// <summary>
        /// Takes no parameters and only calls m_biCamera.RestartWholeSystem.
        /// </summary>
        private void Reset_USB_ThreadFunc()
        {
            m_biCamera.RestartWholeSystem();
        }

        #region --- bkWorker_GetVideo Event ---
        private void bkWorker_GetVideo_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Console.WriteLine("Worker is Completed");
        }

        //連續抓一張影像
        private void BtnGrabeImage_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync throws if the worker is already busy; disabling the button straight
            // away stops a second click from starting it again.
            this.bkWorker_GetVideo.RunWorkerAsync();
            BtnGrabeImage.Enabled = false;
            BtnExit.Enabled = false;
            BtnStopGrabImage.Enabled = true;
        }

        //按下Start Grab Image後就用BtnStop按鈕讓bkWorker.CancelAsync=True，結束抓圖的執行緒
        private void BtnStopGrabImage_Click(object sender, EventArgs e)
        {
            //關閉bkWorker執行緒
            this.bkWorker_GetVideo.CancelAsync();
            // The buttons are restored at once; CancelAsync only requests the stop.
            BtnGrabeImage.Enabled = true;
            BtnExit.Enabled = true;
            BtnStopGrabImage.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Runs the same stop sequence as closing, through CloseRecord.
        /// </summary>
        private void btnGetParameter_Click(object sender, EventArgs e)
        {
            CloseRecord();
            Console.WriteLine("Test");
        }

        #region --- Change Resolution ---
        /// <summary>
        /// Ignored until m_bIsInitial is nonzero. Parses the chosen "width * height" text, sends a
        /// window centred on the sensor to the camera, and recomputes the maximum frame count from
        /// the per-frame byte size. Both frame boxes are then set to that maximum. Finally the
        /// record time is refreshed and the picture box is flagged to auto-fit the next frame.
        /// </summary>
        private void Resolution_DropDown(object sender, EventArgs e)
        {
            int i32Index;
            int i32CutIndex;
            Bitmap tempImage;
            int iWidth, iHeight;
        
            string strResolution;
            string strWidth, strHeight;
            int i32Width, i32Height;
            String message, sMsg;
            String Title;

            if (0 != m_bIsInitial)
            {
                i32Index = this.comboBoxResolution.SelectedIndex;
                strResolution = this.comboBoxResolution.Text;
                message = String.Format("{0} : {1}", i32Index, strResolution);
                // For "1280 * 1024", '*' is at 5; Substring(0, 4) gives "1280" and the rest gives
                // " 1024", and Convert.ToInt32 accepts the surrounding spaces.
                i32CutIndex = strResolution.IndexOf('*');
                iWidth = strResolution.Length;
                strWidth = strResolution.Substring(0, i32CutIndex - 1);
                strHeight = strResolution.Substring(i32CutIndex + 1, (iWidth - i32CutIndex - 1));
                Console.WriteLine(message);
                i32Width = Convert.ToInt32(strWidth);
                i32Height = Convert.ToInt32(strHeight);

                // Offsets are half the unused sensor size; for example, a 1280x1024 sensor with
                // 640x480 gives offsets 320 and 272.
                m_biCamera.SetResolution((m_i32CameraMaxWidth - i32Width) / 2,
                                        (m_i32CameraMaxHeight - i32Height) / 2,
                                        i32Width, i32Height);

                int i32MaxFrame;
                // Bytes per frame are width * height * bytes per pixel plus FRAME_EXTRA_SIZE; for
                // example, 640*480*1 gives 307200 plus the extra.
                i32MaxFrame = (int)CalculateMaxRecordFrames((UInt32)(i32Height * i32Width * m_i32Pixel + FRAME_EXTRA_SIZE));
                m_i32MaxFrame = i32MaxFrame;

                textBoxMaxFrameNumber.Text = i32MaxFrame.ToString();
                // Assigning new text raises textBoxRecordFrameNumber_TextChanged, which resets the
                // trigger track bar to the new range.
                textBoxRecordFrameNumber.Text = i32MaxFrame.ToString();
                UpdateRecordTime();
                // Read by UpdateImage to switch AutoZoom on for the first frame at the new size.
                m_bIsModifyResolution = 1;
            }
        }

        #region --- record time ---
        /// <summary>
        /// The frame period is the larger of the exposure time and the auto-shot interval (1000000
        /// / fps), both in microseconds, and the time is frames / (1000000 / period). For example,
        /// 1000 frames at 2000 us with auto-shot 0 gives 500 fps and "~2.0"; with auto-shot at 100
        /// fps the period is 10000 and the result is "~10.0". Convert.ToInt32 throws
        /// FormatException on empty or non-numeric record text.
        /// </summary>
        private void UpdateRecordTime()
        {
            int exposure_time;
            int auto_shot_time;
            int interval_time;
            int frame_time;

            Int32 i32Frame = Convert.ToInt32(textBoxRecordFrameNumber.Text);

            exposure_time = GetSettingExposureTime();
            auto_shot_time = GetSettingAutoShotSpeed(); // unit : fps
            interval_time = 0;
            if (0 < auto_shot_time)
            {
                interval_time = 1000000 / auto_shot_time;
            }
            if (interval_time > exposure_time)
            {
                frame_time = interval_time;
            }
            else
            {
                frame_time = exposure_time;
            }
            // If the period is 0, 1000000f / 0 is float infinity, so the result is "~0.0" rather
            // than an exception.
            string strRecordTime = String.Format("~{0:0.0}", (float)i32Frame / (1000000f / frame_time));
            this.txtRecordTime.Text = strRecordTime;

            UpdateTriggerInformation();
        }
        #endregion
        #endregion ------ end of Resolution stage

        #region --- Exposure Time Setting ---
        /// <summary>
        /// Reads the exposure in microseconds from the UI. Choosing "User Define" also shows the
        /// custom box as a side effect; empty text returns 0, and a non-positive value becomes 100.
        /// For list entries the unit letter marks the cut: "500 us" has 'u' at 4 and Substring(0,
        /// 3) gives 500, while "10 ms" gives 10 * 1000 = 10000.
        /// </summary>
        private Int32 GetSettingExposureTime()
        {
            // list
            string strTimeNeed;
            string strExposureTime;
            Int32 i32ExposureTime=0;

            strTimeNeed = this.comboBoxExposureTime.Text;
            if (strTimeNeed == "User Define")
            {
                txtExposureTime.Show();
                lblTimeUnit.Show();
                string strExposureTimeUserDefine = txtExposureTime.Text;
                if ("" != strExposureTimeUserDefine)
                {
                    int.TryParse(strExposureTimeUserDefine, out i32ExposureTime);   // transfer string to int
                    if (0 >= i32ExposureTime)
                    {                        
                        i32ExposureTime = 100;
                    }
                }
            }
            else
            {
                strExposureTime = this.comboBoxExposureTime.Text;
                if (0 < strExposureTime.IndexOf('u'))
                {
                    // (u) unit micro second
                    int i32MicroUnitCutIndex = strExposureTime.IndexOf('u');
                    i32ExposureTime = Convert.ToInt32(strExposureTime.Substring(0, i32MicroUnitCutIndex - 1));
                }
                else if (0 < strExposureTime.IndexOf('m'))
                {
                    // (m) unit mili second
                    int i32MiliUnitCutIndex = strExposureTime.IndexOf('m');
                    i32ExposureTime = (Convert.ToInt32(strExposureTime.Substring(0, i32MiliUnitCutIndex - 1)) * 1000);
                }
            }

            return i32ExposureTime;
        }
        /// <summary>
        /// UInt32.TryParse sets the result to 0 when the text is empty or not an unsigned number.
        /// </summary>
        private UInt32 GetSettingAutoShotFPS()
        {
            string strAutoShotFPS;
            UInt32 auto_shot_time = 0;

            strAutoShotFPS = this.txtAutoShotSpeed.Text;
            UInt32.TryParse(strAutoShotFPS, out auto_shot_time);
            return auto_shot_time;
        }
        /// <summary>
        /// Resets the UI to the camera's actual exposure. It selects "N us" if that entry exists,
        /// otherwise "N ms" using integer division (5000 gives "5 ms"), and otherwise "User Define"
        /// with the raw value in the text box. Setting SelectedIndex from code does not raise
        /// SelectionChangeCommitted, so ExposureTime_Changed is not called again. If setting the
        /// text triggers txtExposureTime_Changed, the value equals the camera's, so no new write is
        /// made.
        /// </summary>
        private void UndoExposureSettings()
        {
            Int32 iIndex;
            String strTemp;
            UInt32 u32ExposureTime;

            u32ExposureTime = m_biCamera.GetCurrentExposureTime();
            // Update micro unit combo box
            strTemp = String.Format("{0} us", u32ExposureTime);
            iIndex = this.comboBoxExposureTime.FindString(strTemp);     // Find is exist in list

            if (0 <= iIndex)
            {
                this.comboBoxExposureTime.SelectedIndex = iIndex;
                this.txtExposureTime.Hide();
                this.lblTimeUnit.Hide();
            }
            else
            {
                // Update mili unit combo box
                strTemp = String.Format("{0} ms", (u32ExposureTime / 1000));
                iIndex = this.comboBoxExposureTime.FindString(strTemp);         // Find mili unit is exist in list
                if (0 <= iIndex)
                {
                    this.comboBoxExposureTime.SelectedIndex = iIndex;
                    this.txtExposureTime.Hide();
                    this.lblTimeUnit.Hide();
                }
                else
                {
                    strTemp = "User Define";
                    iIndex = this.comboBoxExposureTime.FindString(strTemp);     // Find User define is exist in list 
                    this.comboBoxExposureTime.SelectedIndex = iIndex;
                    this.txtExposureTime.Show();
                    this.lblTimeUnit.Show();
                    this.txtExposureTime.Text = Convert.ToString(u32ExposureTime);
                }
            }
        }
        /// <summary>
        /// Runs when the user commits an exposure choice. It works out the value the same way as
        /// GetSettingExposureTime, except that an empty custom box falls back to the camera's
        /// current value. On success the record time is updated; on failure a specific code shows a
        /// message, and UndoExposureSettings then puts the UI back to the camera value.
        /// </summary>
        private void ExposureTime_Changed(object sender, EventArgs e)
        {
            int i32Index;
            string strTimeNeed, strExposureTime;
            Int32 iIndex;
            Int32 i32ExposureTime = 0;
            Int32 i32ExposureTimeCurrent;
            Int32 result;

            i32Index = this.comboBoxExposureTime.SelectedIndex;
            strTimeNeed = this.comboBoxExposureTime.Text;
            i32ExposureTimeCurrent = (Int32)(m_biCamera.GetCurrentExposureTime());
            if (strTimeNeed == "User Define")
            {
                txtExposureTime.Show();
                lblTimeUnit.Show();
                string strExposureTimeUserDefine = txtExposureTime.Text;
                if ("" != strExposureTimeUserDefine)
                {
                    int.TryParse(strExposureTimeUserDefine, out i32ExposureTime);   // transfer string to int
                    if (0 >= i32ExposureTime)
                    {                     
                        i32ExposureTime = 100;
                        this.txtExposureTime.Text = "100";
                    }
                }
                else
                {
                    // Fills the empty custom box with the current camera value, so the later
                    // comparison sees no change and nothing is sent.
                    i32ExposureTime = i32ExposureTimeCurrent;
                    this.txtExposureTime.Text = i32ExposureTimeCurrent.ToString();
                }
            }
            else
            {
                strExposureTime = this.comboBoxExposureTime.Text;
                if (0 < strExposureTime.IndexOf('u'))
                {
                    // (u) unit micro second
                    int i32MicroUnitCutIndex = strExposureTime.IndexOf('u');
                    i32ExposureTime = Convert.ToInt32(strExposureTime.Substring(0, i32MicroUnitCutIndex - 1));
                }
                else if (0 < strExposureTime.IndexOf('m'))
                {
                    // (m) unit mili second
                    int i32MiliUnitCutIndex = strExposureTime.IndexOf('m');
                    i32ExposureTime = (Convert.ToInt32(strExposureTime.Substring(0, i32MiliUnitCutIndex - 1)) * 1000);
                }
                txtExposureTime.Hide();
                lblTimeUnit.Hide();
            }
            // Skips the device call when nothing was parsed (0) or the value equals what the
            // camera already uses.
            if ((0 < i32ExposureTime) && (i32ExposureTime != i32ExposureTimeCurrent))
            {
                result = m_biCamera.SetExposureTime(i32ExposureTime);
                if (0 == result)
                {
                    // update record time
                    this.UpdateRecordTime();
                }
                else
                {
                    if (2051 == result)
                    {   // 0x803 : exposure time needs more time than the auto shot interval
                        FormMessage.ShowMessage("Error",
                            "Exposure time is longer then auto shot time period!" + (char)(0x0a) + "Please reduce exposure time or auto shot FPS!!");
                    }
                    UndoExposureSettings();
                }
            }
        }

        /// <summary>
        /// Attached only while capture runs: Enter applies the value through
        /// txtExposureTime_Changed, backspace passes through, and any other character outside '0'
        /// to '9' is marked Handled so it is not inserted.
        /// </summary>
        private void txtExposureTime_Keypress(object sender, KeyPressEventArgs e)
        {
            byte tempByte = (byte)e.KeyChar;

            if (13 == tempByte) // ASCII 0x0d = Enter
            {
                e.Handled = true;
                this.txtExposureTime_Changed(sender, e);
                return;
            }
            if (8 == tempByte)      // for Back space func can be execute
            {
                return;
            }
            if (48 > tempByte || 57 < tempByte) // ASCII 0 ~ 9
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Empty text leaves the value 0, which then triggers the "less than 1" warning and writes
        /// "1"; text that parses to zero or below becomes "100". While TextChanged is attached,
        /// these Text assignments re-enter this handler once with the corrected value. The camera
        /// is written only when the value differs from its current exposure, and a failure is
        /// undone through UndoExposureSettings.
        /// </summary>
        private void txtExposureTime_Changed(object sender, EventArgs e)
        {
            Int32 i32ExposureTime = 0;
            string strExposureTimeUserDefine;
            string message;
            Int32 i32ExposureTimeCurrent;
            Int32 result;

            strExposureTimeUserDefine = this.txtExposureTime.Text;
            i32ExposureTimeCurrent = (Int32)(m_biCamera.GetCurrentExposureTime());
            if ("" != strExposureTimeUserDefine)
            {
                int.TryParse(strExposureTimeUserDefine, out i32ExposureTime);   // transfer string to int
                if (0 >= i32ExposureTime)
                {                                               
                    i32ExposureTime = 100;
                    this.txtExposureTime.Text = "100";
                }
            }
            if (1 > i32ExposureTime)
            {
                message = String.Format("Exposure time can not less than : {0} ", 1);
                FormMessage.ShowMessage("Warning", message);
                i32ExposureTime = 1;
                this.txtExposureTime.Text = "1";
            }
            if ((0 < i32ExposureTime) && (i32ExposureTime != i32ExposureTimeCurrent))
            {
                result = m_biCamera.SetExposureTime(i32ExposureTime);
                if (0 != result)
                {
                    if (2051 == result)
                    {   // 0x803 : exposure time needs more time than the auto shot interval
                        FormMessage.ShowMessage("Error",
                            "Exposure time is longer then auto shot time period!" + (char)(0x0a) + "Please reduce exposure time or auto shot FPS!!");
                    }
                    UndoExposureSettings();
                }
                else
                {
                    this.UpdateRecordTime();
                }
           }
        }
        #endregion

        #region --- Auto Shot FPS Setting ---
        /// <summary>
        /// Signed parse of the FPS box; empty or invalid text gives 0, which callers treat as no
        /// auto-shot interval.
        /// </summary>
        private Int32 GetSettingAutoShotSpeed()
        {
            // list
            string strAutoShotSpeed;
            Int32 i32AutoShotSpeed = 0;


            strAutoShotSpeed = this.txtAutoShotSpeed.Text;
            if ("" != strAutoShotSpeed)
            {
                int.TryParse(strAutoShotSpeed, out i32AutoShotSpeed);   // transfer string to int
            }
            return i32AutoShotSpeed;
        }

        /// <summary>
        /// Same filtering as txtExposureTime_Keypress; Enter applies the value through
        /// txtAutoShotSpeed_Changed.
        /// </summary>
        private void txtAutoShotSpeed_Keypress(object sender, KeyPressEventArgs e)
        {
            byte tempByte = (byte)e.KeyChar;

            if (13 == tempByte) // ASCII 0x0d = Enter
            {
                e.Handled = true;
                this.txtAutoShotSpeed_Changed(sender, e);
                return;
            }
            if (8 == tempByte)      // for Back space func can be execute
            {
                return;
            }
            if (48 > tempByte || 57 < tempByte) // ASCII 0 ~ 9
            {
                e.Handled = true;
                return;
            }
        }
        #endregion
    
        #region --- Gain Setting ---
        /// <summary>
        /// SelectedValueChanged also fires when code sets the selection, so this can run before
        /// m_biCamera is assigned; the null check skips the device call in that case.
        /// </summary>
        private void comboBoxGain_Changed(object sender, EventArgs e)
        {
            int i32Index;
            string strGain;
            Int32 iIndex;
            Int32 i32Gain;
            i32Index = this.comboBoxGain.SelectedIndex;
            strGain = this.comboBoxGain.Text;
            i32Gain = Convert.ToInt32(strGain);
            if (null != m_biCamera)
            {
                m_biCamera.SetGain(i32Gain);
            }
        }
        #endregion --- Gain Setting function ---

        #region ------ Exit Function   ------
        #region --- UI Function ---
        /// <summary>
        /// Close raises FormClosing, whose handler is empty.
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region --- help function ---
        // -------------------------------------------------------------
        // Dispose
        // -------------------------------------------------------------
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions] 
        protected override void Dispose(bool bIsForceCleanLevel)
        {
            // When disposing is true, ReleaseResources runs first and base.Dispose(true) sits in
            // finally, so it still runs if the release throws; the false path only calls the base.
            if(bIsForceCleanLevel)
            {
                try
                {
                    this.ReleaseResources();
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
        #endregion ------ end of Exit stage   ------

        #region --- Preview and Trigger Function ---
        #region --- UI function ---
        /// <summary>
        /// Refuses to start when the exposure is not shorter than the auto-shot period; for
        /// example, 100 fps gives a 10000 us period, so an exposure of 10000 or more is rejected.
        /// Otherwise it clears the flags, switches both text boxes to Enter-to-apply mode, and
        /// locks resolution, record frames, trigger position and auto-shot. Exposure and gain stay
        /// editable, and capture starts with StartGrabImageFromCamera(0).
        /// </summary>
        private void BtnSpeedGrab_Click(object sender, EventArgs e)
        {
            int i32SettingExposureTime;
            int i32SettingAutoShotSpeed;
            Int32 i32AutoShotPeriod;

            i32SettingExposureTime = GetSettingExposureTime();
            i32SettingAutoShotSpeed = GetSettingAutoShotSpeed();
            if (0 < i32SettingAutoShotSpeed)
            {
                i32AutoShotPeriod = 1000000 / i32SettingAutoShotSpeed;
                if ((0 < i32AutoShotPeriod) && (i32SettingExposureTime >= i32AutoShotPeriod))
                {
                    MessageBox.Show("Exposure time is longer then auto shot time period!" + (char)(0x0a) + "Please reduce exposure time or auto shot FPS!!", "Error");
                    return;
                }
            }
            // lock
            m_bIsStopProcess = 0;
            m_bIsStartSaveFile = 0;
            m_bIsStopPreview = 0;
            m_bIsStopRecord = 0;
            SetExposureTimeTextBox_EventHandler(1);
            SetAutoShotFPSTextBox_EventHandler(1);

            BtnSpeedGrab.Enabled = false;
            BtnStopSpeedGrab.Enabled = true;
            BtnTrigger.Enabled = true;
            comboBoxExposureTime.Enabled = true;
            comboBoxGain.Enabled = true;
            comboBoxResolution.Enabled = false;
            txtExposureTime.Enabled = true;
            textBoxRecordFrameNumber.Enabled = false;
            trackBarTirgger.Enabled = false;
            txtAutoShotSpeed.Enabled = false;

            StartGrabImageFromCamera(0);
            return;
        }

        /// <summary>
        /// Same sequence as CloseRecord, without setting close mode.
        /// </summary>
        private void BtnStopSpeedGrab_Click(object sender, EventArgs e)
        {
            m_bIsStopProcess = 1;
            if (0 != m_bIsStartSaveFile)
            {
                // need to disable button on FormRecorder 
                // message need new thread to give form recorder 
                // waiting for data writing done message
                this.BtnStopSpeedGrab.Enabled = false;
                this.BtnTrigger.Enabled = false;
            }
            else    // no data no complete file, just stop process
            {
                this.BtnStopSpeedGrab.Enabled = false;
                this.BtnTrigger.Enabled = false;
                this.progressBarProcess.Visible = false;
                this.lblProgressInformation.Visible = false;
                this.bkWorker_ShowVideo.CancelAsync();
                this.bkWorker_DisplayImage.CancelAsync();
            }
            return;
        }

        /// <summary>
        /// Writes through both pointers, so callers must pass valid addresses. The palette count is
        /// zeroed first, so only colour type 1 reports 0x100 entries; types 2 and 3 map to 3, and
        /// any other type maps to 255.
        /// </summary>
        private unsafe void GetMapped_BSI_ColorInfo(
            UInt32* uMapped_BSI_ColorID,
            UInt32* uPaletteCount
        )
        {
            UInt32 eColorType;
            *uPaletteCount = 0;

            eColorType = m_biCamera.GetCameraColorTypeID();

            switch(eColorType)
            {
                case 1:     // palette color
                    *uMapped_BSI_ColorID = 0;
                    *uPaletteCount = 0x100;
                    break;
                case 2:
                    *uMapped_BSI_ColorID = 3;
                    break;
                case 3:
                    *uMapped_BSI_ColorID = 3;
                    break;
                default:    // unknown format
                    *uMapped_BSI_ColorID = 255;
                    break;
            }
        }
        #endregion
        #region --- trigger function ---
        #region --- help function ---
        /// <summary>
        /// The pre-trigger count is the track bar value and the post-trigger count is Maximum minus
        /// Value; the percentage is integer division by Maximum, which
        /// textBoxRecordFrameNumber_TextChanged sets to a record count of at least 1. For example,
        /// Maximum 1000 and Value 200 give 800 post frames and 20%. Times use the same frame-period
        /// rule as UpdateRecordTime: at 2000 us and no auto-shot (500 fps), pre is "~0.4" and post
        /// "~1.6".
        /// </summary>
        private void UpdateTriggerInformation()
        {
            int i32RecordTime;
            int i32SettingExposureTime;
            int i32SettingAutoShotSpeed;
            int i32AutoShotPeriod;
            int i32Baseframe;
            float f32FrameRate;
            int i32TriggerValue;
            int i32TMaxValue;
            int i32PostTriggerFrames;

            i32TMaxValue = this.trackBarTirgger.Maximum;
            i32TriggerValue = this.trackBarTirgger.Value;

            i32PostTriggerFrames = i32TMaxValue - i32TriggerValue;
            this.textBoxTrigger.Text = i32TriggerValue.ToString();
            this.textBoxPostTriggerFrames.Text = i32PostTriggerFrames.ToString();
            int triggerPrecentage = i32TriggerValue * 100 / i32TMaxValue;
            this.textBoxTriggerPrecentage.Text = triggerPrecentage.ToString();

            i32SettingExposureTime = GetSettingExposureTime();
            i32SettingAutoShotSpeed = GetSettingAutoShotSpeed();
            i32AutoShotPeriod = 0;
            if (0 < i32SettingAutoShotSpeed)
            {
                i32AutoShotPeriod = 1000000 / i32SettingAutoShotSpeed;
            }
            if (i32AutoShotPeriod > i32SettingExposureTime)
            {
                i32Baseframe = i32AutoShotPeriod;
            }
            else
            {
                i32Baseframe = i32SettingExposureTime;
            }
            f32FrameRate = (1000000f / i32Baseframe);
            String strPreTriggerInfo;
            strPreTriggerInfo = String.Format("~{0:0.0}", (float)i32TriggerValue / f32FrameRate);
            this.textBoxPreTriggerTimes.Text = strPreTriggerInfo;

            String strPostTriggerTimes;
            strPostTriggerTimes = String.Format("~{0:0.0}", (float)i32PostTriggerFrames / f32FrameRate);
            this.textBoxPostTriggerTimes.Text = strPostTriggerTimes;
        }
        #endregion

        /// <summary>
        /// Refreshes the pre- and post-trigger counts and times as the slider moves.
        /// </summary>
        private void trackBarTirgger_Scroll(object sender, EventArgs e)
        {
            this.UpdateTriggerInformation();
        }

        /// <summary>
        /// Limits the record count to between 1 and m_i32MaxFrame and shows a warning when it is
        /// out of range. Writing the corrected text re-enters this handler, and that nested call
        /// sees a valid value. The track bar then spans 0 to the count, with Value at 20% of it,
        /// truncated; for example, 1000 gives 200 pre-trigger frames and 7 gives 1.
        /// </summary>
        private void textBoxRecordFrameNumber_TextChanged(object sender, EventArgs e)
        {
            string strRecordFrame;
            int iRecordFrame = 0;
            int i32MaxFrameNumber;
            string message;
            strRecordFrame = this.textBoxRecordFrameNumber.Text;
            if ("" != strRecordFrame)
            {
                int.TryParse(strRecordFrame, out iRecordFrame);   // transfer string to int
            }

            i32MaxFrameNumber = m_i32MaxFrame;
            if (iRecordFrame > i32MaxFrameNumber)
            {
                // rest of use, let warning messag
                message = String.Format("Can not over : {0} ", i32MaxFrameNumber);
                FormMessage.ShowMessage("Warning", message);
                i32MaxFrameNumber = m_i32MaxFrame;
                iRecordFrame = i32MaxFrameNumber;
                this.textBoxRecordFrameNumber.Text = i32MaxFrameNumber.ToString();
                // update record time
                this.UpdateRecordTime();
            }
            else if (1 > iRecordFrame)
            {
                // rest of use, let warning messag
                message = String.Format("Can not less than : {0} ", 1);
                FormMessage.ShowMessage("Warning", message);
                iRecordFrame = 1;
                this.textBoxRecordFrameNumber.Text = "1";
                // update record time
                this.UpdateRecordTime();
            }
            this.trackBarTirgger.SetRange(0, iRecordFrame);
            this.trackBarTirgger.Value = (int)(this.trackBarTirgger.Maximum * 0.2);
            this.UpdateRecordTime();
            this.UpdateTriggerInformation();
        }

        /// <summary>
        /// Raises SaveVideoPrepare before arming, so the owner hears of the recording first. Extra
        /// frames are record frames minus pre-trigger frames; for example, 1000 - 200 gives 800.
        /// The trigger flag is then set and the progress bar is shown starting at 0.
        /// </summary>
        private void BtnTrigger_Click(object sender, EventArgs e)
        {
            raise_SaveVideoPrepare(this, new System.EventArgs());
            this.BtnTrigger.Enabled = false;
            string strPreFrames = this.textBoxTrigger.Text;
            string strRecordFrame = this.textBoxRecordFrameNumber.Text;
            UInt32 u32PreFrames; 
            u32PreFrames = (UInt32)Convert.ToInt32(strPreFrames);
            m_i32ReceiveExtraFrame = Convert.ToInt32(strRecordFrame) - (Int32)u32PreFrames;

            this.m_bIsTriggerEnable = 1;
            this.progressBarProcess.Visible = true;
            this.progressBarProcess.Step = 100;
            this.progressBarProcess.Value = 0;
            this.lblProgressInformation.Visible = true;
            this.lblProgressInformation.Text = "Grabing video data please wait....";
        }

        #region --- cancel part ---
        private void textBoxTrigger_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Attached to FormClosing but empty; stopping capture goes through CloseRecord and
        /// CheckIsEnableClose instead.
        /// </summary>
        private void FormRecorder_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion
        #endregion

        #region --- Display Image ---
        // skip frame count kept between display loops
        private static UInt32 s_uDisplaySkipFramesCount;

        /// <summary>
        /// Each pass, while the buffer reports available, a static skip counter grows by one but is
        /// capped at half the queued frames (at least 1), and that many frames are discarded with
        /// OutDone. For example, 40 queued with the counter at 5 discards 6. If it does not report
        /// available, the counter resets to 0. The frames still queued are then converted and shown
        /// one by one, each released after its bitmap is made. The counter is static, so it carries
        /// over between runs and form instances.
        /// </summary>
        unsafe void bkWorker_DisplayImage_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            do
            {
                UInt32 u32Skip;
                Int32 i32Where;
                Int32 i32BufferFullCount;
                Bitmap imageBMP;

                if (C_BV_CyUSB_ImageStreamRingBuffer_IsAvailable(m_pRingBufferImage))
                {
                    Int32 i32BufferInCnt;
                    i32BufferInCnt = m_pRingBufferImage->m_i32FullCount;
                    s_uDisplaySkipFramesCount = s_uDisplaySkipFramesCount + 1;
                    // Half the queued count; for example, 40 gives 20, and 1 gives 0, which
                    // becomes a single skip below.
                    u32Skip = (UInt32)i32BufferInCnt >> 1;
                    if (s_uDisplaySkipFramesCount < u32Skip)
                    {
                        u32Skip = s_uDisplaySkipFramesCount;
                    }
                    else
                    {
                        if (0 == u32Skip)
                        {
                            u32Skip = 1;
                        }
                        s_uDisplaySkipFramesCount = u32Skip;
                    }
                    if (0 < u32Skip)
                    {
                        do
                        {
                            C_BV_CyUSB_ImageStreamRingBuffer_OutDone(m_pRingBufferImage);
                            u32Skip = u32Skip - 1;
                        }
                        while (0 < u32Skip);
                    }
                }
                else
                {
                    s_uDisplaySkipFramesCount = 0;
                }
                // The full count is read once, so frames that arrive during the inner loop wait
                // for the next pass.
                i32BufferFullCount = (Int32)(C_BV_CyUSB_ImageStreamRingBuffer_GetFullCount(m_pRingBufferImage));
                if (0 < i32BufferFullCount)
                {
                    i32Where = 0;
                    do
                    {
                        imageBMP =
                            m_biCamera.GetImageFromBuffer(
                                                            C_BV_CyUSB_ImageStreamRingBuffer_OutPtr(m_pRingBufferImage),
                                                            m_i32Width,
                                                            m_i32Height,
                                                            m_i32Pixel
                                                          );
                      
                        if (null != imageBMP)
                        {
                            // Invoke blocks until UpdateImage has run on the UI thread, so the
                            // show count is incremented only after that frame has been handled.
                            this.Invoke(new UpdateImageCallback(this.UpdateImage), imageBMP);
                            m_dwShowFrameCount = m_dwShowFrameCount + 1;
                        }
                        // need after out data ptr (OutPtr) done and copy image buffer done, to call below function to clean
                        C_BV_CyUSB_ImageStreamRingBuffer_OutDone(m_pRingBufferImage);
                        i32Where++;
                    }
                    while (0 != --i32BufferFullCount);
                }
                else
                {
                    // Sleeps briefly when the buffer is empty so the loop does not spin the CPU.
                    Thread.Sleep(1);
                }
            }
            while (!(bkWorker_DisplayImage.CancellationPending));
            Console.WriteLine("Cancel Image Process");
        }
        void bkWorker_DisplayImage_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Console.WriteLine("Finish Image Process");
        }
        #endregion

        #region --- Fit / 1:1 / Zoom In / Zoom Out ---
        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            PBImageView.ZoomIn();
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            PBImageView.ZoomOut();
        }

        private void btnFit_Click(object sender, EventArgs e)
        {
            PBImageView.FitClient();
        }

        private void btnRealSize_Click(object sender, EventArgs e)
        {
            PBImageView.FitScale1();
        }
        /// <summary>
        /// Refits the image on every resize, which replaces any manual zoom.
        /// </summary>
        private void FormRecorder_SizeChanged(object sender, EventArgs e)
        {
            PBImageView.FitClient();
            Console.WriteLine("Size Changed");
        }

        /// <summary>
        /// Re-reads camera information only after the form has been shown once and while capture is
        /// stopped.
        /// </summary>
        private void FormRecorder_VisibleChanged(object sender, EventArgs e)
        {
            if ((0 != m_bIsShownWindow) && (0 != m_bIsStopProcess))
            { // has shown and current stop
                GetCameraInformation(1, 0);
            }
            Console.WriteLine("Visible Changed");
        }


        /// <summary>
        /// Marks the first showing, which enables the re-read in FormRecorder_VisibleChanged.
        /// </summary>
        private void FormRecorder_Shown(object sender, EventArgs e)
        {
            m_bIsShownWindow = 1;
        }

        /// <summary>
        /// When focus leaves the form while preview or record is still running, it runs the Stop
        /// button path.
        /// </summary>
        private void FormRecorder_Leave(object sender, EventArgs e)
        {
            if (0 == CheckIsEnableClose())
            {
                BtnStopSpeedGrab_Click(null, null);
            }
            Console.WriteLine("Leave");

        }

        #endregion
        #endregion
    }
}

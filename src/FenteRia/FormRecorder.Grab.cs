/*
 * Sets up the camera lists and records a fast grab. A grab worker reads camera frames into a
 * receive ring buffer, moves each one into a history ring buffer of Record Frames slots, and
 * copies every m_i32FrameDividBase-th frame into a display ring buffer read by a second worker.
 * StartGrabImageFromCamera must run first, since it frees old buffers, creates new ones at the
 * current size, resets the counters and starts both workers. The loop ends when m_bIsStopProcess
 * is set or, after a trigger, when enough extra frames have arrived; in the second case the
 * history is written to a .bsi file. The completion handler then frees the buffers and re-enables
 * the controls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FenteRiaControl;

namespace FenteRia
{
    public partial class FormRecorder
    {
        #region --- Parameters ---
        /// <summary>
        /// CalculateMaxRecordFrames divides this budget by the size of one frame slot.
        /// </summary>
        private const UInt64 MAX_RECORD_MEMORY = 512UL * 1024 * 1024;   // memory the recording history may take
        /// <summary>
        /// The code here writes and reads only the first 8 of these bytes, as a UInt64.
        /// </summary>
        private const Int32 FRAME_EXTRA_SIZE = 1024;                     // after the pixels of a frame : its time stamp
        #endregion

        #region --- Construct ---
        /// <summary>
        /// No buffers or workers are created here. GetCameraInformation(0, 1) fills the lists and
        /// sets Record Frames to the maximum, and the stop flags start at 1.
        /// </summary>
        public FormRecorder()
        {
            InitializeComponent();

            m_video_item = new biHiVideoItem();
            m_video_info = new biVideoInfo();
            m_biCamera = new IUSBCamera.biCamera();

            m_i32InternalRingBufferCnt = 64;
            m_bIsStopProcess = 1;
            m_bIsStopPreview = 1;
            m_bIsStopRecord = 1;
            m_i32FrameDividBase = 1;
            m_i32ShowInfoIndexBase = 10;
            // This folder is created only when a recording is saved.
            m_csVideoFolderPath = Path.Combine(Application.StartupPath, "Video");

            GetCameraInformation(0, 1);
            m_bIsInitial = 1;

            this.BtnStopSpeedGrab.Enabled = false;
            this.BtnTrigger.Enabled = false;
        }
        #endregion

        #region --- Camera information ---
        // bIsRefresh : 0 fills the lists first; bIsResetRecordFrames : 1 sets Record Frames to Max Frames
        private unsafe void GetCameraInformation(Int32 bIsRefresh, Int32 bIsResetRecordFrames)
        {
            Int32 i32Width = 0, i32Height = 0;
            UInt32 u32ColorID, u32PaletteCount;

            this.txtSensorType.Text = m_biCamera.GetCameraModelName();
            m_biCamera.GetMaxResolution(ref m_i32CameraMaxWidth, ref m_i32CameraMaxHeight);
            if (0 == bIsRefresh)
            {
                this.comboBoxResolution.Items.Clear();
                // The three sizes are full, half and quarter of the maximum. The same "{0} * {1}"
                // text is used below to find the current size in the list.
                for (Int32 i32Divid = 1; i32Divid <= 4; i32Divid *= 2)
                {
                    this.comboBoxResolution.Items.Add(String.Format("{0} * {1}", m_i32CameraMaxWidth / i32Divid, m_i32CameraMaxHeight / i32Divid));
                }
                this.comboBoxExposureTime.Items.Clear();
                this.comboBoxExposureTime.Items.AddRange(new object[] {
                    "50 us", "100 us", "200 us", "500 us", "1 ms", "2 ms", "5 ms", "10 ms", "User Define" });
                this.comboBoxGain.Items.Clear();
                for (Int32 i32Gain = 1; i32Gain <= m_biCamera.GetMaxGain(); i32Gain++)
                {
                    this.comboBoxGain.Items.Add(i32Gain.ToString());
                }
            }

            m_biCamera.GetCurrentResolution(ref i32Width, ref i32Height);
            // FindStringExact returns -1 when the current size is not listed, which leaves no item
            // selected.
            this.comboBoxResolution.SelectedIndex = this.comboBoxResolution.FindStringExact(String.Format("{0} * {1}", i32Width, i32Height));
            UndoExposureSettings();
            this.comboBoxGain.SelectedIndex = this.comboBoxGain.FindStringExact(m_biCamera.GetCurrentGain().ToString());

            GetMapped_BSI_ColorInfo(&u32ColorID, &u32PaletteCount);
            // Colour id 0 is taken as one byte per pixel and any other id as three.
            m_i32Pixel = (0 == u32ColorID) ? 1 : 3;
            // A mono 640*512 frame is 327680 + 1024 = 328704 bytes, so 536870912 / 328704 gives
            // 1633 frames.
            m_i32MaxFrame = (Int32)CalculateMaxRecordFrames((UInt32)(i32Height * i32Width * m_i32Pixel + FRAME_EXTRA_SIZE));
            this.textBoxMaxFrameNumber.Text = m_i32MaxFrame.ToString();
            // Record Frames is reset only on request or when it is empty; otherwise the value
            // typed by the user stays.
            if ((0 != bIsResetRecordFrames) || ("" == this.textBoxRecordFrameNumber.Text))
            {
                this.textBoxRecordFrameNumber.Text = m_i32MaxFrame.ToString();
            }
            UpdateRecordTime();
        }

        // frames of this size that the recording history can keep
        private UInt32 CalculateMaxRecordFrames(UInt32 u32FrameSize)
        {
            // The division rounds down, and the size is never zero because every slot carries 1024
            // extra bytes.
            return (UInt32)(MAX_RECORD_MEMORY / u32FrameSize);
        }
        #endregion

        #region --- Grab ---
        private unsafe void StartGrabImageFromCamera(Int32 bIsResetCamera)
        {
            UInt32 u32ColorID, u32PaletteCount;

            if (0 != bIsResetCamera)
            {
                m_biCamera.RestartWholeSystem();
            }
            m_biCamera.GetCurrentResolution(ref m_i32Width, ref m_i32Height);
            GetMapped_BSI_ColorInfo(&u32ColorID, &u32PaletteCount);
            m_i32Pixel = (0 == u32ColorID) ? 1 : 3;
            m_i32CurBufferSize = m_i32Width * m_i32Height * m_i32Pixel + FRAME_EXTRA_SIZE;

            // Buffers from an earlier grab are freed before new ones are made at the current slot
            // size.
            ReleaseResources();
            m_pRingBuffer = C_BV_CyUSB_ImageStreamRingBuffer.Create(m_i32InternalRingBufferCnt, m_i32CurBufferSize);
            m_pRingBufferImage = C_BV_CyUSB_ImageStreamRingBuffer.Create(m_i32InternalRingBufferCnt, m_i32CurBufferSize);
            // The history holds as many slots as Record Frames. Non-numeric text makes
            // Convert.ToInt32 throw here, so capture and the workers do not start.
            m_pLargeRingBuffer = C_MtLargeMemRingBuffer.Create(Convert.ToInt32(this.textBoxRecordFrameNumber.Text), m_i32CurBufferSize);
            m_pCPU_LoadingMeter = CpuUsage.Create();

            // The counters restart, so frame rates are measured from m_i32StartTime, and the
            // trigger and close-mode flags are cleared.
            m_dwFrameCounter = 0;
            m_dwProcessFrameCount = 0;
            m_dwShowFrameCount = 0;
            m_uSkipFramesCount = 1;
            m_i32FrameDividBase = 1;
            m_i32ShowInfoIndexBase = 10;
            m_i32CurReceiveExtraFrame = 0;
            m_bIsTriggerEnable = 0;
            m_bIsCloseMode = 0;
            m_i32StartTime = Environment.TickCount;
            m_i32StartDisplayTime = m_i32StartTime;

            // Capture starts, then the display and grab workers; the display worker runs until the
            // grab loop cancels it.
            m_biCamera.StartCapture();
            this.bkWorker_DisplayImage.RunWorkerAsync();
            this.bkWorker_ShowVideo.RunWorkerAsync();
        }

        // grab loop : camera -> receive ring buffer -> recording history, and every m_i32FrameDividBase-th to the display loop
        private unsafe void bkWorker_ShowVideo_DoWork(object sender, DoWorkEventArgs e)
        {
            UInt64 u64TimeStamp = 0;
            float fTotalSec = 0, fFrameRate = 0;
            Int32 i32ImageSize = m_i32Width * m_i32Height * m_i32Pixel;

            do
            {
                // The time stamp goes right after the pixel bytes, at offset width*height*pixel
                // inside the extra bytes, and InDone then marks the slot as filled.
                Byte* pReceive = m_pRingBuffer->InPtr();
                m_biCamera.GetImage(pReceive, ref u64TimeStamp);
                *(UInt64*)(pReceive + i32ImageSize) = u64TimeStamp;
                m_pRingBuffer->InDone();
                m_dwFrameCounter = m_dwFrameCounter + 1;

                m_i32CurInternalFullCount = (Int32)C_BV_CyUSB_ImageStreamRingBuffer_GetFullCount(m_pRingBuffer);
                // Only the frames counted as full at this moment are drained; later ones wait for
                // the next turn.
                while (0 < m_i32CurInternalFullCount)
                {
                    Byte* pFrame = C_BV_CyUSB_ImageStreamRingBuffer_OutPtr(m_pRingBuffer);
                    m_pLargeRingBuffer->Push(pFrame);
                    // The skip counter counts up to m_i32FrameDividBase: with a base of 3 and the
                    // counter starting at 1, the 3rd, 6th, 9th and so on frames are copied for
                    // display.
                    if (m_uSkipFramesCount >= m_i32FrameDividBase)
                    {
                        Byte* pShow = m_pRingBufferImage->InPtr();
                        // When InPtr gives null this frame is not copied, but the skip counter
                        // still resets.
                        if (null != pShow)
                        {
                            Buffer.MemoryCopy(pFrame, pShow, m_i32CurBufferSize, m_i32CurBufferSize);
                            m_pRingBufferImage->InDone();
                        }
                        m_uSkipFramesCount = 1;
                    }
                    else
                    {
                        m_uSkipFramesCount = m_uSkipFramesCount + 1;
                    }
                    // The receive slot is released only after the history push and the display
                    // copy, because pFrame points into it.
                    C_BV_CyUSB_ImageStreamRingBuffer_OutDone(m_pRingBuffer);
                    m_dwProcessFrameCount = m_dwProcessFrameCount + 1;
                    if (0 != m_bIsTriggerEnable)
                    {
                        // Frames received since the trigger are counted toward the stop point.
                        m_i32CurReceiveExtraFrame = m_i32CurReceiveExtraFrame + 1;
                    }
                    m_i32CurInternalFullCount--;
                }

                // Rates are posted with BeginInvoke, so the worker does not wait for the UI
                // thread.
                if (0 == (m_dwProcessFrameCount % (UInt32)m_i32ShowInfoIndexBase))
                {
                    ReCalculateShowInfoBase(ref fTotalSec, ref fFrameRate);
                    ReCalculateFrameDividBase();
                    String strReceive = String.Format("Receive Frame Rate : {0:0.0} fps", fFrameRate);
                    String strDisplay = String.Format("Display Frame Rate : {0:0.0} fps", (0 < fTotalSec) ? m_dwShowFrameCount / fTotalSec : 0);
                    this.BeginInvoke(new UpdateFrameRateCallback(this.UpdateReceiveFrameRate), strReceive);
                    this.BeginInvoke(new UpdateFrameRateCallback(this.UpdateFrameRate), strDisplay);
                }
                // Once the extra frames reach m_i32ReceiveExtraFrame, m_bIsStartSaveFile ends the
                // loop and sends it into the saving branch.
                if ((0 != m_bIsTriggerEnable) && (m_i32CurReceiveExtraFrame >= m_i32ReceiveExtraFrame))
                {
                    m_bIsStartSaveFile = 1;
                }
            }
            while ((0 == m_bIsStopProcess) && (0 == m_bIsStartSaveFile));

            // The display worker is cancelled and waited for, so it has finished before the file
            // is written and before the completion handler frees the buffers.
            this.bkWorker_DisplayImage.CancelAsync();
            while (this.bkWorker_DisplayImage.IsBusy)
            {
                Thread.Sleep(1);
            }

            if (0 != m_bIsStartSaveFile)
            {
                // the last Record Frames frames, the pre-trigger ones first
                UInt32 u32ColorID, u32PaletteCount;
                Int32 i32Frames = m_pLargeRingBuffer->m_i32FullCount;
                UInt64 u64First = *(UInt64*)(m_pLargeRingBuffer->GetItem(0) + i32ImageSize);
                UInt64 u64Last = *(UInt64*)(m_pLargeRingBuffer->GetItem(i32Frames - 1) + i32ImageSize);
                // The 1000000 factor reads the stamps as microseconds: 1001 frames spanning
                // 2000000 give 500 fps. If the stamps do not increase, the rate falls back to
                // 1000000 divided by the exposure setting.
                Double dFrameRate = (u64Last > u64First) ? (i32Frames - 1) * 1000000.0 / (u64Last - u64First) : 1000000.0 / GetSettingExposureTime();
                // The file is named after the local time down to milliseconds.
                String strFile = Path.Combine(m_csVideoFolderPath, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".bsi");

                GetMapped_BSI_ColorInfo(&u32ColorID, &u32PaletteCount);
                // This creates the folder when it is missing and does nothing when it exists.
                Directory.CreateDirectory(m_csVideoFolderPath);
                m_phRawImageVideoFile = C_RawImageVideoFile.Create(strFile, m_i32Width, m_i32Height, u32ColorID, u32PaletteCount, dFrameRate, i32Frames);
                for (Int32 i32Index = 0; i32Index < i32Frames; i32Index++)
                {
                    Byte* pFrame = m_pLargeRingBuffer->GetItem(i32Index);
                    // Each frame is written in history order with its own time stamp.
                    m_phRawImageVideoFile->WriteFrame(pFrame, *(UInt64*)(pFrame + i32ImageSize));
                }
                C_RawImageVideoFile.Close(m_phRawImageVideoFile);
                m_phRawImageVideoFile = null;
                m_video_file_path = strFile;
            }
        }

        /// <summary>
        /// Runs on the UI thread after the grab worker returns. The save flag is read before it is
        /// cleared because it tells whether a file was written; SaveVideoDone is raised only in
        /// that case, and never in close mode.
        /// </summary>
        private void bkWorker_ShowVideo_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Int32 bIsSaved = m_bIsStartSaveFile;

            // Also closes a video file that is still open.
            ReleaseResources();
            m_bIsTriggerEnable = 0;
            m_bIsStartSaveFile = 0;
            m_bIsStopProcess = 1;
            SetExposureTimeTextBox_EventHandler(0);
            SetAutoShotFPSTextBox_EventHandler(0);

            this.BtnSpeedGrab.Enabled = true;
            this.BtnStopSpeedGrab.Enabled = false;
            this.BtnTrigger.Enabled = false;
            this.comboBoxResolution.Enabled = true;
            this.textBoxRecordFrameNumber.Enabled = true;
            this.trackBarTirgger.Enabled = true;
            this.txtAutoShotSpeed.Enabled = true;
            this.progressBarProcess.Visible = false;
            this.lblProgressInformation.Visible = false;

            m_bIsStopPreview = 1;
            m_bIsStopRecord = 1;
            if ((0 != bIsSaved) && (0 == m_bIsCloseMode))
            {
                raise_SaveVideoDone(this, new System.EventArgs());
            }
        }

        // grab single frames and show them until cancelled
        private unsafe void bkWorker_GetVideo_DoWork(object sender, DoWorkEventArgs e)
        {
            // This path uses no ring buffers: one managed buffer with no room after the pixels is
            // pinned for the loop and reused for every frame. Invoke waits for the UI thread on
            // each frame, so grabbing runs no faster than the display.
            Int32 i32Width = 0, i32Height = 0;
            UInt64 u64TimeStamp = 0;

            m_biCamera.GetCurrentResolution(ref i32Width, ref i32Height);
            Byte[] image = new Byte[i32Width * i32Height * m_i32Pixel];
            fixed (Byte* pImage = image)
            {
                while (!this.bkWorker_GetVideo.CancellationPending)
                {
                    m_biCamera.GetImage(pImage, ref u64TimeStamp);
                    this.Invoke(new UpdateImageCallback(this.UpdateImage), m_biCamera.GetImageFromBuffer(pImage, i32Width, i32Height, m_i32Pixel));
                }
            }
        }

        // show a recorded .bsi
        private void BtnShowImage_Click(object sender, EventArgs e)
        {
            // The filter is set again on each click, so the shared dialog only offers .bsi here.
            this.OFDialog.Filter = "Image Files (*.bsi)|*.bsi";
            if (DialogResult.OK == this.OFDialog.ShowDialog())
            {
                Load(null, this.OFDialog.FileName);
            }
        }

        private void txtAutoShotSpeed_Changed(object sender, EventArgs e)
        {
            // A non-zero result from SetAutoShotFPS is treated as refused: the message is shown
            // and the box is set back to "0".
            if (0 != m_biCamera.SetAutoShotFPS(GetSettingAutoShotFPS()))
            {
                FormMessage.ShowMessage("Error",
                    "Exposure time is longer then auto shot time period!" + (char)(0x0a) + "Please reduce exposure time or auto shot FPS!!");
                this.txtAutoShotSpeed.Text = "0";
                return;
            }
            this.UpdateRecordTime();
        }
        #endregion

        #region --- Frame rate / CPU loading ---
        // frames received per second since the grab started; fTotalMilliSecBase : the milli seconds since then
        private float CalcuateFrameRate(ref float fTotalMilliSecBase)
        {
            // Subtracting the int TickCount values gives the right span even if TickCount wraps in
            // between, as long as the span is under about 24.9 days. For example, 2000 frames in
            // 4000 ms give 500 fps.
            m_i32EndTime = Environment.TickCount;
            fTotalMilliSecBase = (float)(m_i32EndTime - m_i32StartTime);
            if (0 >= fTotalMilliSecBase)
            {
                return 0;
            }
            return (float)(m_dwProcessFrameCount * 1000.0 / fTotalMilliSecBase);
        }

        private void UpdateReceiveFrameRate(String strFrameRate)
        {
            this.lblInformation.Text = strFrameRate;
        }

        // 0 : the CPU can show frames as the frame rate asks; else the display skips one frame more
        private unsafe Int32 SetDisplaySkipFramesRangeBy_CpuLoading()
        {
            // Usage over 90 raises the base by one, so base 2 shows every 2nd frame and base 3
            // every 3rd. The base is never lowered here; it goes back to 1 at the next
            // StartGrabImageFromCamera.
            if (90 < m_pCPU_LoadingMeter->GetUsage())
            {
                m_i32FrameDividBase = m_i32FrameDividBase + 1;
                return 1;
            }
            return 0;
        }
        #endregion

        #region --- Ring buffer ---
        // true when the buffer is full
        private unsafe bool C_BV_CyUSB_ImageStreamRingBuffer_IsAvailable(C_BV_CyUSB_ImageStreamRingBuffer* pRingBuffer)
        {
            // With 64 slots, a full count of 64 gives true.
            return pRingBuffer->m_i32FullCount >= pRingBuffer->m_i32ItemCount;
        }
        private unsafe UInt32 C_BV_CyUSB_ImageStreamRingBuffer_GetFullCount(C_BV_CyUSB_ImageStreamRingBuffer* pRingBuffer)
        {
            return (UInt32)pRingBuffer->m_i32FullCount;
        }
        private unsafe Byte* C_BV_CyUSB_ImageStreamRingBuffer_OutPtr(C_BV_CyUSB_ImageStreamRingBuffer* pRingBuffer)
        {
            return pRingBuffer->OutPtr();
        }
        private unsafe void C_BV_CyUSB_ImageStreamRingBuffer_OutDone(C_BV_CyUSB_ImageStreamRingBuffer* pRingBuffer)
        {
            pRingBuffer->OutDone();
        }
        #endregion

        #region --- Release / Resume ---
        /// <summary>
        /// Closes any open video file and destroys each buffer and the CPU meter that exists. Each
        /// pointer is set to null, so a second call does nothing; this is called before new buffers
        /// are made and after the grab ends.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            if (null != m_phRawImageVideoFile)
            {
                C_RawImageVideoFile.Close(m_phRawImageVideoFile);
                m_phRawImageVideoFile = null;
            }
            if (null != m_pRingBuffer)
            {
                C_BV_CyUSB_ImageStreamRingBuffer.Destroy(m_pRingBuffer);
                m_pRingBuffer = null;
            }
            if (null != m_pRingBufferImage)
            {
                C_BV_CyUSB_ImageStreamRingBuffer.Destroy(m_pRingBufferImage);
                m_pRingBufferImage = null;
            }
            if (null != m_pLargeRingBuffer)
            {
                C_MtLargeMemRingBuffer.Destroy(m_pLargeRingBuffer);
                m_pLargeRingBuffer = null;
            }
            if (null != m_pCPU_LoadingMeter)
            {
                CpuUsage.Destroy(m_pCPU_LoadingMeter);
                m_pCPU_LoadingMeter = null;
            }
        }

        // 0x0504 : posted by ResumeFromSuspend, restart the camera
        protected override void WndProc(ref Message m)
        {
            // The camera restart runs on a background thread so the message loop is not held, and
            // as a background thread it does not keep the process alive at exit.
            if (0x0504 == m.Msg)
            {
                Thread thread = new Thread(new ThreadStart(this.Reset_USB_ThreadFunc));
                thread.IsBackground = true;
                thread.Start();
            }
            base.WndProc(ref m);
        }
        #endregion
    }
}

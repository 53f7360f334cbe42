// Stand-in for biCamera of the IUSBCamera library, the driver of the USB high-speed camera, a device that
// can't be had here. It holds only the members FenteRia calls and simulates the camera: an 8-bit camera
// (colour type 1) of at most 640 * 480 that makes one frame every exposure (or auto-shot) period, computed
// from its frame counter and settings: diagonal stripes that move from frame to frame, brighter with a
// longer exposure or a higher gain, each with its time stamp in microseconds.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace IUSBCamera
{
    public class biCamera
    {
        #region VARIABLE
        private const Int32 MAX_WIDTH = 640;
        private const Int32 MAX_HEIGHT = 480;
        private const Int32 MAX_GAIN = 4;
        private const Int32 STRIPE_PERIOD = 128;      // pixels of one stripe pattern
        private const Int32 STRIPE_STEP = 4;          // pixels the stripes move each frame
        private const Int32 ERROR_EXPOSURE_OVER_AUTO_SHOT = 2051;

        private readonly object m_objLock = new object();
        private Int32 m_i32Width;
        private Int32 m_i32Height;
        private UInt32 m_u32ExposureTime;             // micro second
        private UInt32 m_u32AutoShotFPS;              // 0 : off
        private Int32 m_i32Gain;
        private Byte[] m_pu8Pattern;                  // one row of stripes, STRIPE_PERIOD longer than a row
        private Stopwatch m_swClock;
        private UInt64 m_u64NextTime;                 // micro second of the next frame
        private UInt64 m_u64FrameCounter;
        #endregion

        #region CONSTRUCT
        public biCamera()
        {
            m_i32Width = MAX_WIDTH;
            m_i32Height = MAX_HEIGHT;
            m_u32ExposureTime = 2000;
            m_i32Gain = 1;
            m_swClock = new Stopwatch();
            UpdatePattern();
        }
        #endregion

        #region DEVICE INFORMATION
        public String GetCameraModelName()
        {
            return "Simulated 640";
        }
        public void GetUSBHostInfo(ref String pszUSBHostName, ref String pszUSBSpeedType, ref String pszCameraSerialNumber)
        {
            pszUSBHostName = "Simulated USB Host Controller";
            pszUSBSpeedType = "Super Speed (simulated)";
            pszCameraSerialNumber = "SIM00000001";
        }
        public void GetCameraDeviceVersionStr(ref String pszFirmwareVer, ref String pszFPGAVer)
        {
            pszFirmwareVer = "1.00 (simulated)";
            pszFPGAVer = "1.00 (simulated)";
        }
        /// <summary>1 : 8-bit palette colour</summary>
        public UInt32 GetCameraColorTypeID()
        {
            return 1;
        }
        public Int32 RestartWholeSystem()
        {
            lock (m_objLock)
            {
                m_swClock.Reset();
                m_u64FrameCounter = 0;
            }
            return 0;
        }
        #endregion

        #region SETTINGS
        public void GetMaxResolution(ref Int32 i32Width, ref Int32 i32Height)
        {
            i32Width = MAX_WIDTH;
            i32Height = MAX_HEIGHT;
        }
        public void GetCurrentResolution(ref Int32 i32Width, ref Int32 i32Height)
        {
            i32Width = m_i32Width;
            i32Height = m_i32Height;
        }
        /// <summary>the sensor window at (x, y) of width * height</summary>
        public Int32 SetResolution(Int32 i32X, Int32 i32Y, Int32 i32Width, Int32 i32Height)
        {
            if (i32X < 0 || i32Y < 0 || i32Width <= 0 || i32Height <= 0
                || i32X + i32Width > MAX_WIDTH || i32Y + i32Height > MAX_HEIGHT)
            {
                return 1;
            }
            lock (m_objLock)
            {
                m_i32Width = i32Width;
                m_i32Height = i32Height;
                UpdatePattern();
            }
            return 0;
        }
        public UInt32 GetCurrentExposureTime()
        {
            return m_u32ExposureTime;
        }
        /// <summary>0, or 2051 when the exposure is not shorter than the auto-shot period</summary>
        public Int32 SetExposureTime(Int32 i32ExposureTime)
        {
            if (i32ExposureTime <= 0)
            {
                return 1;
            }
            if (0 < m_u32AutoShotFPS && i32ExposureTime >= 1000000 / m_u32AutoShotFPS)
            {
                return ERROR_EXPOSURE_OVER_AUTO_SHOT;
            }
            lock (m_objLock)
            {
                m_u32ExposureTime = (UInt32)i32ExposureTime;
                UpdatePattern();
            }
            return 0;
        }
        /// <summary>frames per second, 0 : a frame every exposure</summary>
        public Int32 SetAutoShotFPS(UInt32 u32FPS)
        {
            if (0 < u32FPS && m_u32ExposureTime >= 1000000 / u32FPS)
            {
                return ERROR_EXPOSURE_OVER_AUTO_SHOT;
            }
            m_u32AutoShotFPS = u32FPS;
            return 0;
        }
        public Int32 GetCurrentGain()
        {
            return m_i32Gain;
        }
        public Int32 GetMaxGain()
        {
            return MAX_GAIN;
        }
        public Int32 SetGain(Int32 i32Gain)
        {
            if (i32Gain < 1 || i32Gain > MAX_GAIN)
            {
                return 1;
            }
            lock (m_objLock)
            {
                m_i32Gain = i32Gain;
                UpdatePattern();
            }
            return 0;
        }
        #endregion

        #region IMAGE
        /// <summary>start counting frames and time from now</summary>
        public void StartCapture()
        {
            lock (m_objLock)
            {
                m_swClock.Restart();
                m_u64NextTime = 0;
                m_u64FrameCounter = 0;
            }
        }

        /// <summary>
        /// wait for the next frame and write its width * height pixels to pBuffer;
        /// frames the caller was too late for are dropped, as the device's buffer would
        /// </summary>
        public unsafe Int32 GetImage(Byte* pBuffer, ref UInt64 u64TimeStamp)
        {
            UInt64 u64Period = Math.Max(m_u32ExposureTime, (0 < m_u32AutoShotFPS) ? 1000000 / m_u32AutoShotFPS : 0);
            if (m_swClock.IsRunning == false)
            {
                StartCapture();
            }
            while (true)
            {
                UInt64 u64Now = (UInt64)(m_swClock.ElapsedTicks * 1000000.0 / Stopwatch.Frequency);
                if (u64Now >= m_u64NextTime)
                {
                    if (u64Now - m_u64NextTime > u64Period)
                    {
                        UInt64 u64Dropped = (u64Now - m_u64NextTime) / u64Period;
                        m_u64NextTime += u64Dropped * u64Period;
                        m_u64FrameCounter += u64Dropped;
                    }
                    break;
                }
                if (m_u64NextTime - u64Now > 1500)
                {
                    Thread.Sleep(1);
                }
                else
                {
                    Thread.Yield();
                }
            }

            lock (m_objLock)
            {
                Int32 i32Shift = (Int32)((m_u64FrameCounter * STRIPE_STEP) % STRIPE_PERIOD);
                for (Int32 y = 0; y < m_i32Height; y++)
                {
                    Marshal.Copy(m_pu8Pattern, (y + i32Shift) % STRIPE_PERIOD, (IntPtr)(pBuffer + y * m_i32Width), m_i32Width);
                }
            }
            u64TimeStamp = m_u64NextTime;
            m_u64NextTime += u64Period;
            m_u64FrameCounter++;
            return 0;
        }

        /// <summary>a bitmap of the width * height pixels at pBuffer, i32Pixel bytes each</summary>
        public unsafe Bitmap GetImageFromBuffer(Byte* pBuffer, Int32 i32Width, Int32 i32Height, Int32 i32Pixel)
        {
            if (pBuffer == null || i32Width <= 0 || i32Height <= 0)
            {
                return null;
            }
            Bitmap bmp = new Bitmap(i32Width, i32Height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = bmp.Palette;
            for (Int32 i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            bmp.Palette = palette;
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, i32Width, i32Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            Int32 i32RowSize = i32Width * i32Pixel;
            for (Int32 y = 0; y < i32Height; y++)
            {
                Buffer.MemoryCopy(pBuffer + y * i32RowSize, (Byte*)data.Scan0 + y * data.Stride, i32RowSize, i32RowSize);
            }
            bmp.UnlockBits(data);
            return bmp;
        }

        private void UpdatePattern()
        {
            double dBrightness = m_u32ExposureTime * m_i32Gain / 2000.0;
            m_pu8Pattern = new Byte[m_i32Width + STRIPE_PERIOD];
            for (Int32 x = 0; x < m_pu8Pattern.Length; x++)
            {
                Int32 i32Wave = Math.Abs(x % STRIPE_PERIOD - STRIPE_PERIOD / 2) * 4;
                m_pu8Pattern[x] = (Byte)Math.Min(255, i32Wave * dBrightness);
            }
        }
        #endregion
    }
}

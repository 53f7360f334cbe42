/*
 * Opens a .bsi clip for random access to its frames, keeps the user's markers for it, and exports
 * frame ranges. ReadBuffert parses the header and palette and derives the offset and stride of
 * frames. Every frame read goes through ReadFrame, which seeks to data offset + id × frame size.
 * ReadExtraInfo should follow ReadBuffert, because the bookmark and comment arrays are sized
 * there, and it names the file SaveExtraInfo writes. SaveVideo pipes frames as bgr24 into an
 * ffmpeg process and SaveBmp writes one bitmap per frame; both raise the progress event and leave
 * failure text in NowError.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using VELRINIX.InfoFile;

namespace FenteRiaControl
{
    /// <summary>where the user stands in a clip</summary>
    public class biVideoInfo
    {
        #region VARIABLE
        private int m_now_item;
        private int m_zero_item;
        #endregion

        #region PROPERTY
        /// <summary>the frame shown now</summary>
        public int NowItem
        {
            get { return m_now_item; }
            set { m_now_item = value; }
        }
        /// <summary>the frame that frame numbers and times count from</summary>
        public int ZeroItem
        {
            get { return m_zero_item; }
            set { m_zero_item = value; }
        }
        #endregion
    }

    /// <summary>
    /// A recorded clip: its .bsi file (header, palette, then per frame a time stamp and the pixels),
    /// its .comment file (zero, A, B, bookmarks, comments) and its export.
    /// </summary>
    public class biHiVideoItem : IDisposable
    {
        #region VARIABLE
        /// <summary>
        /// 4 four-byte fields, an 8-byte double and 2 more four-byte fields make 32 bytes.
        /// </summary>
        private const int HEADER_SIZE = 32;    // width, height, color id, palette count, frame rate, frame count, reserved
        private const string SECTION_INFO = "Info";
        private const string SECTION_COMMENT = "Comment";

        private FileStream m_file;
        /// <summary>
        /// Null until ReadExtraInfo names a file; until then SaveExtraInfo writes nothing.
        /// </summary>
        private string m_extra_file;
        private int m_color_id;
        private Color[] m_palette;
        private int m_bytes_per_pixel;
        /// <summary>
        /// For example, 640×480 with one byte per pixel gives 8 + 307,200 = 307,208 bytes.
        /// </summary>
        private int m_frame_size;                // time stamp and pixels of one frame
        private long m_data_offset;              // first frame in the file

        private int m_frame_number;
        private double m_frame_rate;
        private Size m_image_size;
        private int m_start_frame;
        private int m_end_frame;
        private int m_zero_frame;
        private bool[] m_book_marks;
        private string[] m_comments;
        private Bitmap m_now_image;

        private int m_save_progress;
        private string m_now_error;
        /// <summary>
        /// Filled from ffmpeg's error event, so it is used only under a lock on itself.
        /// </summary>
        private StringBuilder m_encoder_error;   // what ffmpeg writes while it saves
        #endregion

        #region PROPERTY
        public int FrameNumber
        {
            get { return m_frame_number; }
        }
        /// <summary>frames per second</summary>
        public double FrameRate
        {
            get { return m_frame_rate; }
        }
        public Size ImageSize
        {
            get { return m_image_size; }
        }
        /// <summary>A : first frame of the range</summary>
        public int StartFrame
        {
            get { return m_start_frame; }
            set { m_start_frame = value; }
        }
        /// <summary>B : last frame of the range</summary>
        public int EndFrame
        {
            get { return m_end_frame; }
            set { m_end_frame = value; }
        }
        public int ZeroFrame
        {
            get { return m_zero_frame; }
            set { m_zero_frame = value; }
        }
        public bool[] BookMarks
        {
            get { return m_book_marks; }
        }
        public string[] Comments
        {
            get { return m_comments; }
        }
        /// <summary>the image that UpdateImage read last</summary>
        public Bitmap NowImage
        {
            get { return m_now_image; }
        }
        /// <summary>0..100 while a save runs</summary>
        public int SaveProgress
        {
            get { return m_save_progress; }
        }
        public string NowError
        {
            get { return m_now_error; }
        }
        #endregion

        #region EVENT
        public event EventHandler SaveVideoProgressChanged;
        #endregion

        #region CONSTRUCT / DESTRUCT
        public biHiVideoItem()
        {
            m_now_error = "";
            m_encoder_error = new StringBuilder();
            m_book_marks = new bool[0];
            m_comments = new string[0];
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call does nothing and ReadBuffert can
        /// open another clip on the same object.
        /// </summary>
        public void Dispose()
        {
            if (m_file != null)
            {
                m_file.Dispose();
                m_file = null;
            }
            if (m_now_image != null)
            {
                m_now_image.Dispose();
                m_now_image = null;
            }
        }
        #endregion

        #region READ
        /// <summary>open a .bsi clip</summary>
        public void ReadBuffert(string bsi_file)
        {
            // Closes any previous clip and drops NowImage, whose size may not fit the new clip.
            this.Dispose();

            m_file = new FileStream(bsi_file, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader reader = new BinaryReader(m_file);
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            m_color_id = (int)reader.ReadUInt32();
            int palette_count = (int)reader.ReadUInt32();
            m_frame_rate = reader.ReadDouble();
            m_frame_number = reader.ReadInt32();
            reader.ReadInt32();

            // Only colour ids 0 and 3 are accepted, and at most 256 palette entries, the most an
            // 8-bit index can address.
            if (width <= 0 || height <= 0 || m_frame_number < 0 || palette_count < 0 || palette_count > 256
                || (m_color_id != 0 && m_color_id != 3))
            {
                // Closes the file before throwing, so a rejected clip leaves nothing open.
                this.Dispose();
                throw new InvalidDataException("Not a .bsi file : " + bsi_file);
            }

            m_palette = new Color[palette_count];
            for (int i = 0; i < palette_count; i++)
            {
                byte[] bgra = reader.ReadBytes(4);
                // Entries are stored as B, G, R, 0; the fourth byte is dropped and FromArgb gives
                // alpha 255.
                m_palette[i] = Color.FromArgb(bgra[2], bgra[1], bgra[0]);
            }

            m_image_size = new Size(width, height);
            m_bytes_per_pixel = (m_color_id == 0) ? 1 : 3;
            m_frame_size = 8 + width * height * m_bytes_per_pixel;
            // With a 256-entry palette, frames start at 32 + 1024 = 1056, and frame 2 of the
            // example above starts at 1056 + 2×307,208.
            m_data_offset = HEADER_SIZE + 4L * palette_count;

            m_zero_frame = 0;
            m_start_frame = 0;
            // A and B start as the whole clip; an empty clip gives B = -1.
            m_end_frame = m_frame_number - 1;
            m_book_marks = new bool[m_frame_number];
            m_comments = new string[m_frame_number];
            m_extra_file = null;
        }

        /// <summary>read the .comment file of the clip; it is also where SaveExtraInfo writes</summary>
        public void ReadExtraInfo(string comment_file)
        {
            // Set before the existence check, so a clip without a comment file still gets one on
            // SaveExtraInfo.
            m_extra_file = comment_file;
            if (File.Exists(comment_file) == false)
            {
                return;
            }

            IniFile ini = new IniFile(comment_file);
            SectionData info = ini[SECTION_INFO];
            // Values from the file replace the defaults ReadBuffert set; bookmarks and comments
            // with ids outside the clip are dropped.
            m_zero_frame = info["ZeroFrame"].ValueInt32;
            m_start_frame = info["StartFrame"].ValueInt32;
            m_end_frame = info["EndFrame"].ValueInt32;
            foreach (int id in info["BookMarks"].ValueInt32Array)
            {
                if (id >= 0 && id < m_frame_number)
                {
                    m_book_marks[id] = true;
                }
            }
            foreach (KeyData key in ini[SECTION_COMMENT].Keys)
            {
                int id;
                if (int.TryParse(key.Name, out id) && id >= 0 && id < m_frame_number)
                {
                    // Comments are kept on one line in the file, with line breaks written as the
                    // two characters backslash and n.
                    m_comments[id] = key.Value.Replace("\\n", "\n");
                }
            }
            ini.Dispose();
        }

        /// <summary>write zero, A, B, bookmarks and comments to the file that ReadExtraInfo named</summary>
        public void SaveExtraInfo()
        {
            if (m_extra_file == null)
            {
                return;
            }

            // A new IniFile is built from memory, not loaded from the old file.
            IniFile ini = new IniFile();
            SectionData info = ini[SECTION_INFO];
            info["ZeroFrame"].ValueInt32 = m_zero_frame;
            info["StartFrame"].ValueInt32 = m_start_frame;
            info["EndFrame"].ValueInt32 = m_end_frame;
            System.Collections.Generic.List<int> book_marks = new System.Collections.Generic.List<int>();
            for (int i = 0; i < m_book_marks.Length; i++)
            {
                if (m_book_marks[i])
                {
                    book_marks.Add(i);
                }
            }
            info["BookMarks"].ValueInt32Array = book_marks.ToArray();
            SectionData comment = ini[SECTION_COMMENT];
            for (int i = 0; i < m_comments.Length; i++)
            {
                if (string.IsNullOrEmpty(m_comments[i]) == false)
                {
                    // Carriage returns are removed and line breaks escaped, the reverse of
                    // ReadExtraInfo; empty comments get no key.
                    comment[i.ToString()].ValueString = m_comments[i].Replace("\r", "").Replace("\n", "\\n");
                }
            }
            ini.Save(m_extra_file);
            ini.Dispose();
        }
        #endregion

        #region IMAGE
        /// <summary>a new bitmap of this frame; the caller disposes it</summary>
        public Bitmap GetImage(int id)
        {
            int width = m_image_size.Width;
            int height = m_image_size.Height;
            // Colour id 0 becomes an indexed 8-bit bitmap and id 3 a 24-bit one, matching the byte
            // count per pixel of a frame.
            Bitmap bmp = new Bitmap(width, height, (m_color_id == 0) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);
            if (m_color_id == 0)
            {
                ColorPalette palette = bmp.Palette;
                // An 8-bit bitmap's palette has 256 entries; entries past the clip's palette keep
                // their defaults.
                for (int i = 0; i < m_palette.Length && i < palette.Entries.Length; i++)
                {
                    palette.Entries[i] = m_palette[i];
                }
                // Bitmap.Palette returns a copy, so the edited palette must be assigned back to
                // take effect.
                bmp.Palette = palette;
            }
            // If the frame cannot be read, the new bitmap is disposed before the exception leaves.
            try
            {
                FillImage(bmp, id);
            }
            catch
            {
                bmp.Dispose();
                throw;
            }
            return bmp;
        }

        /// <summary>read this frame into NowImage</summary>
        public void UpdateImage(int id)
        {
            // Ids outside the clip are ignored here, while GetImage and GetTimeStamp throw for
            // them.
            if (id < 0 || id >= m_frame_number)
            {
                return;
            }
            if (m_now_image == null)
            {
                m_now_image = GetImage(id);
            }
            else
            {
                // Reuses the existing bitmap; all frames of a clip share its size and format.
                FillImage(m_now_image, id);
            }
        }

        /// <summary>time stamp of the frame in microseconds</summary>
        public ulong GetTimeStamp(int id)
        {
            // The first 8 bytes of each frame record are its time stamp.
            byte[] stamp = ReadFrame(id, 0, 8);
            return BitConverter.ToUInt64(stamp, 0);
        }

        private byte[] ReadFrame(int id, int offset, int count)
        {
            if (id < 0 || id >= m_frame_number)
            {
                throw new ArgumentOutOfRangeException("id", "Frame " + id + " is outside the clip (0.." + (m_frame_number - 1) + ")");
            }
            byte[] data = new byte[count];
            // Seek and read share the stream's position, so the lock keeps the pair together when
            // calls come from more than one thread.
            lock (this)
            {
                m_file.Seek(m_data_offset + (long)id * m_frame_size + offset, SeekOrigin.Begin);
                int done = 0;
                // Read may return fewer bytes than asked, so the loop repeats; 0 means the file
                // ends inside the frame.
                while (done < count)
                {
                    int n = m_file.Read(data, done, count - done);
                    if (n <= 0)
                    {
                        throw new EndOfStreamException();
                    }
                    done += n;
                }
            }
            return data;
        }

        private void FillImage(Bitmap bmp, int id)
        {
            // Rows are copied one by one because a bitmap row is padded to a multiple of 4 bytes.
            // For example, width 641 in 8 bits has a 644-byte stride, while the file's rows are
            // 641 bytes.
            int row_size = m_image_size.Width * m_bytes_per_pixel;
            byte[] pixels = ReadFrame(id, 8, m_frame_size - 8);
            Rectangle rect = new Rectangle(0, 0, m_image_size.Width, m_image_size.Height);
            BitmapData data = bmp.LockBits(rect, ImageLockMode.WriteOnly, bmp.PixelFormat);
            for (int y = 0; y < m_image_size.Height; y++)
            {
                Marshal.Copy(pixels, y * row_size, data.Scan0 + y * data.Stride, row_size);
            }
            bmp.UnlockBits(data);
        }
        #endregion

        #region SAVE
        /// <summary>encode frames start..end with ffmpeg into a "mp4" or "mpeg" file at frame_rate</summary>
        public bool SaveVideo(string file, int start, int end, int frame_rate, string format)
        {
            int width = m_image_size.Width;
            int height = m_image_size.Height;
            m_now_error = "";
            SetSaveProgress(0);

            // ffmpeg is started by name, so it must be found on the search path.
            ProcessStartInfo start_info = new ProcessStartInfo("ffmpeg");
            // Raw bgr24 frames arrive on standard input. The pad filter rounds the size up to even
            // numbers, which yuv420p needs; 641×481 becomes 642×482.
            start_info.Arguments = string.Format(
                "-y -loglevel error -f rawvideo -pix_fmt bgr24 -s {0}x{1} -framerate {2} -i - -vf pad=ceil(iw/2)*2:ceil(ih/2)*2 -pix_fmt yuv420p -strict unofficial -f {3} \"{4}\"",
                width, height, frame_rate, format, file);
            start_info.UseShellExecute = false;
            start_info.CreateNoWindow = true;
            start_info.RedirectStandardInput = true;
            start_info.RedirectStandardError = true;

            lock (m_encoder_error) { m_encoder_error.Clear(); }
            try
            {
                using (Process ffmpeg = Process.Start(start_info))
                {
                    // The handler is attached before BeginErrorReadLine, so no error line is
                    // missed.
                    ffmpeg.ErrorDataReceived += new DataReceivedEventHandler(Encoder_ErrorDataReceived);
                    ffmpeg.BeginErrorReadLine();

                    Stream input = ffmpeg.StandardInput.BaseStream;
                    // One conversion buffer is reused for every 8-bit frame.
                    byte[] bgr = new byte[width * height * 3];
                    try
                    {
                        for (int id = start; id <= end; id++)
                        {
                            byte[] pixels = ReadFrame(id, 8, m_frame_size - 8);
                            if (m_color_id == 0)
                            {
                                // Each 8-bit index is expanded through the palette to three bytes;
                                // an index past the palette becomes black.
                                for (int i = 0; i < pixels.Length; i++)
                                {
                                    Color cl = (pixels[i] < m_palette.Length) ? m_palette[pixels[i]] : Color.Black;
                                    bgr[i * 3] = cl.B;
                                    bgr[i * 3 + 1] = cl.G;
                                    bgr[i * 3 + 2] = cl.R;
                                }
                                input.Write(bgr, 0, bgr.Length);
                            }
                            else
                            {
                                input.Write(pixels, 0, pixels.Length);
                            }
                            // For frames 10..19, progress is 10 after frame 10 and 100 after frame
                            // 19.
                            SetSaveProgress((id - start + 1) * 100 / (end - start + 1));
                        }
                    }
                    catch (IOException ex) when ((ex is EndOfStreamException) == false)
                    {
                        // ffmpeg stopped reading: its exit code and message tell why
                    }
                    finally
                    {
                        // a frame that can't be read ends the save too: ffmpeg ends with its input
                        try
                        {
                            // Closing standard input tells ffmpeg the frames are over, so it
                            // finishes the file and exits.
                            input.Close();
                        }
                        catch (IOException)
                        {
                            // ffmpeg is gone already
                        }
                        // WaitForExit without a timeout also waits for the error lines read so far
                        // to be delivered.
                        ffmpeg.WaitForExit();
                    }
                    if (ffmpeg.ExitCode != 0)
                    {
                        // ffmpeg's own message is preferred; only when it wrote nothing is the
                        // exit code reported.
                        lock (m_encoder_error) { m_now_error = m_encoder_error.ToString().Trim(); }
                        if (m_now_error == "")
                        {
                            m_now_error = "ffmpeg exit code " + ffmpeg.ExitCode;
                        }
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches the exceptions the inner handler passes on, such as a frame that cannot
                // be read or ffmpeg not starting, after the finally block has closed ffmpeg's
                // input.
                m_now_error = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>write frames start..end as one bitmap each into the folder</summary>
        public bool SaveBmp(string folder, int start, int end)
        {
            m_now_error = "";
            SetSaveProgress(0);
            try
            {
                Directory.CreateDirectory(folder);
                for (int id = start; id <= end; id++)
                {
                    using (Bitmap bmp = GetImage(id))
                    {
                        // Files are named by frame id in six digits; frame 42 becomes 000042.bmp.
                        bmp.Save(Path.Combine(folder, string.Format("{0:D6}.bmp", id)), ImageFormat.Bmp);
                    }
                    // Same progress steps as SaveVideo; an end below start writes nothing and
                    // leaves progress at 0.
                    SetSaveProgress((id - start + 1) * 100 / (end - start + 1));
                }
            }
            catch (Exception ex)
            {
                m_now_error = ex.Message;
                return false;
            }
            return true;
        }

        private void Encoder_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Data is null when ffmpeg closes its error stream; that is not a line.
            if (e.Data != null)
            {
                // Runs on a thread other than the saving one, hence the lock.
                lock (m_encoder_error) { m_encoder_error.AppendLine(e.Data); }
            }
        }

        private void SetSaveProgress(int progress)
        {
            // The event is raised on the thread that runs the save, so handlers that update a user
            // interface must marshal to its thread.
            m_save_progress = progress;
            EventHandler handler = SaveVideoProgressChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}

/*
 * Windows Forms view that steps through and plays the frames of a biHiVideoItem. Each frame
 * appears in a zoomable picture box with an optional crosshair, alongside a per-frame comment box,
 * bookmarks, an A/B range and a movable zero frame for relative numbering. InitialVideo has to run
 * before Start, Stop or playback, because those paths dereference m_video_item and m_video_info,
 * which start out null. Every frame change goes through UpdateImage, and navigation handlers call
 * SaveComment first so the text box's edits land in Comments before the box is overwritten.
 * Playback uses a System.Timers.Timer whose Elapsed handler smooths measured rate and lateness,
 * runs OnUpdateImage on the UI thread through Invoke, and retunes its own interval toward the
 * speed chosen on TrackBarSpeed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenteRiaControl;

namespace FenteRia
{
    public class FormWorkingView : Form
    {
        /// <summary>
        /// Signature for OnUpdateImage, so PlayTimer_Tick, which runs off the UI thread, can hand
        /// the smoothed frame rate to the UI thread through Control.Invoke.
        /// </summary>
        delegate void UpdateImageCallback(double fps);

        /// <summary>
        /// m_video_item supplies frames, comments, bookmarks, the StartFrame/EndFrame range and the
        /// frame rate; m_video_info holds the current position (NowItem) and the zero frame used
        /// for relative numbering.
        /// </summary>
        biHiVideoItem m_video_item;
        biVideoInfo m_video_info;

        int m_frame_num;
        /// <summary>
        /// m_stop_timer makes ticks that still arrive do nothing, m_play_inverse selects backward
        /// stepping, m_skip_num is frames per tick, m_interval is the target milliseconds per tick,
        /// and m_ticks is the DateTime tick count of the previous tick.
        /// </summary>
        System.Timers.Timer m_play_timer;
        bool m_stop_timer;
        bool m_play_inverse;
        int m_skip_num;
        /// <summary>
        /// Index of the frame on screen, or -1 when none has been shown yet; UpdateImage treats a
        /// request for this same id as no change.
        /// </summary>
        int m_now_id;
        double m_interval;
        long m_ticks;

        /// <summary>
        /// Running averages that weight the old value 4 and each new sample 1: ticks per second
        /// measured, and seconds by which each tick arrived later than the timer interval.
        /// </summary>
        double m_avg_fps;
        double m_avg_update_diff;

        /// <summary>
        /// Crosshair center in image coordinates, moved by left-button mouse input on the picture
        /// box.
        /// </summary>
        Point m_cross_pt; 

        public FormWorkingView()
        {
            InitializeComponent();

            InitialData();
        }

        /// <summary>
        /// Sets the state before any video is attached: no frame shown, one frame per step, and
        /// 1000/30 ≈ 33.33 ms per tick to match TrackBarSpeed's starting value of 30. It creates
        /// the playback timer and subscribes to timeline events, so it must run after
        /// InitializeComponent has created CTRLTimeLine and the labels.
        /// </summary>
        void InitialData()
        {
            m_video_item = null;
            m_video_info = null;

            m_frame_num = 0;
            m_now_id = -1;
            m_skip_num = 1;
            m_interval = 1000.0 / 30.0;

            m_avg_fps = 0;
            m_avg_update_diff = 0;

            m_cross_pt = new Point(500, 500);
            LLLocation.Text = string.Format("{0}, {1}", m_cross_pt.X, m_cross_pt.Y);

            // With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, which is
            // why PlayTimer_Tick reaches the controls only through Invoke.
            m_play_timer = new System.Timers.Timer(m_interval);
            m_play_timer.Elapsed += new System.Timers.ElapsedEventHandler(this.PlayTimer_Tick);

            CTRLTimeLine.NowFrameChanged += OnNowFrameChanged;
            CTRLTimeLine.StartFrameChanged += OnStartFrameChanged;
            CTRLTimeLine.EndFrameChanged += OnEndFrameChanged;
        }

        /// <summary>
        /// Stores the comment box text in the given frame's slot. Ids outside 0..FrameNumber-1,
        /// including the -1 used when no frame is shown, and calls before a video is attached are
        /// ignored.
        /// </summary>
        void SaveComment(int id)
        {
            if (m_video_item != null)
            {
                if (id >= 0 && id < m_video_item.FrameNumber)
                {
                    m_video_item.Comments[id] = TBComment.Text;
                }
            }
        }

        /// <summary>
        /// Shows frame id only if it differs from m_now_id and lies within
        /// m_video_item.StartFrame..EndFrame inclusive; otherwise nothing changes. It loads the
        /// frame, shows NowImage, loads that frame's comment, moves the timeline marker, prints
        /// time and frame relative to ZeroItem, and redraws the overlay.
        /// </summary>
        void UpdateImage(int id)
        {
            if (m_video_item != null)
            {
                if (id != m_now_id)
                {
                    if (id >= m_video_item.StartFrame && id <= m_video_item.EndFrame)
                    {
                        // m_now_id is set before the timeline marker moves, so if setting NowFrame
                        // raises NowFrameChanged, the handler's own UpdateImage call sees the same
                        // id and returns at once.
                        m_now_id = id;
                        m_video_item.UpdateImage(id);
                        PBImage.Image = m_video_item.NowImage;
                        TBComment.Text = m_video_item.Comments[m_now_id];

                        CTRLTimeLine.NowFrame = m_now_id;

                        // Example: with ZeroItem 100, frame 250 shows as F : 150, and at a
                        // FrameRate of 2400 as T : 0.0625.
                        int relative_id = m_now_id - m_video_info.ZeroItem;

                        LLNowInfo.Text = string.Format("T : {0:0.####}\r\nF : {1}", GetNowTime(relative_id), relative_id);

                        UpdatePBImage();
                    }
                }
            }
        }

        /// <summary>
        /// Converts a frame count, usually relative to ZeroItem, to seconds by dividing by the
        /// item's frame rate; frames before the zero frame give negative times.
        /// </summary>
        double GetNowTime(int frame)
        {
            return frame / m_video_item.FrameRate;
        }

        /// <summary>
        /// Shows the A/B range relative to the zero frame: StartFrame 50, EndFrame 190 and ZeroItem
        /// 100 give A : -50 and B : 90.
        /// </summary>
        void UpdateRangeInfo()
        {
            int zero_item = m_video_info.ZeroItem;

            LLRangeInfo.Text = string.Format("A : {0}\r\nB : {1}", m_video_item.StartFrame - zero_item, m_video_item.EndFrame - zero_item);
        }

        /// <summary>
        /// Rebuilds the overlay list from empty each time, so at most one crosshair is drawn, then
        /// refreshes the timestamp label once a frame has been shown and repaints.
        /// </summary>
        void UpdatePBImage()
        {
            PBImage.PaintItems.Clear();

            if (CBEnableCross.Checked)
            {
                if (PBImage.Image != null)
                {
                    Size view_size = PBImage.ClientSize;
                    // Arm length is twice the client width converted to image pixels, so the cross
                    // spans the view at any zoom: a 724-pixel-wide view at Scale 2 gives 1448 / 2
                    // = 724.
                    double len = view_size.Width << 1;
                    int cross_length = (int)(len / PBImage.Scale);

                    Color color = Color.FromArgb(100, Color.Cyan);

                    PBImage.PaintItems.Add(new HQ.Controls.hqGridPictureBox.PaintCross(m_cross_pt, cross_length, color, 1));
                }
            }

            if (m_now_id >= 0)
            {
                // The timestamp is split into two two-digit fields: 12345678 gives 12345678 /
                // 1000000 = 12 and 12345678 / 10000 % 100 = 34, shown as 12.34.
                ulong timestamp = m_video_item.GetTimeStamp(m_now_id);
                lblTimeStamp.Text = string.Format("{0:D2}.{1:D2}", (int)(timestamp / 1000000), (int)(timestamp / 10000 % 100));
            }

            PBImage.Invalidate();
        }

        /// <summary>
        /// Attaches a video: clamps info.NowItem into StartFrame..EndFrame, loads count, rate,
        /// range, position and zero frame into the timeline, and copies bookmarks, where a true
        /// BookMarks[i] marks frame i.
        /// </summary>
        public void InitialVideo(biHiVideoItem video_item, biVideoInfo video_info)
        {
            m_video_item = video_item;
            m_frame_num = video_item.FrameNumber;
            m_video_info = video_info;

            if (video_info.NowItem > video_item.EndFrame)
            {
                video_info.NowItem = video_item.EndFrame;
            }
            if (video_info.NowItem < video_item.StartFrame)
            {
                video_info.NowItem = video_item.StartFrame;
            }

            CTRLTimeLine.FrameNum = m_frame_num;
            CTRLTimeLine.FrameRate = m_video_item.FrameRate;
            CTRLTimeLine.StartFrame = m_video_item.StartFrame;
            CTRLTimeLine.EndFrame = m_video_item.EndFrame;
            CTRLTimeLine.NowFrame = m_video_info.NowItem;
            CTRLTimeLine.ZeroFrame = m_video_info.ZeroItem;

            CTRLTimeLine.BookMarks.Clear();
            if (m_video_item.BookMarks.Length > 0)
            {
                for (int i = 0; i < m_video_item.BookMarks.Length; i++)
                {
                    if (m_video_item.BookMarks[i])
                    {
                        CTRLTimeLine.BookMarks.Add(i);
                    }
                }
            }

            // AutoZoom is on only while the first frame is drawn, so that frame is fitted to the
            // view; turning it off keeps the user's zoom for later frames. Resetting m_now_id to
            // -1 stops UpdateImage from skipping frame 0 as unchanged, though frame 0 appears only
            // if it lies within StartFrame..EndFrame.
            PBImage.AutoZoom = true;
            m_now_id = -1;
            UpdateImage(0);
            PBImage.AutoZoom = false;
        }
        /// <summary>
        /// Reattaches the display after InitialVideo or Stop: shows the item's current image fitted
        /// to the view, resyncs range, position, zero frame and bookmarks on the timeline, then
        /// shows NowItem. If NowItem already equals m_now_id, UpdateImage does nothing and the
        /// image set directly here stays.
        /// </summary>
        public void Start()
        {
            PBImage.AutoZoom = true;
            PBImage.Image = m_video_item.NowImage;
            PBImage.AutoZoom = false;

            CTRLTimeLine.StartFrame = m_video_item.StartFrame;
            CTRLTimeLine.EndFrame = m_video_item.EndFrame;
            CTRLTimeLine.NowFrame = m_video_info.NowItem;
            CTRLTimeLine.ZeroFrame = m_video_info.ZeroItem;

            CTRLTimeLine.BookMarks.Clear();


            if (m_video_item.BookMarks.Length > 0)
            {
                for (int i = 0; i < m_video_item.BookMarks.Length; i++)
                {
                    if (m_video_item.BookMarks[i])
                    {
                        CTRLTimeLine.BookMarks.Add(i);
                    }
                }
            }

            UpdateImage(m_video_info.NowItem);
            UpdateRangeInfo();
        }
        /// <summary>
        /// Halts playback, clears the image and copies the timeline's range and position back into
        /// the item and info, where the next Start reads them. m_stop_timer is raised first, so a
        /// tick that has not yet reached its check skips its work.
        /// </summary>
        public void Stop()
        {
            TBComment.Enabled = true;

            m_stop_timer = true;
            m_play_timer.Stop();
            PBImage.Image = null;

            m_video_item.StartFrame = CTRLTimeLine.StartFrame;
            m_video_item.EndFrame = CTRLTimeLine.EndFrame;
            m_video_info.NowItem = CTRLTimeLine.NowFrame;
        }

        void OnNowFrameChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Range edits dragged on the timeline are mirrored into the item, so UpdateImage's range
        /// check follows the range OnUpdateImage tests during playback.
        /// </summary>
        void OnStartFrameChanged(object sender, EventArgs e)
        {
            m_video_item.StartFrame = CTRLTimeLine.StartFrame;
            UpdateRangeInfo();
        }
        void OnEndFrameChanged(object sender, EventArgs e)
        {
            m_video_item.EndFrame = CTRLTimeLine.EndFrame;
            UpdateRangeInfo();
        }

        /// <summary>
        /// Runs on the UI thread once per tick and moves m_skip_num frames forward or back. Targets
        /// from StartFrame up to but not including EndFrame are shown directly; other targets
        /// either wrap or clamp when repeat is on, or land on the boundary and stop the timer.
        /// </summary>
        void OnUpdateImage(double fps)
        {
            if (!m_stop_timer)
            {
                // Shown rate is ticks per second times frames per tick: 28 ticks per second with a
                // step of 3 reads 84.00.
                LLNowFPS.Text = (m_skip_num * fps).ToString("0.00");

                int new_id;
                if (m_play_inverse)
                {
                    new_id = m_now_id - m_skip_num;
                }
                else
                {
                    new_id = m_now_id + m_skip_num;
                }

                int out_id = new_id;
                if (new_id >= CTRLTimeLine.StartFrame && new_id < CTRLTimeLine.EndFrame)
                {
                    UpdateImage(new_id);
                }
                else if (CBRepeat.Checked)
                {
                    // A step that leaves the range first clamps to the boundary, and only the
                    // following step from that boundary wraps. Example: Start 0, End 100, step 3
                    // forward from 99 gives 102, clamped to 100; from 100 the next tick jumps to
                    // 0. A target of exactly 100 matches no branch and is shown as it is.
                    if (m_now_id == CTRLTimeLine.StartFrame)
                    {
                        out_id = CTRLTimeLine.EndFrame;
                    }
                    else if (m_now_id == CTRLTimeLine.EndFrame )
                    {
                        out_id = CTRLTimeLine.StartFrame;
                    }
                    else if (new_id > CTRLTimeLine.EndFrame)
                    {
                        out_id = CTRLTimeLine.EndFrame;
                    }
                    else if (new_id < CTRLTimeLine.StartFrame)
                    {
                        out_id = CTRLTimeLine.StartFrame;
                    }
                    UpdateImage(out_id);
                }
                else
                {
                    // Without repeat, the boundary in the direction of travel is shown, the timer
                    // stops and comment editing is unlocked again.
                    int final_id;
                    if (m_play_inverse)
                    {
                        final_id = CTRLTimeLine.StartFrame;
                    }
                    else
                    {
                        final_id = CTRLTimeLine.EndFrame;
                    }
                    UpdateImage(final_id);

                    m_play_timer.Stop();

                    TBComment.Enabled = true;
                }
            }
        }

        private void FormWorkingView_SizeChanged(object sender, EventArgs e)
        {
            PBImage.FitClient();
        }

        /// <summary>
        /// Starts forward playback. The comment box is locked and its text saved, because every
        /// tick replaces it; the average is seeded with the nominal rate and m_ticks with the
        /// current time, so the first measured gap starts at this click.
        /// </summary>
        private void BTNPlay_Click(object sender, EventArgs e)
        {
            TBComment.Enabled = false;

            SaveComment(m_now_id);

            m_avg_fps = 1000.0 / m_interval;
            m_ticks = DateTime.Now.Ticks;
            m_play_inverse = false;
            m_play_timer.Start();
            m_stop_timer = false;
        }
        /// <summary>
        /// Same as BTNPlay_Click except m_play_inverse is set, so each tick steps backward.
        /// </summary>
        private void BTNBack_Click(object sender, EventArgs e)
        {
            TBComment.Enabled = false;

            SaveComment(m_now_id);

            m_avg_fps = 1000.0 / m_interval;
            m_ticks = DateTime.Now.Ticks;
            m_play_inverse = true;
            m_play_timer.Start();
            m_stop_timer = false;
        }
        /// <summary>
        /// Stops ticking and unlocks comments; m_stop_timer stays false, so Play or Back resumes
        /// from the current frame.
        /// </summary>
        private void BTNStop_Click(object sender, EventArgs e)
        {
            TBComment.Enabled = true;

            m_play_timer.Stop();
        }

        /// <summary>
        /// Measures the time since the previous tick, folds it into the rate and lateness averages,
        /// has the UI thread advance a frame, then sets the next interval to the target minus the
        /// average lateness, or to 10 ms once average lateness exceeds a whole target interval.
        /// </summary>
        void PlayTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!m_stop_timer)
            {
                long ticks = DateTime.Now.Ticks;
                double new_diff_sec = (ticks - m_ticks) / (double)TimeSpan.TicksPerSecond;

                if (new_diff_sec > 0)
                {
                    // Example: m_avg_fps 30 and 0.05 s since the last tick give (30 * 4 + 20) / 5
                    // = 28.
                    m_avg_fps = (m_avg_fps * 4 + 1 / new_diff_sec) / 5;
                }

                // Lateness is measured against the interval currently in use, which the end of
                // this method keeps adjusting, not against m_interval.
                double update_diff_sec = new_diff_sec - m_play_timer.Interval / 1000.0;
                m_avg_update_diff = (m_avg_update_diff * 4 + update_diff_sec) / 5;

                m_ticks = ticks;
                // Invoke blocks this timer thread until OnUpdateImage has finished on the UI
                // thread.
                this.Invoke(new UpdateImageCallback(this.OnUpdateImage), m_avg_fps);

                double interval_sec = m_interval / 1000.0;
                if (m_avg_update_diff > interval_sec)
                {
                    m_play_timer.Interval = 10;
                }
                else
                {
                    // Example at 30 ticks per second: a tick 0.04 s after the last is 0.0067 s
                    // late, the average rises from 0 to 0.0013, and the next interval is (0.0333 -
                    // 0.0013) * 1000 ≈ 32 ms.
                    m_play_timer.Interval = (interval_sec - m_avg_update_diff) * 1000;
                }
            }
        }

        /// <summary>
        /// Steps one frame back; UpdateImage ignores steps that leave StartFrame..EndFrame.
        /// BTNNext_Click below steps one forward the same way.
        /// </summary>
        private void BTNPre_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            UpdateImage(m_now_id - 1);
        }
        private void BTNNext_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            UpdateImage(m_now_id + 1);
        }
        /// <summary>
        /// Jumps to the range start; BTNFinal_Click below jumps to the range end.
        /// </summary>
        private void BTNFirst_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            UpdateImage(m_video_item.StartFrame);
        }
        private void BTNFinal_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            UpdateImage(m_video_item.EndFrame);
        }
        /// <summary>
        /// Follows marker moves on the timeline after saving the previous frame's comment;
        /// UpdateImage returns early when the marker already equals m_now_id.
        /// </summary>
        private void CTRLTimeLine_NowFrameChanged(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            UpdateImage(CTRLTimeLine.NowFrame);
        }
        private void BTNFit_Click(object sender, EventArgs e)
        {
            PBImage.FitClient();
        }
        private void BTNScale1_Click(object sender, EventArgs e)
        {
            PBImage.FitScale1();
        }

        /// <summary>
        /// The value is the target ticks per second, 1 to 30 as set in the designer: 30 gives 33.33
        /// ms per tick, 1 gives 1000 ms. The average is reset to the new rate and the interval
        /// applied to the timer at once, even during playback.
        /// </summary>
        private void TrackBarSpeed_ValueChanged(object sender, EventArgs e)
        {
            m_avg_fps = TrackBarSpeed.Value;
            m_interval = 1000.0 / TrackBarSpeed.Value;

            m_play_timer.Interval = m_interval;
            ToolTipSpeed.SetToolTip(TrackBarSpeed, TrackBarSpeed.Value.ToString());
        }

        /// <summary>
        /// Frames advanced per tick; NUDSkip's minimum of 1 keeps the step positive.
        /// </summary>
        private void NUDSkip_ValueChanged(object sender, EventArgs e)
        {
            m_skip_num = (int)NUDSkip.Value;
        }
        /// <summary>
        /// Bookmarks live in two places, the item's per-frame flag array indexed by frame and the
        /// timeline's list, and add and remove update both together.
        /// </summary>
        private void BTNBookAdd_Click(object sender, EventArgs e)
        {
            m_video_item.BookMarks[CTRLTimeLine.NowFrame] = true;
            CTRLTimeLine.AddBookMark(CTRLTimeLine.NowFrame);
        }
        private void BTNBookRemove_Click(object sender, EventArgs e)
        {
            m_video_item.BookMarks[CTRLTimeLine.NowFrame] = false;
            CTRLTimeLine.RemoveBookMark(CTRLTimeLine.NowFrame);
        }
        /// <summary>
        /// Saves the comment, then has the timeline move its marker to the neighbouring bookmark;
        /// this handler does not call UpdateImage itself, so the display change comes through the
        /// timeline's events.
        /// </summary>
        private void BTNBookPre_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            CTRLTimeLine.ToPreBookMark();
        }
        private void BTNBookNext_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);
            CTRLTimeLine.ToNextBookMark();
        }

        /// <summary>
        /// Scans backward from the frame before the current one for the nearest frame whose comment
        /// is neither null nor empty; if none exists, target ends at -1 and nothing happens.
        /// Example: comments on frames 3 and 10 with frame 12 showing move to 10, still subject to
        /// UpdateImage's range check.
        /// </summary>
        private void BTNCommentPre_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);

            int target = m_now_id - 1;
            if (target >= 0)
            {
                do
                {
                    if (m_video_item.Comments[target] != "" && m_video_item.Comments[target] != null)
                    {
                        break;
                    }
                    target--;
                } while (target >= 0);

                if (target >= 0)
                {
                    UpdateImage(target);
                }
            }
        }
        /// <summary>
        /// Forward counterpart, scanning up to FrameNumber - 1 and doing nothing if no later frame
        /// has a comment.
        /// </summary>
        private void BTNCommentNext_Click(object sender, EventArgs e)
        {
            SaveComment(m_now_id);

            int target = m_now_id + 1;
            if (target < m_video_item.FrameNumber)
            {
                do
                {
                    if (m_video_item.Comments[target] != "" && m_video_item.Comments[target] != null)
                    {
                        break;
                    }
                    target++;
                } while (target < m_video_item.FrameNumber);

                if (target < m_video_item.FrameNumber)
                {
                    UpdateImage(target);
                }
            }
        }

        /// <summary>
        /// Makes the current frame the origin for relative labels, so the frame label reads T : 0
        /// and F : 0 and the A/B label is recomputed against the new zero.
        /// </summary>
        private void BTNSetZero_Click(object sender, EventArgs e)
        {
            if (m_video_item != null)
            {
                if (m_now_id >= 0 && m_now_id < m_video_item.FrameNumber)
                {
                    m_video_info.ZeroItem = m_now_id;
                    CTRLTimeLine.ZeroFrame = m_now_id;

                    int relative_id = m_now_id - m_video_info.ZeroItem;
                    LLNowInfo.Text = string.Format("T : {0:0.####}\r\nF : {1}", GetNowTime(relative_id), relative_id);

                    UpdateRangeInfo();
                }
            }
        }

        /// <summary>
        /// Sets the range start to the current frame in both the item and the timeline and
        /// refreshes the range label; BTNSetB_Click does the same for the end.
        /// </summary>
        private void BTNSetA_Click(object sender, EventArgs e)
        {
            m_video_item.StartFrame = m_now_id;
            CTRLTimeLine.StartFrame = m_now_id;

            UpdateRangeInfo();
        }

        private void BTNSetB_Click(object sender, EventArgs e)
        {
            m_video_item.EndFrame = m_now_id;
            CTRLTimeLine.EndFrame = m_now_id;

            UpdateRangeInfo();
        }

        /// <summary>
        /// Shows the coordinate label only while the crosshair is enabled and redraws so the cross
        /// appears or disappears at once.
        /// </summary>
        private void CBEnableCross_CheckedChanged(object sender, EventArgs e)
        {
            LLLocation.Visible = CBEnableCross.Checked;
            LLLocation.Left = CBEnableCross.Left - 130; // Mono leaves a hidden anchored label where it was
            UpdatePBImage();
        }

        /// <summary>
        /// Left-button press, drag and release all move the crosshair to the pointer, mapped from
        /// picture box to image coordinates, and update the label.
        /// </summary>
        private void PBImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_cross_pt = PBImage.GetImagePointFromPB(e.Location);
                LLLocation.Text = string.Format("{0}, {1}", m_cross_pt.X, m_cross_pt.Y);

                UpdatePBImage();
            }
        }

        private void PBImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_cross_pt = PBImage.GetImagePointFromPB(e.Location);
                LLLocation.Text = string.Format("{0}, {1}", m_cross_pt.X, m_cross_pt.Y);

                UpdatePBImage();
            }
        }

        private void PBImage_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_cross_pt = PBImage.GetImagePointFromPB(e.Location);
                LLLocation.Text = string.Format("{0}, {1}", m_cross_pt.X, m_cross_pt.Y);

                UpdatePBImage();
            }
        }

        /// <summary>
        /// Crosshair length depends on Scale, so a zoom change rebuilds the overlay.
        /// </summary>
        private void PBImage_ScaleChanged(object sender, EventArgs e)
        {
            UpdatePBImage();
        }

        private void BTNZoomIn_Click(object sender, EventArgs e)
        {
            PBImage.ZoomIn();
        }

        private void BTNZoomOut_Click(object sender, EventArgs e)
        {
            PBImage.ZoomOut();
        }

        /// <summary>
        /// m_stop_timer is raised before the timer is disposed, so a tick still running on the
        /// timer thread skips its Invoke into the form being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                m_stop_timer = true;
                m_play_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out every control and wires their events; timeline values set here, such
        /// as FrameNum, EndFrame and FrameRate, are replaced once InitialVideo runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWorkingView));
            this.panel1 = new System.Windows.Forms.Panel();
            this.BTNSetB = new System.Windows.Forms.Button();
            this.BTNSetA = new System.Windows.Forms.Button();
            this.BTNSetZero = new System.Windows.Forms.Button();
            this.BTNBookPre = new System.Windows.Forms.Button();
            this.BTNBookNext = new System.Windows.Forms.Button();
            this.BTNBookRemove = new System.Windows.Forms.Button();
            this.BTNBookAdd = new System.Windows.Forms.Button();
            this.CTRLTimeLine = new ControlWorkingTimeLine();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.LLRangeInfo = new System.Windows.Forms.Label();
            this.LLNowInfo = new System.Windows.Forms.Label();
            this.BTNBack = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.BTNPlay = new System.Windows.Forms.Button();
            this.LLNowFPS = new System.Windows.Forms.Label();
            this.BTNStop = new System.Windows.Forms.Button();
            this.CBRepeat = new System.Windows.Forms.CheckBox();
            this.BTNPre = new System.Windows.Forms.Button();
            this.BTNNext = new System.Windows.Forms.Button();
            this.BTNFinal = new System.Windows.Forms.Button();
            this.BTNFirst = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.NUDSkip = new System.Windows.Forms.NumericUpDown();
            this.TrackBarSpeed = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTimeStamp = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.BTNCommentPre = new System.Windows.Forms.Button();
            this.BTNCommentNext = new System.Windows.Forms.Button();
            this.TBComment = new System.Windows.Forms.RichTextBox();
            this.BTNScale1 = new System.Windows.Forms.Button();
            this.BTNFit = new System.Windows.Forms.Button();
            this.ToolTipSpeed = new System.Windows.Forms.ToolTip(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.LLLocation = new System.Windows.Forms.Label();
            this.BTNZoomOut = new System.Windows.Forms.Button();
            this.BTNZoomIn = new System.Windows.Forms.Button();
            this.CBEnableCross = new System.Windows.Forms.CheckBox();
            this.ToolTipTimeLine = new System.Windows.Forms.ToolTip(this.components);
            this.PBImage = new HQ.Controls.hqGridPictureBox();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUDSkip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarSpeed)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.BTNSetB);
            this.panel1.Controls.Add(this.BTNSetA);
            this.panel1.Controls.Add(this.BTNSetZero);
            this.panel1.Controls.Add(this.BTNBookPre);
            this.panel1.Controls.Add(this.BTNBookNext);
            this.panel1.Controls.Add(this.BTNBookRemove);
            this.panel1.Controls.Add(this.BTNBookAdd);
            this.panel1.Controls.Add(this.CTRLTimeLine);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Location = new System.Drawing.Point(742, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(436, 614);
            this.panel1.TabIndex = 4;
            // 
            // BTNSetB
            // 
            this.BTNSetB.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTNSetB.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.BTNSetB.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNSetB.Location = new System.Drawing.Point(145, 212);
            this.BTNSetB.Name = "BTNSetB";
            this.BTNSetB.Size = new System.Drawing.Size(60, 30);
            this.BTNSetB.TabIndex = 42;
            this.BTNSetB.Text = "Set B";
            this.BTNSetB.UseVisualStyleBackColor = true;
            this.BTNSetB.Click += new System.EventHandler(this.BTNSetB_Click);
            // 
            // BTNSetA
            // 
            this.BTNSetA.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTNSetA.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.BTNSetA.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNSetA.Location = new System.Drawing.Point(85, 212);
            this.BTNSetA.Name = "BTNSetA";
            this.BTNSetA.Size = new System.Drawing.Size(60, 30);
            this.BTNSetA.TabIndex = 41;
            this.BTNSetA.Text = "Set A";
            this.BTNSetA.UseVisualStyleBackColor = true;
            this.BTNSetA.Click += new System.EventHandler(this.BTNSetA_Click);
            // 
            // BTNSetZero
            // 
            this.BTNSetZero.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTNSetZero.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.BTNSetZero.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNSetZero.Location = new System.Drawing.Point(25, 212);
            this.BTNSetZero.Name = "BTNSetZero";
            this.BTNSetZero.Size = new System.Drawing.Size(60, 30);
            this.BTNSetZero.TabIndex = 40;
            this.BTNSetZero.Text = "Set 0";
            this.BTNSetZero.UseVisualStyleBackColor = true;
            this.BTNSetZero.Click += new System.EventHandler(this.BTNSetZero_Click);
            // 
            // BTNBookPre
            // 
            this.BTNBookPre.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNBookPre.Image = ((System.Drawing.Image)(resources.GetObject("BTNBookPre.Image")));
            this.BTNBookPre.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTNBookPre.Location = new System.Drawing.Point(330, 212);
            this.BTNBookPre.Name = "BTNBookPre";
            this.BTNBookPre.Size = new System.Drawing.Size(40, 30);
            this.BTNBookPre.TabIndex = 39;
            this.BTNBookPre.Text = "<";
            this.BTNBookPre.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNBookPre.UseVisualStyleBackColor = true;
            this.BTNBookPre.Click += new System.EventHandler(this.BTNBookPre_Click);
            // 
            // BTNBookNext
            // 
            this.BTNBookNext.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNBookNext.Image = ((System.Drawing.Image)(resources.GetObject("BTNBookNext.Image")));
            this.BTNBookNext.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTNBookNext.Location = new System.Drawing.Point(370, 212);
            this.BTNBookNext.Name = "BTNBookNext";
            this.BTNBookNext.Size = new System.Drawing.Size(40, 30);
            this.BTNBookNext.TabIndex = 38;
            this.BTNBookNext.Text = ">";
            this.BTNBookNext.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNBookNext.UseVisualStyleBackColor = true;
            this.BTNBookNext.Click += new System.EventHandler(this.BTNBookNext_Click);
            // 
            // BTNBookRemove
            // 
            this.BTNBookRemove.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNBookRemove.Image = ((System.Drawing.Image)(resources.GetObject("BTNBookRemove.Image")));
            this.BTNBookRemove.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTNBookRemove.Location = new System.Drawing.Point(290, 212);
            this.BTNBookRemove.Name = "BTNBookRemove";
            this.BTNBookRemove.Size = new System.Drawing.Size(40, 30);
            this.BTNBookRemove.TabIndex = 37;
            this.BTNBookRemove.Text = "-";
            this.BTNBookRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNBookRemove.UseVisualStyleBackColor = true;
            this.BTNBookRemove.Click += new System.EventHandler(this.BTNBookRemove_Click);
            // 
            // BTNBookAdd
            // 
            this.BTNBookAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTNBookAdd.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNBookAdd.Image = ((System.Drawing.Image)(resources.GetObject("BTNBookAdd.Image")));
            this.BTNBookAdd.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTNBookAdd.Location = new System.Drawing.Point(250, 212);
            this.BTNBookAdd.Name = "BTNBookAdd";
            this.BTNBookAdd.Size = new System.Drawing.Size(40, 30);
            this.BTNBookAdd.TabIndex = 36;
            this.BTNBookAdd.Text = "+";
            this.BTNBookAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BTNBookAdd.UseVisualStyleBackColor = true;
            this.BTNBookAdd.Click += new System.EventHandler(this.BTNBookAdd_Click);
            // 
            // CTRLTimeLine
            // 
            this.CTRLTimeLine.EditType = ControlWorkingTimeLine.NowEditType.Now;
            this.CTRLTimeLine.EndFrame = 190;
            this.CTRLTimeLine.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CTRLTimeLine.FrameNum = 200;
            this.CTRLTimeLine.FrameRate = 2400D;
            this.CTRLTimeLine.Location = new System.Drawing.Point(16, 136);
            this.CTRLTimeLine.MaximumSize = new System.Drawing.Size(1280, 72);
            this.CTRLTimeLine.MinimumSize = new System.Drawing.Size(0, 72);
            this.CTRLTimeLine.Name = "CTRLTimeLine";
            this.CTRLTimeLine.NowFrame = 50;
            this.CTRLTimeLine.ScaleNum = 5;
            this.CTRLTimeLine.Size = new System.Drawing.Size(396, 72);
            this.CTRLTimeLine.StartFrame = 0;
            this.CTRLTimeLine.TabIndex = 33;
            this.CTRLTimeLine.ZeroFrame = 0;
            this.CTRLTimeLine.NowFrameChanged += new System.EventHandler(this.CTRLTimeLine_NowFrameChanged);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.BTNBack);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Controls.Add(this.BTNPlay);
            this.panel4.Controls.Add(this.LLNowFPS);
            this.panel4.Controls.Add(this.BTNStop);
            this.panel4.Controls.Add(this.CBRepeat);
            this.panel4.Controls.Add(this.BTNPre);
            this.panel4.Controls.Add(this.BTNNext);
            this.panel4.Controls.Add(this.BTNFinal);
            this.panel4.Controls.Add(this.BTNFirst);
            this.panel4.Location = new System.Drawing.Point(16, 24);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(396, 104);
            this.panel4.TabIndex = 32;
            // 
            // panel5
            // 
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.LLRangeInfo);
            this.panel5.Controls.Add(this.LLNowInfo);
            this.panel5.Location = new System.Drawing.Point(199, 36);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(195, 65);
            this.panel5.TabIndex = 40;
            // 
            // LLRangeInfo
            // 
            this.LLRangeInfo.BackColor = System.Drawing.Color.Transparent;
            this.LLRangeInfo.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.LLRangeInfo.Location = new System.Drawing.Point(103, 5);
            this.LLRangeInfo.Name = "LLRangeInfo";
            this.LLRangeInfo.Size = new System.Drawing.Size(86, 54);
            this.LLRangeInfo.TabIndex = 32;
            this.LLRangeInfo.Text = "A : 0\r\nB : 0";
            this.LLRangeInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LLNowInfo
            // 
            this.LLNowInfo.BackColor = System.Drawing.Color.Transparent;
            this.LLNowInfo.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.LLNowInfo.Location = new System.Drawing.Point(1, 5);
            this.LLNowInfo.Name = "LLNowInfo";
            this.LLNowInfo.Size = new System.Drawing.Size(100, 54);
            this.LLNowInfo.TabIndex = 15;
            this.LLNowInfo.Text = "T : 0.0000\r\nF : 0";
            this.LLNowInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BTNBack
            // 
            this.BTNBack.Image = ((System.Drawing.Image)(resources.GetObject("BTNBack.Image")));
            this.BTNBack.Location = new System.Drawing.Point(9, 7);
            this.BTNBack.Name = "BTNBack";
            this.BTNBack.Size = new System.Drawing.Size(42, 42);
            this.BTNBack.TabIndex = 6;
            this.BTNBack.UseVisualStyleBackColor = true;
            this.BTNBack.Click += new System.EventHandler(this.BTNBack_Click);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.label6.Location = new System.Drawing.Point(334, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 30);
            this.label6.TabIndex = 31;
            this.label6.Text = "fps";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BTNPlay
            // 
            this.BTNPlay.Image = ((System.Drawing.Image)(resources.GetObject("BTNPlay.Image")));
            this.BTNPlay.Location = new System.Drawing.Point(105, 7);
            this.BTNPlay.Name = "BTNPlay";
            this.BTNPlay.Size = new System.Drawing.Size(42, 42);
            this.BTNPlay.TabIndex = 4;
            this.BTNPlay.UseVisualStyleBackColor = true;
            this.BTNPlay.Click += new System.EventHandler(this.BTNPlay_Click);
            // 
            // LLNowFPS
            // 
            this.LLNowFPS.BackColor = System.Drawing.Color.Transparent;
            this.LLNowFPS.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.LLNowFPS.Location = new System.Drawing.Point(272, 3);
            this.LLNowFPS.Name = "LLNowFPS";
            this.LLNowFPS.Size = new System.Drawing.Size(53, 30);
            this.LLNowFPS.TabIndex = 30;
            this.LLNowFPS.Text = "0";
            this.LLNowFPS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BTNStop
            // 
            this.BTNStop.Image = ((System.Drawing.Image)(resources.GetObject("BTNStop.Image")));
            this.BTNStop.Location = new System.Drawing.Point(57, 7);
            this.BTNStop.Name = "BTNStop";
            this.BTNStop.Size = new System.Drawing.Size(42, 42);
            this.BTNStop.TabIndex = 5;
            this.BTNStop.UseVisualStyleBackColor = true;
            this.BTNStop.Click += new System.EventHandler(this.BTNStop_Click);
            // 
            // CBRepeat
            // 
            this.CBRepeat.Appearance = System.Windows.Forms.Appearance.Button;
            this.CBRepeat.Image = ((System.Drawing.Image)(resources.GetObject("CBRepeat.Image")));
            this.CBRepeat.Location = new System.Drawing.Point(153, 7);
            this.CBRepeat.Name = "CBRepeat";
            this.CBRepeat.Size = new System.Drawing.Size(42, 42);
            this.CBRepeat.TabIndex = 7;
            this.CBRepeat.UseVisualStyleBackColor = true;
            // 
            // BTNPre
            // 
            this.BTNPre.Image = ((System.Drawing.Image)(resources.GetObject("BTNPre.Image")));
            this.BTNPre.Location = new System.Drawing.Point(57, 55);
            this.BTNPre.Name = "BTNPre";
            this.BTNPre.Size = new System.Drawing.Size(42, 42);
            this.BTNPre.TabIndex = 8;
            this.BTNPre.UseVisualStyleBackColor = true;
            this.BTNPre.Click += new System.EventHandler(this.BTNPre_Click);
            // 
            // BTNNext
            // 
            this.BTNNext.Image = ((System.Drawing.Image)(resources.GetObject("BTNNext.Image")));
            this.BTNNext.Location = new System.Drawing.Point(105, 55);
            this.BTNNext.Name = "BTNNext";
            this.BTNNext.Size = new System.Drawing.Size(42, 42);
            this.BTNNext.TabIndex = 9;
            this.BTNNext.UseVisualStyleBackColor = true;
            this.BTNNext.Click += new System.EventHandler(this.BTNNext_Click);
            // 
            // BTNFinal
            // 
            this.BTNFinal.Image = ((System.Drawing.Image)(resources.GetObject("BTNFinal.Image")));
            this.BTNFinal.Location = new System.Drawing.Point(153, 55);
            this.BTNFinal.Name = "BTNFinal";
            this.BTNFinal.Size = new System.Drawing.Size(42, 42);
            this.BTNFinal.TabIndex = 11;
            this.BTNFinal.UseVisualStyleBackColor = true;
            this.BTNFinal.Click += new System.EventHandler(this.BTNFinal_Click);
            // 
            // BTNFirst
            // 
            this.BTNFirst.Image = ((System.Drawing.Image)(resources.GetObject("BTNFirst.Image")));
            this.BTNFirst.Location = new System.Drawing.Point(9, 55);
            this.BTNFirst.Name = "BTNFirst";
            this.BTNFirst.Size = new System.Drawing.Size(42, 42);
            this.BTNFirst.TabIndex = 10;
            this.BTNFirst.UseVisualStyleBackColor = true;
            this.BTNFirst.Click += new System.EventHandler(this.BTNFirst_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.NUDSkip);
            this.panel2.Controls.Add(this.TrackBarSpeed);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Location = new System.Drawing.Point(16, 257);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(396, 140);
            this.panel2.TabIndex = 29;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.label4.Location = new System.Drawing.Point(80, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(300, 34);
            this.label4.TabIndex = 29;
            this.label4.Text = "(Step of playing by frames)";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.label3.Location = new System.Drawing.Point(2, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 34);
            this.label3.TabIndex = 23;
            this.label3.Text = "Play Step";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.label1.Location = new System.Drawing.Point(40, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 28);
            this.label1.TabIndex = 19;
            this.label1.Text = " Slow";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NUDSkip
            // 
            this.NUDSkip.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.NUDSkip.Location = new System.Drawing.Point(109, 63);
            this.NUDSkip.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NUDSkip.Name = "NUDSkip";
            this.NUDSkip.Size = new System.Drawing.Size(68, 29);
            this.NUDSkip.TabIndex = 28;
            this.NUDSkip.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NUDSkip.ValueChanged += new System.EventHandler(this.NUDSkip_ValueChanged);
            // 
            // TrackBarSpeed
            // 
            this.TrackBarSpeed.LargeChange = 1;
            this.TrackBarSpeed.Location = new System.Drawing.Point(100, 12);
            this.TrackBarSpeed.Maximum = 30;
            this.TrackBarSpeed.Minimum = 1;
            this.TrackBarSpeed.Name = "TrackBarSpeed";
            this.TrackBarSpeed.Size = new System.Drawing.Size(179, 45);
            this.TrackBarSpeed.TabIndex = 18;
            this.TrackBarSpeed.TickStyle = System.Windows.Forms.TickStyle.None;
            this.TrackBarSpeed.Value = 30;
            this.TrackBarSpeed.ValueChanged += new System.EventHandler(this.TrackBarSpeed_ValueChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.label2.Location = new System.Drawing.Point(279, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 28);
            this.label2.TabIndex = 20;
            this.label2.Text = "Fast";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(16, 403);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(396, 206);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.BTNCommentPre);
            this.tabPage2.Controls.Add(this.BTNCommentNext);
            this.tabPage2.Controls.Add(this.TBComment);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(388, 177);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Comment";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // BTNCommentPre
            // 
            this.BTNCommentPre.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNCommentPre.Location = new System.Drawing.Point(305, 6);
            this.BTNCommentPre.Name = "BTNCommentPre";
            this.BTNCommentPre.Size = new System.Drawing.Size(36, 30);
            this.BTNCommentPre.TabIndex = 41;
            this.BTNCommentPre.Text = "<";
            this.BTNCommentPre.UseVisualStyleBackColor = true;
            this.BTNCommentPre.Click += new System.EventHandler(this.BTNCommentPre_Click);
            // 
            // BTNCommentNext
            // 
            this.BTNCommentNext.Font = new System.Drawing.Font("Microsoft JhengHei", 12F);
            this.BTNCommentNext.Location = new System.Drawing.Point(346, 6);
            this.BTNCommentNext.Name = "BTNCommentNext";
            this.BTNCommentNext.Size = new System.Drawing.Size(36, 30);
            this.BTNCommentNext.TabIndex = 40;
            this.BTNCommentNext.Text = ">";
            this.BTNCommentNext.UseVisualStyleBackColor = true;
            this.BTNCommentNext.Click += new System.EventHandler(this.BTNCommentNext_Click);
            // 
            // TBComment
            // 
            this.TBComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.TBComment.Location = new System.Drawing.Point(6, 42);
            this.TBComment.Name = "TBComment";
            this.TBComment.Size = new System.Drawing.Size(376, 114);
            this.TBComment.TabIndex = 0;
            this.TBComment.Text = "";
            // 
            // BTNScale1
            // 
            this.BTNScale1.Location = new System.Drawing.Point(51, 1);
            this.BTNScale1.Name = "BTNScale1";
            this.BTNScale1.Size = new System.Drawing.Size(42, 42);
            this.BTNScale1.TabIndex = 17;
            this.BTNScale1.Text = "1:1";
            this.BTNScale1.UseVisualStyleBackColor = true;
            this.BTNScale1.Click += new System.EventHandler(this.BTNScale1_Click);
            // 
            // BTNFit
            // 
            this.BTNFit.Location = new System.Drawing.Point(3, 1);
            this.BTNFit.Name = "BTNFit";
            this.BTNFit.Size = new System.Drawing.Size(42, 42);
            this.BTNFit.TabIndex = 16;
            this.BTNFit.Text = "Fit";
            this.BTNFit.UseVisualStyleBackColor = true;
            this.BTNFit.Click += new System.EventHandler(this.BTNFit_Click);
            // 
            // lblTimeStamp
            // 
            this.lblTimeStamp.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.lblTimeStamp.Location = new System.Drawing.Point(200, 23);
            this.lblTimeStamp.Name = "lblTimeStamp";
            this.lblTimeStamp.Size = new System.Drawing.Size(50, 20);
            this.lblTimeStamp.TabIndex = 20;
            this.lblTimeStamp.Text = "00:00";
            this.lblTimeStamp.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.LLLocation);
            this.panel3.Controls.Add(this.BTNZoomOut);
            this.panel3.Controls.Add(this.BTNZoomIn);
            this.panel3.Controls.Add(this.CBEnableCross);
            this.panel3.Controls.Add(this.BTNFit);
            this.panel3.Controls.Add(this.BTNScale1);
            this.panel3.Controls.Add(this.lblTimeStamp);
            this.panel3.Location = new System.Drawing.Point(12, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(724, 45);
            this.panel3.TabIndex = 5;
            // 
            // LLLocation
            // 
            this.LLLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LLLocation.BackColor = System.Drawing.Color.Transparent;
            this.LLLocation.Font = new System.Drawing.Font("Microsoft JhengHei", 10F);
            this.LLLocation.Location = new System.Drawing.Point(550, 13);
            this.LLLocation.Name = "LLLocation";
            this.LLLocation.Size = new System.Drawing.Size(113, 30);
            this.LLLocation.TabIndex = 31;
            this.LLLocation.Text = "0,0";
            this.LLLocation.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.LLLocation.Visible = false;
            // 
            // BTNZoomOut
            // 
            this.BTNZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("BTNZoomOut.Image")));
            this.BTNZoomOut.Location = new System.Drawing.Point(147, 1);
            this.BTNZoomOut.Name = "BTNZoomOut";
            this.BTNZoomOut.Size = new System.Drawing.Size(42, 42);
            this.BTNZoomOut.TabIndex = 20;
            this.BTNZoomOut.UseVisualStyleBackColor = true;
            this.BTNZoomOut.Click += new System.EventHandler(this.BTNZoomOut_Click);
            // 
            // BTNZoomIn
            // 
            this.BTNZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("BTNZoomIn.Image")));
            this.BTNZoomIn.Location = new System.Drawing.Point(99, 1);
            this.BTNZoomIn.Name = "BTNZoomIn";
            this.BTNZoomIn.Size = new System.Drawing.Size(42, 42);
            this.BTNZoomIn.TabIndex = 19;
            this.BTNZoomIn.UseVisualStyleBackColor = true;
            this.BTNZoomIn.Click += new System.EventHandler(this.BTNZoomIn_Click);
            // 
            // CBEnableCross
            // 
            this.CBEnableCross.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CBEnableCross.Appearance = System.Windows.Forms.Appearance.Button;
            this.CBEnableCross.Image = ((System.Drawing.Image)(resources.GetObject("CBEnableCross.Image")));
            this.CBEnableCross.Location = new System.Drawing.Point(680, 1);
            this.CBEnableCross.Name = "CBEnableCross";
            this.CBEnableCross.Size = new System.Drawing.Size(42, 42);
            this.CBEnableCross.TabIndex = 18;
            this.CBEnableCross.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CBEnableCross.UseVisualStyleBackColor = true;
            this.CBEnableCross.CheckedChanged += new System.EventHandler(this.CBEnableCross_CheckedChanged);
            // 
            // PBImage
            // 
            this.PBImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.PBImage.AutoZoom = true;
            this.PBImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PBImage.CenterPoint = new System.Drawing.Point(-1073741824, -1073741824);
            this.PBImage.ColorAlpha = 0.1D;
            this.PBImage.EnableMove = true;
            this.PBImage.EnableZoom = true;
            this.PBImage.ForeColor = System.Drawing.Color.White;
            this.PBImage.GridColor = System.Drawing.Color.White;
            this.PBImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.PBImage.GridFix = true;
            this.PBImage.GridSize = 100;
            this.PBImage.Image = null;
            this.PBImage.Location = new System.Drawing.Point(12, 49);
            this.PBImage.Name = "PBImage";
            this.PBImage.Offset = new System.Drawing.Point(0, 0);
            this.PBImage.Scale = 0D;
            this.PBImage.ShowGrid = false;
            this.PBImage.Size = new System.Drawing.Size(724, 577);
            this.PBImage.TabIndex = 1;
            this.PBImage.UseImagePalette = true;
            this.PBImage.ScaleChanged += new System.EventHandler(this.PBImage_ScaleChanged);
            this.PBImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBImage_MouseDown);
            this.PBImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PBImage_MouseMove);
            this.PBImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PBImage_MouseUp);
            // 
            // FormWorkingView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1190, 638);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.PBImage);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormWorkingView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WorkingView";
            this.SizeChanged += new System.EventHandler(this.FormWorkingView_SizeChanged);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUDSkip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarSpeed)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Owns the two tooltips created with it and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Zoomable picture box; this form uses its Image, Scale, AutoZoom, PaintItems overlay list
        /// and GetImagePointFromPB for mapping mouse points to image pixels.
        /// </summary>
        private HQ.Controls.hqGridPictureBox PBImage;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox CBRepeat;
        private System.Windows.Forms.Button BTNBack;
        private System.Windows.Forms.Button BTNStop;
        private System.Windows.Forms.Button BTNPlay;
        private System.Windows.Forms.Button BTNFinal;
        private System.Windows.Forms.Button BTNFirst;
        private System.Windows.Forms.Button BTNNext;
        private System.Windows.Forms.Button BTNPre;
        private System.Windows.Forms.Button BTNScale1;
        private System.Windows.Forms.Button BTNFit;
        private System.Windows.Forms.Label LLNowInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTimeStamp;
        private System.Windows.Forms.TrackBar TrackBarSpeed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.NumericUpDown NUDSkip;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolTip ToolTipSpeed;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label LLNowFPS;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        /// <summary>
        /// Timeline holding frame count, rate, A/B range, zero frame, current frame and bookmarks;
        /// its range is the one OnUpdateImage checks during playback.
        /// </summary>
        private ControlWorkingTimeLine CTRLTimeLine;
        private System.Windows.Forms.Button BTNBookPre;
        private System.Windows.Forms.Button BTNBookNext;
        private System.Windows.Forms.Button BTNBookRemove;
        private System.Windows.Forms.Button BTNBookAdd;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.RichTextBox TBComment;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button BTNSetZero;
        private System.Windows.Forms.Button BTNSetB;
        private System.Windows.Forms.Button BTNSetA;
        private System.Windows.Forms.ToolTip ToolTipTimeLine;
        private System.Windows.Forms.Label LLRangeInfo;
        private System.Windows.Forms.CheckBox CBEnableCross;
        private System.Windows.Forms.Button BTNCommentPre;
        private System.Windows.Forms.Button BTNCommentNext;
        private System.Windows.Forms.Button BTNZoomOut;
        private System.Windows.Forms.Button BTNZoomIn;
        private System.Windows.Forms.Label LLLocation;
    }
}

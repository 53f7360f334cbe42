/*
 * Draws a time line for frames 0 to FrameNum-1 and turns left-button mouse input into moves of the
 * now frame or of the A and B ends. FrameToX and XToFrame map frames linearly onto the client
 * width less MARGIN on each side, and all drawing and hit tests go through them. A left press
 * chooses what the drag edits by its distance to the A and B lines. Each left-button move goes
 * through MoveByMouse, and a mouse release goes back to editing the now frame. Mouse moves and
 * bookmark jumps raise NowFrameChanged, StartFrameChanged or EndFrameChanged, while setting the
 * properties directly only repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenteRia
{
    /// <summary>
    /// The time line of the Working View: the clip from 0 to FrameNum with the A..B range, the now frame,
    /// the bookmarks and ScaleNum scale marks labelled relative to the zero frame.
    /// A click or drag moves the now frame; a drag that takes the A or B handle moves that end.
    /// What the user does leaves the now frame inside A..B, the frames the Working View shows.
    /// </summary>
    public class ControlWorkingTimeLine : System.Windows.Forms.UserControl
    {
        public enum NowEditType
        {
            Now = 0,
            Start = 1,
            End = 2
        }

        #region VARIABLE
        /// <summary>
        /// These are pixel sizes: the margin on each side of the clip, the bar's top and height,
        /// and how close a press must be to the A or B line to grab it.
        /// </summary>
        private const int MARGIN = 8;
        private const int BAR_TOP = 20;
        private const int BAR_HEIGHT = 16;
        private const int HANDLE_PICK = 5;

        private System.ComponentModel.Container components = null;
        private int m_frame_num;
        private double m_frame_rate;
        private int m_zero_frame;
        private int m_now_frame;
        private int m_start_frame;
        private int m_end_frame;
        private int m_scale_num;
        private NowEditType m_edit_type;
        /// <summary>
        /// AddBookMark keeps this list sorted and free of duplicates. BookMarks returns this same
        /// list, so callers can change it without keeping that order and without a repaint.
        /// </summary>
        private List<int> m_book_marks;
        #endregion

        #region EVENT
        public event EventHandler NowFrameChanged;
        public event EventHandler StartFrameChanged;
        public event EventHandler EndFrameChanged;
        #endregion

        #region CONSTRUCT / DESTRUCT
        /// <summary>
        /// FrameNum starts at 1, the least its setter allows, and the frame fields start at 0.
        /// </summary>
        public ControlWorkingTimeLine()
        {
            InitializeComponent();

            m_frame_num = 1;
            m_frame_rate = 1;
            m_scale_num = 5;
            m_edit_type = NowEditType.Now;
            m_book_marks = new List<int>();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region INITIAL : Component Designer generated code
        /// <summary>
        /// Double buffering avoids flicker, since OnPaint clears and redraws everything on each
        /// paint.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ControlWorkingTimeLine
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.DoubleBuffered = true;
            this.Name = "ControlWorkingTimeLine";
            this.Size = new System.Drawing.Size(396, 72);
            this.ResumeLayout(false);
        }
        #endregion

        #region PROPERTY
        [Category("BI")]
        public int FrameNum
        {
            get { return m_frame_num; }
            // Zero or a negative value becomes 1, a single frame, which FrameToX draws at the left
            // margin.
            set { m_frame_num = Math.Max(1, value); Invalidate(); }
        }
        [Category("BI")]
        public double FrameRate
        {
            get { return m_frame_rate; }
            set { m_frame_rate = value; Invalidate(); }
        }
        [Category("BI")]
        public int ZeroFrame
        {
            get { return m_zero_frame; }
            set { m_zero_frame = value; Invalidate(); }
        }
        [Category("BI")]
        public int NowFrame
        {
            get { return m_now_frame; }
            // The value is not clamped to A..B or to the clip, and no event is raised; only user
            // moves go through SetNowFrameByUser.
            set { m_now_frame = value; Invalidate(); }
        }
        /// <summary>A</summary>
        [Category("BI")]
        public int StartFrame
        {
            get { return m_start_frame; }
            // A and B are stored as given, with no check against each other or the clip and no
            // event.
            set { m_start_frame = value; Invalidate(); }
        }
        /// <summary>B</summary>
        [Category("BI")]
        public int EndFrame
        {
            get { return m_end_frame; }
            set { m_end_frame = value; Invalidate(); }
        }
        /// <summary>number of labelled scale marks</summary>
        [Category("BI")]
        public int ScaleNum
        {
            // OnPaint draws any value below 2 as 2.
            get { return m_scale_num; }
            set { m_scale_num = value; Invalidate(); }
        }
        /// <summary>what a drag moves: the now frame, A or B</summary>
        [Category("BI")]
        public NowEditType EditType
        {
            get { return m_edit_type; }
            // OnMouseDown overwrites this on each left press and OnMouseUp sets it back to Now, so
            // a value set here lasts only until the next press or release.
            set { m_edit_type = value; }
        }
        [Browsable(false)]
        public List<int> BookMarks
        {
            get { return m_book_marks; }
        }
        #endregion

        #region FUNCTION
        /// <summary>
        /// Adding a frame that is already present only repaints.
        /// </summary>
        public void AddBookMark(int frame)
        {
            if (m_book_marks.Contains(frame) == false)
            {
                m_book_marks.Add(frame);
                m_book_marks.Sort();
            }
            Invalidate();
        }
        public void RemoveBookMark(int frame)
        {
            // Removes one occurrence if there is one; for an absent frame only the repaint
            // happens.
            m_book_marks.Remove(frame);
            Invalidate();
        }
        /// <summary>go to the nearest bookmark before the now frame</summary>
        public void ToPreBookMark()
        {
            // Starting at -1 means only bookmarks at frame 0 or later count. With marks at 10, 40
            // and 70 and the now frame at 50, the result is 40; with no mark before the now frame
            // nothing happens. The target is still clamped to A..B.
            int target = -1;
            foreach (int frame in m_book_marks)
            {
                if (frame < m_now_frame && frame > target)
                {
                    target = frame;
                }
            }
            if (target >= 0)
            {
                SetNowFrameByUser(target);
            }
        }
        /// <summary>go to the nearest bookmark after the now frame</summary>
        public void ToNextBookMark()
        {
            // int.MaxValue stands for "none found": with marks at 10, 40 and 70 and the now frame
            // at 50, the result is 70.
            int target = int.MaxValue;
            foreach (int frame in m_book_marks)
            {
                if (frame > m_now_frame && frame < target)
                {
                    target = frame;
                }
            }
            if (target != int.MaxValue)
            {
                SetNowFrameByUser(target);
            }
        }

        /// <summary>
        /// Frame 0 maps to MARGIN and FrameNum-1 to the right margin. A width of 396 leaves 380 px,
        /// so with 101 frames frame 50 lands at 8 + 50*380/100 = 198. A single frame maps to
        /// MARGIN.
        /// </summary>
        private float FrameToX(int frame)
        {
            float width = ClientSize.Width - 2 * MARGIN;
            return MARGIN + ((m_frame_num > 1) ? frame * width / (m_frame_num - 1) : 0);
        }
        private int XToFrame(int x)
        {
            float width = ClientSize.Width - 2 * MARGIN;
            // This is the inverse of FrameToX, rounded to the nearest frame and clamped to
            // 0..FrameNum-1: x 198 on that width gives 190*100/380 = 50, and an x left of the
            // margin gives 0. Max(1f, width) stops a control narrower than its margins from
            // dividing by zero or by a negative width.
            int frame = (int)Math.Round((x - MARGIN) * (m_frame_num - 1) / Math.Max(1f, width));
            return Math.Max(0, Math.Min(m_frame_num - 1, frame));
        }
        /// <summary>
        /// Clamps the frame to A..B and raises NowFrameChanged only when the value really changes,
        /// so a drag within one frame raises nothing. If A is above B, the result is A.
        /// </summary>
        private void SetNowFrameByUser(int frame)
        {
            frame = Math.Max(m_start_frame, Math.Min(m_end_frame, frame));
            if (frame != m_now_frame)
            {
                NowFrame = frame;
                if (NowFrameChanged != null)
                {
                    NowFrameChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Dragging A stops at B and dragging B stops at A, so the two can meet but not cross: with
        /// B at 60, moving A to frame 75 sets A to 60.
        /// </summary>
        private void MoveByMouse(int x)
        {
            int frame = XToFrame(x);
            switch (m_edit_type)
            {
                case NowEditType.Start:
                    {
                        frame = Math.Min(frame, m_end_frame);
                        if (frame != m_start_frame)
                        {
                            StartFrame = frame;
                            if (StartFrameChanged != null)
                            {
                                StartFrameChanged(this, EventArgs.Empty);
                            }
                        }
                        break;
                    }
                case NowEditType.End:
                    {
                        frame = Math.Max(frame, m_start_frame);
                        if (frame != m_end_frame)
                        {
                            EndFrame = frame;
                            if (EndFrameChanged != null)
                            {
                                EndFrameChanged(this, EventArgs.Empty);
                            }
                        }
                        break;
                    }
                // Now mode clamps through SetNowFrameByUser, so the call after the switch finds
                // nothing more to change.
                default:
                    {
                        SetNowFrameByUser(frame);
                        break;
                    }
            }
            // A or B moved past the now frame
            SetNowFrameByUser(m_now_frame);
        }
        #endregion

        #region OVERRIDE
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // When both lines are within HANDLE_PICK pixels, as when A equals B, a press at or
                // right of B grabs B and a press left of it grabs A, so the pair can be pulled
                // apart either way. A press away from both lines edits the now frame.
                bool near_start = Math.Abs(e.X - FrameToX(m_start_frame)) <= HANDLE_PICK;
                bool near_end = Math.Abs(e.X - FrameToX(m_end_frame)) <= HANDLE_PICK;
                if (near_end && (!near_start || e.X >= FrameToX(m_end_frame)))
                {
                    m_edit_type = NowEditType.End;
                }
                else if (near_start)
                {
                    m_edit_type = NowEditType.Start;
                }
                else
                {
                    m_edit_type = NowEditType.Now;
                }
                // The press itself moves the grabbed item, so a click without a drag jumps
                // straight to that spot.
                MoveByMouse(e.X);
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MoveByMouse(e.X);
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any button's release ends the edit mode.
            m_edit_type = NowEditType.Now;
            base.OnMouseUp(e);
        }
        /// <summary>
        /// Pens, brushes and the font are made and disposed on each paint. Items are drawn in this
        /// order: bar, range, outline, A and B, scale, bookmarks, now frame, so the now marker
        /// stays on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.BackColor);
            int bar_bottom = BAR_TOP + BAR_HEIGHT;
            float left = FrameToX(0);
            float right = FrameToX(m_frame_num - 1);

            using (Font font = new Font("Arial", 7f))
            using (Pen pen_dark = new Pen(Color.DimGray))
            using (Pen pen_range = new Pen(Color.Red, 2))
            using (Pen pen_now = new Pen(Color.Blue, 2))
            using (Brush brush_text = new SolidBrush(Color.Black))
            using (Brush brush_bar = new SolidBrush(Color.White))
            using (Brush brush_range = new SolidBrush(Color.FromArgb(255, 200, 200)))
            using (Brush brush_mark = new SolidBrush(Color.DarkRed))
            {
                // the clip and the A..B range
                g.FillRectangle(brush_bar, left, BAR_TOP, right - left, BAR_HEIGHT);
                float a = FrameToX(m_start_frame);
                float b = FrameToX(m_end_frame);
                // The range is at least 1 px wide, so it still shows when A equals B.
                g.FillRectangle(brush_range, a, BAR_TOP, Math.Max(1, b - a), BAR_HEIGHT);
                g.DrawRectangle(pen_dark, left, BAR_TOP, right - left, BAR_HEIGHT);
                g.DrawLine(pen_range, a, BAR_TOP - 4, a, bar_bottom + 4);
                g.DrawLine(pen_range, b, BAR_TOP - 4, b, bar_bottom + 4);
                g.DrawString("A", font, brush_mark, a - 10, bar_bottom);
                g.DrawString("B", font, brush_mark, b + 2, bar_bottom);

                // scale marks relative to zero
                int scale_num = Math.Max(2, m_scale_num);
                for (int i = 0; i < scale_num; i++)
                {
                    // Marks fall on evenly spaced frames from 0 to FrameNum-1, rounded. ScaleNum 5
                    // with 101 frames gives 0, 25, 50, 75 and 100, which read -25, 0, 25, 50 and
                    // 75 when ZeroFrame is 25.
                    int frame = (int)Math.Round(i * (m_frame_num - 1) / (double)(scale_num - 1));
                    float x = FrameToX(frame);
                    g.DrawLine(pen_dark, x, BAR_TOP - 6, x, BAR_TOP);
                    string text = (frame - m_zero_frame).ToString();
                    SizeF size = g.MeasureString(text, font);
                    // Each label is centred on its mark but kept inside the control, so the first
                    // and last labels are not cut off.
                    float text_x = Math.Max(0, Math.Min(ClientSize.Width - size.Width, x - size.Width / 2));
                    g.DrawString(text, font, brush_text, text_x, 2);
                }

                // bookmarks
                foreach (int frame in m_book_marks)
                {
                    float x = FrameToX(frame);
                    g.FillRectangle(brush_mark, x - 2, bar_bottom + 2, 5, 6);
                }

                // now frame
                float now = FrameToX(m_now_frame);
                g.DrawLine(pen_now, now, BAR_TOP - 2, now, bar_bottom + 2);
                g.FillPolygon(Brushes.Blue, new PointF[] {
                    new PointF(now - 5, bar_bottom + 10), new PointF(now + 5, bar_bottom + 10), new PointF(now, bar_bottom + 3) });
            }
            base.OnPaint(e);
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // The frame mapping depends on the client width, so a resize redraws everything.
            Invalidate();
            base.OnClientSizeChanged(e);
        }
        #endregion
    }
}

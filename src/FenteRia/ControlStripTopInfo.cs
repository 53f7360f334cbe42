using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenteRia
{
    /// <summary>
    /// only display in a strip-top location
    /// </summary>
    public class ControlStripTopInfo : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// show the gap count in client, it's the main element to display
        /// </summary>
        private int m_gap_count;
        /// <summary>
        /// show the present frame count per gap
        /// </summary>
        private int m_frame_per_gap;
        /// <summary>
        /// the zero mark
        /// </summary>
        private int m_zero_frame;
        /// <summary>
        /// this zero is the start tick
        /// </summary>
        private int m_zero_tick_frame;

        /// <summary>
        /// the data start frame tick. it's in client.
        /// </summary>
        private int m_start_tick;
        /// <summary>
        /// the data end frame tick. it's in client.
        /// </summary>
        private int m_end_tick;
        /// <summary>
        /// the user select frame start tick. it's in client.
        /// </summary>
        private int m_select_start_tick;
        /// <summary>
        /// the user select frame end tick. it's in client.
        /// </summary>
        private int m_select_end_tick;

        /// <summary>
        /// client width of the control
        /// </summary>
        private int m_client_width;
        /// <summary>
        /// client height of the control
        /// </summary>
        private int m_client_height;

        public ControlStripTopInfo()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitialData();
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ControlStripTopInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ControlStripTopInfo";
            this.Size = new System.Drawing.Size(516, 26);
            this.ResumeLayout(false);

        }
        #region [ user method ]
        /// <summary>
        /// show the gap count in client, it's the main element to display
        /// </summary>
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Description("GapCount")]
        public int GapCount
        {
            get { return m_gap_count; }
            set
            {
                m_gap_count = value;
                Invalidate();
            }
        }
        /// <summary>
        /// show the present frame count per gap
        /// </summary>
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Description("FramePerGap")]
        public int FramePerGap
        {
            get { return m_frame_per_gap; }
            set
            {
                m_frame_per_gap = value;
                Invalidate();
            }
        }
        /// <summary>
        /// the zero mark
        /// </summary>
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Description("ZeroFrame")]
        public int ZeroFrame
        {
            get { return m_zero_frame; }
            set
            {
                m_zero_frame = value;
                Invalidate();
            }
        }
        /// <summary>
        /// this zero is the start tick
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.Description("ZeroTickFrame")]
        public int ZeroTickFrame
        {
            get { return m_zero_tick_frame; }
            set
            {
                m_zero_tick_frame = value;
                Invalidate();
            }
        }
        /// <summary>
        /// the data start frame tick. it's in client.
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.Description("StartTick")]
        public int StartTick
        {
            get { return m_start_tick; }
            set
            {
                m_start_tick = value;
                Invalidate();
            }
        }
        /// <summary>
        /// the data end frame tick. it's in client.
        /// </summary>
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)] 
        [System.ComponentModel.Description("EndTick")]
        public int EndTick
        {
            get { return m_end_tick; }
            set
            {
                m_end_tick = value;
                Invalidate();
            }
        }
        /// <summary>
        /// the user select frame start tick. it's in client.
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.Description("SelectStartTick")]
        public int SelectStartTick
        {
            get { return m_select_start_tick; }
            set
            {
                m_select_start_tick = value;
                Invalidate();
            }
        }
        /// <summary>
        /// the user select frame end tick. it's in client.
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.Category("BI")]
        [System.ComponentModel.Description("SelectEndTick")]
        public int SelectEndTick
        {
            get { return m_select_end_tick; }
            set
            {
                m_select_end_tick = value;
                Invalidate();
            }
        }


        /// <summary>
        /// initial the moudle while the modulity is created
        /// </summary>
        private void InitialData()
        {
            m_gap_count = 8;
            m_frame_per_gap = 1;
            m_zero_frame = 0;
            m_zero_tick_frame = 0;

            // -1 marks an unset tick. Any value outside 0..GapCount*FramePerGap-1 leaves that
            // marker and its label undrawn.
            m_start_tick = -1;
            m_end_tick = -1;

            // The user selection follows the same -1 convention.
            m_select_start_tick = -1;
            m_select_end_tick = -1;

            // The size is read after InitializeComponent, so it is the designer size at first.
            // OnClientSizeChanged keeps it current afterwards.
            m_client_width = this.ClientSize.Width;
            m_client_height = this.ClientSize.Height;
        }
        #endregion
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            m_client_width = this.ClientSize.Width;
            m_client_height = this.ClientSize.Height;
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Graphics g = e.Graphics;
            g.Clear(this.BackColor);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.Alignment = System.Drawing.StringAlignment.Far;
            System.Drawing.StringFormat sf_near = new System.Drawing.StringFormat();
            sf_near.Alignment = System.Drawing.StringAlignment.Near;


            System.Drawing.Font font_strip_top = new Font("Arial", 10);
            System.Drawing.Brush brush_tick_green = new System.Drawing.SolidBrush(Color.ForestGreen);
            System.Drawing.Brush brush_frame_red = new System.Drawing.SolidBrush(Color.Red);

            System.Drawing.Pen pen_frame_red = new System.Drawing.Pen(Color.Red, 2);
            System.Drawing.Pen pen_tick_green = new System.Drawing.Pen(Color.ForestGreen, 2);
            

            #region zero and start to end frame
            int frame_per_gap = m_frame_per_gap;
            int gap_count = m_gap_count;
            // Ticks are frame slots across the strip, so 8 gaps of 1 frame give 8 slots, numbered
            // 0..7.
            int total_frame_count = gap_count * frame_per_gap;

            // Float division, so 516 px over 8 gaps of 1 frame gives 64.5 px per frame. A zero
            // count gives infinity instead of an exception, and no marker then passes the range
            // test.
            float one_frame_width = (float)m_client_width / gap_count / frame_per_gap;

            // These are the defaults for the range bar: when an end marker is not drawn, the bar
            // runs to that edge of the strip.
            float offset1 = 0;
            float offset2 = m_client_width;

            // A single 50x15 label box along the bottom edge is moved to each marker's x in turn.
            RectangleF rect = new RectangleF(0, m_client_height - 15, 50, 15);

            int start = m_start_tick;
            if (start >= 0 && start < total_frame_count)
            {
                offset1 = start * one_frame_width;
                g.DrawLine(pen_frame_red, offset1, 0, offset1, m_client_height);

                rect.X = offset1;

                // The label shows the tick shifted by ZeroTickFrame - ZeroFrame, so 100 - 10 + 5 =
                // 95.
                int frame = m_zero_tick_frame - m_zero_frame + m_start_tick;  
                string text = frame.ToString();
                g.DrawString(text, font_strip_top, brush_frame_red, rect, sf_near);
            }

            int end = m_end_tick;
            // Compared with the start tick so that an end equal to it draws no second line and
            // label on the same spot.
            if (m_start_tick != end
                && end >= 0 && end < total_frame_count)
            {
                offset2 = end * one_frame_width;
                g.DrawLine(pen_frame_red, offset2, 0, offset2, m_client_height);

                rect.X = offset2;

                int frame = m_zero_tick_frame - m_zero_frame + m_end_tick;
                string text = frame.ToString();
                g.DrawString(text, font_strip_top, brush_frame_red, rect, sf_near);
            }

            int abs_start = m_start_tick;
            int abs_end = m_end_tick;
            // The bar is drawn across the top at y 5 when the ends differ, the start is not past
            // the strip and the end is not before it. Start -1 with end 3 runs from the left edge
            // to tick 3.
            if (abs_start != abs_end
                && abs_start <= m_frame_per_gap * m_gap_count
                && abs_end >= 0)
            {
                g.DrawLine(pen_frame_red, offset1, 5, offset2, 5);
            }
            #endregion

            #region user select frame
            start = m_select_start_tick;
            end = m_select_end_tick;

            // Reset so that a selection end left undrawn reaches the strip edge, not the x of the
            // data range.
            offset1 = 0;
            offset2 = m_client_width;
            //客户端坐标
            if (start >= 0 && start < total_frame_count)
            {
                // Selection markers are green and are drawn after the red data markers, so they
                // cover them where ticks coincide.
                offset1 = start * one_frame_width;
                g.DrawLine(pen_tick_green, offset1, 0, offset1, m_client_height);

                rect.X = offset1;

                //the statement is zero frame on client display + current select frame
                //zero offset mean: the zeor strip mark is present here
                int frame = m_zero_tick_frame - m_zero_frame + m_select_start_tick;   
                string text = frame.ToString();
                g.DrawString(text, font_strip_top, brush_tick_green, rect, sf_near);
            }
            
            //客户端坐标
            if (m_select_start_tick != end
                && end >= 0 && end < total_frame_count)
            {
                offset2 = end * one_frame_width;
                g.DrawLine(pen_tick_green, offset2, 0, offset2, m_client_height);

                rect.X = offset2;

                int frame = m_zero_tick_frame - m_zero_frame + m_select_end_tick;
                string text = frame.ToString();
                g.DrawString(text, font_strip_top, brush_tick_green, rect, sf_near);
            }

            abs_start = m_select_start_tick;
            abs_end = m_select_end_tick;
            // Same rule as the data bar, but drawn near the bottom at height - 5 so both bars can
            // show at once.
            if (abs_start != abs_end
                && abs_start <= m_frame_per_gap * m_gap_count
                && abs_end >= 0)
            {
                float offset3 = m_client_height - 5;
                g.DrawLine(pen_tick_green, offset1, offset3, offset2, offset3);
            }
            #endregion
            

            // Every format, font, brush and pen here is created per paint and released at its end.
            if (sf != null) sf.Dispose();
            if (sf_near != null) sf_near.Dispose();
            if (font_strip_top != null) font_strip_top.Dispose();
            if (brush_tick_green != null) brush_tick_green.Dispose();
            if (brush_frame_red != null) brush_frame_red.Dispose();
            if (pen_frame_red != null) pen_frame_red.Dispose();
            if (pen_tick_green != null) pen_tick_green.Dispose();
        }
    }
}

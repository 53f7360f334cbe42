// Stand-in for hqGridPictureBox of the HQ.Controls picture-box library, which can't be had here.
// It holds only the members FenteRia calls: it shows an image at a scale and offset, zooms, fits,
// moves by dragging, draws paint items in image coordinates, and maps client points to image points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HQ.Controls
{
    public class hqGridPictureBox : System.Windows.Forms.UserControl
    {
        #region PAINT ITEMS
        /// <summary>something drawn over the image, in image coordinates</summary>
        public abstract class PaintItem
        {
            public abstract void Paint(Graphics g, hqGridPictureBox box);
        }

        /// <summary>a cross at an image point, its arms length image pixels long</summary>
        public class PaintCross : PaintItem
        {
            private Point m_point;
            private int m_length;
            private Color m_color;
            private int m_width;

            public PaintCross(Point point, int length, Color color, int width)
            {
                m_point = point;
                m_length = length;
                m_color = color;
                m_width = width;
            }

            public override void Paint(Graphics g, hqGridPictureBox box)
            {
                PointF center = box.GetPBPointFromImage(new PointF(m_point.X + 0.5f, m_point.Y + 0.5f));
                float half = (float)(m_length * box.Scale / 2);
                using (Pen pen = new Pen(m_color, m_width))
                {
                    g.DrawLine(pen, center.X - half, center.Y, center.X + half, center.Y);
                    g.DrawLine(pen, center.X, center.Y - half, center.X, center.Y + half);
                }
            }
        }
        #endregion

        #region VARIABLE
        private const double ZOOM_STEP = 1.25;

        private Image m_image;
        private bool m_auto_zoom;
        private double m_scale;
        private Point m_offset;           // client point of the image's top-left corner
        private Point m_center_point;
        private double m_color_alpha;
        private bool m_enable_move;
        private bool m_enable_zoom;
        private bool m_show_grid;
        private Color m_grid_color;
        private bool m_grid_fix;
        private int m_grid_size;
        private bool m_use_image_palette;
        private List<PaintItem> m_paint_items;
        private Point m_drag_start;
        private Point m_drag_offset;
        private bool m_dragging;
        #endregion

        #region EVENT
        public event EventHandler ScaleChanged;
        #endregion

        #region CONSTRUCT
        public hqGridPictureBox()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            m_scale = 0;
            m_paint_items = new List<PaintItem>();
        }
        #endregion

        #region PROPERTY
        /// <summary>the image shown; a new one is fitted while AutoZoom is on, or before any scale is set</summary>
        public Image Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                if (m_image != null && (m_auto_zoom || m_scale <= 0))
                {
                    FitClient();
                }
                Invalidate();
            }
        }
        public bool AutoZoom
        {
            get { return m_auto_zoom; }
            set { m_auto_zoom = value; }
        }
        /// <summary>client pixels per image pixel</summary>
        public new double Scale
        {
            get { return m_scale; }
            set
            {
                if (m_scale != value)
                {
                    m_scale = value;
                    Invalidate();
                    if (ScaleChanged != null)
                    {
                        ScaleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        public Point CenterPoint
        {
            get { return m_center_point; }
            set { m_center_point = value; }
        }
        public Point Offset
        {
            get { return m_offset; }
            set
            {
                m_offset = value;
                Invalidate();
            }
        }
        public double ColorAlpha
        {
            get { return m_color_alpha; }
            set { m_color_alpha = value; }
        }
        public bool EnableMove
        {
            get { return m_enable_move; }
            set { m_enable_move = value; }
        }
        public bool EnableZoom
        {
            get { return m_enable_zoom; }
            set { m_enable_zoom = value; }
        }
        public bool ShowGrid
        {
            get { return m_show_grid; }
            set { m_show_grid = value; }
        }
        public Color GridColor
        {
            get { return m_grid_color; }
            set { m_grid_color = value; }
        }
        public bool GridFix
        {
            get { return m_grid_fix; }
            set { m_grid_fix = value; }
        }
        public int GridSize
        {
            get { return m_grid_size; }
            set { m_grid_size = value; }
        }
        /// <summary>kept for the callers; images are always shown with their own palette</summary>
        public bool UseImagePalette
        {
            get { return m_use_image_palette; }
            set { m_use_image_palette = value; }
        }
        public List<PaintItem> PaintItems
        {
            get { return m_paint_items; }
        }
        #endregion

        #region FUNCTION
        public void FitClient()
        {
            if (m_image == null || ClientSize.Width <= 0 || ClientSize.Height <= 0)
            {
                return;
            }
            double scale = Math.Min(ClientSize.Width / (double)m_image.Width, ClientSize.Height / (double)m_image.Height);
            SetScaleCentered(scale);
        }
        public void FitScale1()
        {
            if (m_image != null)
            {
                SetScaleCentered(1.0);
            }
        }
        public void ZoomIn()
        {
            ZoomAt(new Point(ClientSize.Width / 2, ClientSize.Height / 2), ZOOM_STEP);
        }
        public void ZoomOut()
        {
            ZoomAt(new Point(ClientSize.Width / 2, ClientSize.Height / 2), 1 / ZOOM_STEP);
        }
        public Point GetImagePointFromPB(Point point)
        {
            if (m_scale <= 0)
            {
                return point;
            }
            return new Point((int)Math.Floor((point.X - m_offset.X) / m_scale),
                             (int)Math.Floor((point.Y - m_offset.Y) / m_scale));
        }
        private PointF GetPBPointFromImage(PointF point)
        {
            return new PointF((float)(point.X * m_scale + m_offset.X), (float)(point.Y * m_scale + m_offset.Y));
        }
        private void SetScaleCentered(double scale)
        {
            m_offset = new Point((int)((ClientSize.Width - m_image.Width * scale) / 2),
                                 (int)((ClientSize.Height - m_image.Height * scale) / 2));
            Scale = scale;
            Invalidate();
        }
        private void ZoomAt(Point client, double factor)
        {
            if (m_image == null || m_scale <= 0)
            {
                return;
            }
            double scale = m_scale * factor;
            m_offset = new Point((int)(client.X - (client.X - m_offset.X) * factor),
                                 (int)(client.Y - (client.Y - m_offset.Y) * factor));
            Scale = scale;
        }
        #endregion

        #region OVERRIDE
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.BackColor);
            if (m_image != null && m_scale > 0)
            {
                g.InterpolationMode = (m_scale >= 1) ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                RectangleF dest = new RectangleF(m_offset.X, m_offset.Y, (float)(m_image.Width * m_scale), (float)(m_image.Height * m_scale));
                g.DrawImage(m_image, dest);
                g.PixelOffsetMode = PixelOffsetMode.Default;
            }
            if (m_scale > 0)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                foreach (PaintItem item in m_paint_items)
                {
                    item.Paint(g, this);
                }
            }
            base.OnPaint(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (m_enable_move && e.Button != MouseButtons.Left && e.Button != MouseButtons.None)
            {
                m_dragging = true;
                m_drag_start = e.Location;
                m_drag_offset = m_offset;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_dragging)
            {
                Offset = new Point(m_drag_offset.X + e.X - m_drag_start.X, m_drag_offset.Y + e.Y - m_drag_start.Y);
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_dragging = false;
            base.OnMouseUp(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (m_enable_zoom && e.Delta != 0)
            {
                ZoomAt(e.Location, (e.Delta > 0) ? ZOOM_STEP : 1 / ZOOM_STEP);
            }
            base.OnMouseWheel(e);
        }
        #endregion
    }
}

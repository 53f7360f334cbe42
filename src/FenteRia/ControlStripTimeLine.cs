/*
 * Draws a time ruler: a horizontal axis along the top, plus a short tick and a label at the start
 * of each of GapCount equal slots. Each label value is SkipFrame*slot − ZeroFrame + StartFrame,
 * shown as a frame number or, in Time mode, divided by FrameRate and printed to four decimals.
 * Every property setter invalidates, and only the client width is cached, because tick heights and
 * label boxes use fixed pixel values. For example, SkipFrame 10, StartFrame 100 and ZeroFrame 0
 * label slot 3 as 130. With FrameRate 2400 that slot reads "0.0542".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FenteRia
{
	/// <summary>
	/// Summary description for ControlStripTimeLine.
	/// </summary>
	public class ControlStripTimeLine : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Chooses whether labels show raw frame numbers or times computed from FrameRate.
		/// </summary>
		public enum TicksType {Frame=0,Time=1};
		private TicksType m_show_type;
		private int m_gap_count;
		private int m_start_frame;
		private int m_skip_frame;
		/// <summary>
		/// Not set in InitialData, so it starts at the field default of 0 and subtracts nothing
		/// until assigned.
		/// </summary>
		private int m_zero_frame;
		private double m_frame_rate;
		private int m_client_width;

		#region Constructors
		public ControlStripTimeLine()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.InitialData();
		}
		#endregion
		#region IDispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ControlStripTimeLine
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.Name = "ControlStripTimeLine";
			this.Size = new System.Drawing.Size(707, 49);
			this.ResumeLayout(false);

		}
		#endregion
		#region  PropertiesDefine
		[Category("BI")]
		[Description("ShowType")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public TicksType ShowType
		{
			get { return(this.m_show_type);}
			set 
			{
				this.m_show_type = value;
				this.Invalidate();
			}
		}
		
		[Category("BI")]
		[Description("GapCount")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int GapCount
		{
			get { return(this.m_gap_count);}
			set 
			{
				this.m_gap_count = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("StartFrame")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int StartFrame
		{
			get { return(this.m_start_frame);}
			set 
			{
				this.m_start_frame = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("SkipFrame")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int SkipFrame
		{
			get { return(this.m_skip_frame);}
			set 
			{
				this.m_skip_frame = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("ZeroFrame")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int ZeroFrame
		{
			get { return(this.m_zero_frame);}
			set 
			{
				this.m_zero_frame = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("FrameRate")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public double FrameRate
		{
			get { return(this.m_frame_rate);}
			set 
			{
				this.m_frame_rate = value;
				this.Invalidate();
			}
		}
		#endregion
		#region  Defaults
		private void InitialData()
		{
			// default value
			this.m_start_frame = 0;
			this.m_skip_frame = 1;
			// Default rate of 2400 per second, used only as the divisor in Time mode.
			this.m_frame_rate = 24*100;
			this.m_gap_count = 8;
			// Labels show times by default rather than frame numbers.
			this.m_show_type = TicksType.Time;
			// get my client size info
			Size sz = this.ClientSize;
			// Height is not cached because ticks and labels sit at fixed y offsets near the top.
			this.m_client_width = sz.Width;
		}
		#endregion
		#region  Overrides
		protected override void OnClientSizeChanged(System.EventArgs e)
		{
			base.OnClientSizeChanged(e);
			Size sz = this.ClientSize;
			this.m_client_width = sz.Width;
			this.Invalidate();
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			// Clear background
			Color cl = this.BackColor;
			g.Clear(cl);
			// set mode
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// Draw sample string
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			// Labels use this fixed font rather than the control's Font property.
			Font ft = new Font("Arial",8f);
			SolidBrush br = new SolidBrush(Color.DarkCyan);
			// Draw left-to-right
			Pen p = new Pen(Color.DarkCyan,1.0f);
			// Axis line one pixel below the top, spanning the cached width.
			g.DrawLine(p,0,1,this.m_client_width,1);
			// each gap
			int gap_count = this.m_gap_count;
			// Draw each ticks
			float gap_width = this.m_client_width/(float)gap_count;
			for(int gap_id=0;gap_id<gap_count;gap_id++)
			{
				// draw gap tick line
				float x = gap_id*gap_width;
				// Ticks hang from the axis down to y = 6, and the label box starts where the tick
				// ends.
				g.DrawLine(p,x,1, x,6);
				// draw string
				RectangleF rc = new RectangleF(x,6,50,12);
				// number string
				int number = this.m_skip_frame*gap_id-this.m_zero_frame+this.m_start_frame;
				// compute string
				String line_string = null;
				if (this.m_show_type==TicksType.Frame)
				{
					line_string = number.ToString();
				}
				else
				{
					// Dividing the int by a double keeps the fraction: 130/2400 is 0.054166…,
					// printed as "0.0542".
					double time = number/this.m_frame_rate;
					line_string = time.ToString("0.0000");
				}
				g.DrawString(line_string,ft,br,rc,sf);
			}
            // The pen, brush, font and format are created on every paint, so they are all released
            // here.
            if (p != null) { p.Dispose(); }
            if (br != null) { br.Dispose(); }
            if (ft != null) { ft.Dispose(); }
            if (sf != null) { sf.Dispose(); }
		}
		#endregion
	}
}

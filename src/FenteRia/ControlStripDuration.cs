/*
 * Paints yellow bars on the back colour across GapCount equal slots: RealGapNum bars, each
 * starting at the left of its slot and NormalDuration slots wide. The client size is cached at
 * construction and on every resize, and each property setter invalidates so the next paint uses
 * the new value. For example, a width of 252 with GapCount 8 gives 31.5-pixel slots. A
 * NormalDuration of 0.5 then draws 15.75-pixel bars at x = 0, 31.5, 63 and so on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FenteRia
{
	/// <summary>
	/// Summary description for ControlStripDuration.
	/// </summary>
	public class ControlStripDuration : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int m_gap_count;
		/// <summary>
		/// Number of bars drawn; it may differ from GapCount, which only sets the slot width.
		/// </summary>
		private int m_real_gap_num;
		/// <summary>
		/// Bar width in slots: 1 fills each slot exactly, and values above 1 make neighbouring bars
		/// overlap.
		/// </summary>
		private double m_normal_duration;
		private int m_client_width;
		private int m_client_height;

		#region Constructors
		public ControlStripDuration()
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
			// ControlStripDuration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "ControlStripDuration";
			this.Size = new System.Drawing.Size(252, 51);
			this.ResumeLayout(false);

		}
		#endregion
		#region  PropertiesDefine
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
		[Description("RealGapNum")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int RealGapNum
		{
			get { return(this.m_real_gap_num);}
			set 
			{
				this.m_real_gap_num = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("NormalDuration")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public double NormalDuration
		{
			get { return(this.m_normal_duration);}
			set 
			{
				this.m_normal_duration = value;
				this.Invalidate();
			}
		}
		#endregion
		#region  Defaults
		private void InitialData()
		{
			// default value
			this.m_gap_count = 8;
			this.m_real_gap_num = 8;
			// With the defaults of 8 slots and 8 bars of width 1, the bars cover the whole strip.
			this.m_normal_duration = 1;
			// get my client size info
			Size sz = this.ClientSize;
			// InitializeComponent has already set the 252x51 designer size, so the cache starts
			// valid before any resize event.
			this.m_client_width = sz.Width;
			this.m_client_height = sz.Height;
		}
		#endregion
		#region  Overrides
		protected override void OnClientSizeChanged(System.EventArgs e)
		{
			base.OnClientSizeChanged(e);
			Size sz = this.ClientSize;
			this.m_client_width = sz.Width;
			this.m_client_height = sz.Height;
			// OnPaint reads only the cached size, so a repaint is requested here to lay the bars
			// out again for the new size.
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
			SolidBrush br = new SolidBrush(Color.Yellow);
			// each real gap
			float gap_width = this.m_client_width/(float)this.m_gap_count;
			// Draw each real gap
			for(int gap_id=0;gap_id<this.m_real_gap_num;gap_id++)
			{
				// draw real gap area
				RectangleF rc = new RectangleF(gap_id*gap_width,0,
					(float)this.m_normal_duration*gap_width,
					m_client_height);
				// Bars reaching past the right edge, when RealGapNum exceeds GapCount or
				// NormalDuration is large, are clipped by the control.
				g.FillRectangle(br,rc);
			}
            if (br != null) { br.Dispose(); }
		}
		#endregion
	}
}

/*
 * Draws vertical tick lines for frames: the width is split into GapCount slots, and each slot
 * holds FramePerGap evenly spaced ticks, stopping once FrameCount ticks are drawn. Properties
 * invalidate on change, and the client size is cached for painting. For example, a width of 400
 * with GapCount 8 gives 50-pixel slots. FramePerGap 5 spaces ticks 10 pixels apart, and FrameCount
 * 12 draws ticks at 0–40, 50–90, 100 and 110, then stops.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FenteRia
{
	/// <summary>
	/// Summary description for ControlStripFrameTicks.
	/// </summary>
	public class ControlStripFrameTicks : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int m_gap_count;
		private int m_frame_per_gap;
		/// <summary>
		/// Total ticks allowed across all slots; drawing ends as soon as this many are drawn, even
		/// mid-slot.
		/// </summary>
		private int m_frame_count;
		private int m_client_width;
		private int m_client_height;

		#region Constructors
		public ControlStripFrameTicks()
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
			// ControlStripFrameTicks
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "ControlStripFrameTicks";
			this.Size = new System.Drawing.Size(401, 55);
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
		[Description("FramePerGap")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int FramePerGap
		{
			get { return(this.m_frame_per_gap);}
			set 
			{
				this.m_frame_per_gap = value;
				this.Invalidate();
			}
		}
		[Category("BI")]
		[Description("FrameCount")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int FrameCount
		{
			get { return(this.m_frame_count);}
			set 
			{
				this.m_frame_count = value;
				this.Invalidate();
			}
		}
		#endregion
		#region  Defaults
		private void InitialData()
		{
			// default value
			this.m_gap_count = 8;
			// With one frame per slot and 8 frames over 8 slots, the default shows one tick at the
			// left edge of each slot.
			this.m_frame_per_gap = 1;
			this.m_frame_count = 8;
			// get my client size info
			Size sz = this.ClientSize;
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
			// Draw left-to-right
			Pen p = new Pen(Color.DimGray,1.0f);
			// each gap
			int gap_count = this.m_gap_count;
			float gap_width = this.m_client_width/(float)gap_count;
			// Spacing between ticks inside one slot.
			float fga = gap_width/(float)this.m_frame_per_gap;
			for(int gap_id=0;gap_id<gap_count;gap_id++)
			{
				// Get total frame
				int frame_count = this.m_frame_count;
				// each frame
				int frame_index = this.m_frame_per_gap*gap_id;
				if (frame_index>=frame_count)
				{
					// A slot starting at or past FrameCount means every later slot is empty too,
					// so the outer loop ends.
					break;
				}
				int frame_per_gap = this.m_frame_per_gap;
				// base_pos
				double base_ps = gap_id*gap_width;
				for(int frame_id=0;frame_id<frame_per_gap;frame_id++)
				{
					// Draw a frame tick
					float x =(float)(frame_id*fga + base_ps);
					// Each tick runs the full cached height of the control.
					g.DrawLine(p,x,0, x,this.m_client_height);
					frame_index ++;
					// Stops inside a slot once the last frame has its tick; the next slot's start
					// check then ends the outer loop.
					if (frame_index>=frame_count)
					{
						break;
					}
				}
			}
            if (p != null) { p.Dispose(); }
		}
		#endregion
	}
}

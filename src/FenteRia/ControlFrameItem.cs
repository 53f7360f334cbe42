/*
 * Shows one frame item as a 180x180 tile: the item's image fills a picture box as a zoomed
 * background, a transparent overlay bitmap holds marks and comment text, and a label shows frame
 * id and time. Setting FrameItem, ShowComment or Selected calls UpdateItem, which rebuilds the
 * overlay, refreshes the label, colours the tile from the item's own Selected flag and hides the
 * tile when no item is set. Clicks on the picture, the label or the tile raise FrameItemClick with
 * the current item and then redraw. Double-clicks raise FrameItemDoubleClick without a redraw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenteRiaControl;

namespace FenteRia
{
	/// <summary>
	/// Summary description for ControlFrameItem.
	/// </summary>
	public class ControlFrameItem : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Data Members
		private System.Windows.Forms.PictureBox PBImage;
		private System.Windows.Forms.Label LLInfo;
		//
		private int m_index;
		private biFrameItem m_frame_item;
		private bool m_show_comment;
		/// <summary>
		/// Drives the green corner mark only; the tile's back colour comes from the item's Selected
		/// flag instead.
		/// </summary>
		private bool m_selected;
		//
		public event biFrameItemEventHandler FrameItemClick;
		public event biFrameItemEventHandler FrameItemDoubleClick;

		#endregion

		#region Constructors
		public ControlFrameItem() 
		{
			InitializeComponent();
			InitialData();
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
			this.PBImage = new System.Windows.Forms.PictureBox();
			this.LLInfo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.PBImage)).BeginInit();
			this.SuspendLayout();
			// 
			// PBImage
			// 
			this.PBImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.PBImage.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.PBImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.PBImage.Location = new System.Drawing.Point(3, 3);
			this.PBImage.Name = "PBImage";
			this.PBImage.Size = new System.Drawing.Size(174, 136);
			this.PBImage.TabIndex = 0;
			this.PBImage.TabStop = false;
			this.PBImage.Click += new System.EventHandler(this.FrameItem_Click);
			this.PBImage.DoubleClick += new System.EventHandler(this.FrameItem_DoubleClick);
			// 
			// LLInfo
			// 
			this.LLInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.LLInfo.Location = new System.Drawing.Point(3, 142);
			this.LLInfo.Name = "LLInfo";
			this.LLInfo.Size = new System.Drawing.Size(174, 36);
			this.LLInfo.TabIndex = 1;
			this.LLInfo.Text = "Frame\r\nTime";
			this.LLInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LLInfo.Click += new System.EventHandler(this.FrameItem_Click);
			this.LLInfo.DoubleClick += new System.EventHandler(this.FrameItem_DoubleClick);
			// 
			// ControlFrameItem
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.LLInfo);
			this.Controls.Add(this.PBImage);
			this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ControlFrameItem";
			this.Size = new System.Drawing.Size(180, 180);
			this.Click += new System.EventHandler(this.FrameItem_Click);
			this.DoubleClick += new System.EventHandler(this.FrameItem_DoubleClick);
			((System.ComponentModel.ISupportInitialize)(this.PBImage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region  PropertiesDefine
		public int Index
		{
			get { return(this.m_index);}
			set { this.m_index = value;}
		}
		public biFrameItem FrameItem
		{
			get { return(this.m_frame_item);}
			set 
			{
				this.m_frame_item = value;
				// Every assignment redraws at once, and assigning null hides the tile.
				this.UpdateItem();
			}
		}
		public bool ShowComment
		{
			get { return(this.m_show_comment);}
			set 
			{
				this.m_show_comment = value;
				this.UpdateItem();
			}
		}
		public bool Selected
		{
			get { return(this.m_selected);}
			set 
			{
				this.m_selected = value;
				this.UpdateItem();
			}
		}
		#endregion

		#region  Defaults
		private void InitialData()
		{
			// The tile stays visible until the first UpdateItem call, even though no item is set
			// yet.
			this.m_frame_item = null;
			this.m_selected = false;
		}
		#endregion
		#region Public Methods
		public void UpdateImage()
		{
			biFrameItem fi = this.m_frame_item;
			if (fi!=null)
			{
				// The frame picture goes in BackgroundImage with Zoom layout, so the overlay
				// bitmap assigned to Image below paints on top of it.
				PBImage.BackgroundImage = fi.Image;
				// Construct bitmap
				int w = PBImage.ClientSize.Width;
				int h = PBImage.ClientSize.Height;
				// The overlay matches the picture box client area and uses an alpha format, so
				// pixels left unpainted keep the frame image visible.
				Bitmap b = new Bitmap(w,h,System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				// Draw area
				Graphics g = Graphics.FromImage(b);
				if (this.Selected==true)
				{
					// draw select mark
					Rectangle rc_mark = new Rectangle(0,0,10,10);
					Color cl = Color.Green;
					using (SolidBrush br_mark = new SolidBrush(cl)) g.FillRectangle(br_mark,rc_mark);
				}
				if (this.m_frame_item.BookMark==true)
				{
					// draw bookmark mark
					Rectangle rc_mark_bm = new Rectangle(w-10,h-10,10,10);
					Color cl = Color.DarkRed;
					using (SolidBrush br_mark = new SolidBrush(cl)) g.FillRectangle(br_mark,rc_mark_bm);
				}
				if (this.m_show_comment==true)
				{
					// draw comment
					Rectangle rc = new Rectangle(0,0,w,h);
					StringFormat sf = new StringFormat();
					sf.Alignment = StringAlignment.Near;
					// Near/Far anchors the comment at the bottom-left of the whole overlay, where
					// long text wraps.
					sf.LineAlignment = StringAlignment.Far;
					Font ft = new Font("Microsoft JhengHei",8f);
					SolidBrush br = new SolidBrush(Color.Gray);
					RectangleF rcf = rc;
					g.DrawString(this.m_frame_item.Comment,ft,br,rcf,sf);
					br.Dispose();
					ft.Dispose();
					sf.Dispose();
				}
				g.Dispose();
				// set back
				Image old_image = PBImage.Image;
				PBImage.Image = b;
				if (old_image != null) old_image.Dispose();
			}
		}
		public void UpdateInfo()
		{
			biFrameItem fi = this.m_frame_item;
			if (fi!=null)
			{
				// Two lines, the frame id and then the time to four decimals: FrameId 12 and TimeS
				// 0.5 give "12\r\n0.5000".
				this.LLInfo.Text = String.Format("{0}\r\n{1:0.0000}", fi.FrameId,fi.TimeS);
			}
		}
		public void UpdateItem()
		{
			this.UpdateImage();
			this.UpdateInfo();

			biFrameItem fi = this.m_frame_item;
			if (fi!=null)
			{
				// The item's own flag, not this control's Selected property, picks between
				// ForestGreen and light grey.
				if (fi.Selected)
				{
					Color cl = Color.ForestGreen;
					this.BackColor = cl;
				}
				else
				{
					Color cl = Color.FromArgb(255,200,200,200);
					this.BackColor = cl;
				}
			}
			this.Visible = (this.m_frame_item!=null);
		}
		#endregion
		#region Callbacks
		private void FrameItem_Click(object sender, System.EventArgs e)
		{
			if (this.FrameItemClick!=null)
			{
				this.FrameItemClick(this,new biFrameItemEventArgs(this.m_frame_item));
			}
			// The redraw runs after the handlers, so any change they make to the item shows at
			// once.
			this.UpdateItem();
		}
		private void FrameItem_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.FrameItemDoubleClick!=null)
			{
				this.FrameItemDoubleClick(this,new biFrameItemEventArgs(this.m_frame_item));
			}
		}
		#endregion
	}
}

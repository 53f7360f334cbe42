/*
 * Shows a loaded video as a strip of frames in a ControlFrameList, beside a label with the file's
 * details and below a title bar with a close button, on a borderless form. Load reads the video
 * file and its extra-info file into the form's biHiVideoItem. It then resets the biVideoInfo,
 * fills both labels and passes the item and info to the frame list. Save copies the zero frame
 * from that info back into the item and writes the extra info. The frame list's click,
 * double-click and save-as events are re-raised as this form's own events, with the form as
 * sender. InitialData creates the item and info objects that Load and Save use, so the constructor
 * must finish before either is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FenteRiaControl;

namespace FenteRia
{
	public class FormStripView : Form
	{
		private Label LLFileInfo;
		private Panel PNLTitle;
		private Button BTNClose;
		private Label LLTitle;
		private ControlFrameList CTRLFrameList;

		private IContainer components;

		/// <summary>
		/// Created once in InitialData; Load refills this same object rather than replacing it.
		/// </summary>
		private biHiVideoItem m_video_item;

		/// <summary>
		/// Passed to the frame list in Load; Save reads its ZeroItem, so the value saved is
		/// whatever this shared object holds at that moment.
		/// </summary>
		private biVideoInfo m_video_info;

		private EventHandler FrameItemClickEvent;

		private EventHandler FrameItemDoubleClickEvent;

		private EventHandler ClickSaveAsEvent;

		public biHiVideoItem VideoItem
		{
			get
			{
				return this.m_video_item;
			}
		}

		public biVideoInfo VideoInfo
		{
			get
			{
				return this.m_video_info;
			}
		}

		public int TimeLineType
		{
			get
			{
				return this.CTRLFrameList.TimeLineType;
			}
			set
			{
				this.CTRLFrameList.TimeLineType = value;
			}
		}

		public bool ShowTopInfo
		{
			get
			{
				return this.CTRLFrameList.ShowTopInfo;
			}
			set
			{
				this.CTRLFrameList.ShowTopInfo = value;
			}
		}

		public bool ShowFrameTicks
		{
			get
			{
				return this.CTRLFrameList.ShowFrameTicks;
			}
			set
			{
				this.CTRLFrameList.ShowFrameTicks = value;
			}
		}

		public bool ShowTimeLine
		{
			get
			{
				return this.CTRLFrameList.ShowTimeLine;
			}
			set
			{
				this.CTRLFrameList.ShowTimeLine = value;
			}
		}

		public bool ShowComment
		{
			get
			{
				return this.CTRLFrameList.ShowComment;
			}
			set
			{
				this.CTRLFrameList.ShowComment = value;
			}
		}

		/// <summary>
		/// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
		/// calls cannot overwrite each other's combined delegate.
		/// </summary>
		public event EventHandler FrameItemClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.FrameItemClickEvent = (EventHandler)Delegate.Combine(this.FrameItemClickEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.FrameItemClickEvent = (EventHandler)Delegate.Remove(this.FrameItemClickEvent, value);
			}
		}

		/// <summary>
		/// The handler is copied to a local before the null check, so an unsubscribe between the
		/// check and the call cannot cause a null invocation.
		/// </summary>
		protected void raise_FrameItemClick(object sender, EventArgs e)
		{
			EventHandler frameItemClickEvent = this.FrameItemClickEvent;
			if (frameItemClickEvent != null)
			{
				frameItemClickEvent(sender, e);
			}
		}

		public event EventHandler FrameItemDoubleClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.FrameItemDoubleClickEvent = (EventHandler)Delegate.Combine(this.FrameItemDoubleClickEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.FrameItemDoubleClickEvent = (EventHandler)Delegate.Remove(this.FrameItemDoubleClickEvent, value);
			}
		}

		protected void raise_FrameItemDoubleClick(object sender, EventArgs e)
		{
			EventHandler frameItemDoubleClickEvent = this.FrameItemDoubleClickEvent;
			if (frameItemDoubleClickEvent != null)
			{
				frameItemDoubleClickEvent(sender, e);
			}
		}

		public event EventHandler ClickSaveAs
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.ClickSaveAsEvent = (EventHandler)Delegate.Combine(this.ClickSaveAsEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.ClickSaveAsEvent = (EventHandler)Delegate.Remove(this.ClickSaveAsEvent, value);
			}
		}

		protected void raise_ClickSaveAs(object sender, EventArgs e)
		{
			EventHandler clickSaveAsEvent = this.ClickSaveAsEvent;
			if (clickSaveAsEvent != null)
			{
				clickSaveAsEvent(sender, e);
			}
		}

		/// <summary>
		/// If InitializeComponent or InitialData throws, initialized stays false and the finally
		/// block disposes the partly built form before the exception leaves the constructor.
		/// </summary>
		public FormStripView()
		{
			bool initialized = false;
			try
			{
				this.InitializeComponent();
				this.InitialData();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// When disposing, the finally block still runs base disposal even if releasing the
		/// components throws; the finalizer path skips the components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeInternal();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void DisposeInternal()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.components = new Container();
			this.LLFileInfo = new Label();
			this.PNLTitle = new Panel();
			this.BTNClose = new Button();
			this.LLTitle = new Label();
			this.CTRLFrameList = new ControlFrameList();
			this.PNLTitle.SuspendLayout();
			this.LLFileInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.LLFileInfo.BackColor = Color.FromArgb(224, 224, 224);
			this.LLFileInfo.BorderStyle = BorderStyle.FixedSingle;
			this.LLFileInfo.Location = new Point(0, 31);
			this.LLFileInfo.Name = "LLFileInfo";
			this.LLFileInfo.Size = new Size(161, 211);
			this.LLFileInfo.TabIndex = 3;
			this.LLFileInfo.Text = "FileInfo";
			this.LLFileInfo.TextAlign = ContentAlignment.MiddleLeft;
			this.PNLTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.PNLTitle.BackColor = Color.FromArgb(224, 224, 224);
			this.PNLTitle.BorderStyle = BorderStyle.FixedSingle;
			this.PNLTitle.Controls.Add(this.BTNClose);
			this.PNLTitle.Controls.Add(this.LLTitle);
			this.PNLTitle.Location = new Point(0, 0);
			this.PNLTitle.Name = "PNLTitle";
			this.PNLTitle.Size = new Size(1011, 28);
			this.PNLTitle.TabIndex = 4;
			this.BTNClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.BTNClose.Location = new Point(983, 1);
			this.BTNClose.Name = "BTNClose";
			this.BTNClose.Size = new Size(23, 23);
			this.BTNClose.TabIndex = 1;
			this.BTNClose.Text = "X";
			this.BTNClose.UseVisualStyleBackColor = true;
			this.BTNClose.Click += new EventHandler(this.BTNClose_Click);
			this.LLTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.LLTitle.Location = new Point(12, 4);
			this.LLTitle.Name = "LLTitle";
			this.LLTitle.Size = new Size(902, 18);
			this.LLTitle.TabIndex = 0;
			this.LLTitle.Text = "-";
			this.LLTitle.TextAlign = ContentAlignment.MiddleLeft;
			this.CTRLFrameList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.CTRLFrameList.BackColor = Color.FromArgb(224, 224, 224);
			this.CTRLFrameList.Columns = 8;
			this.CTRLFrameList.Font = new Font("Microsoft JhengHei", 9f, FontStyle.Regular, GraphicsUnit.Point, 136);
			this.CTRLFrameList.Location = new Point(167, 31);
			this.CTRLFrameList.Name = "CTRLFrameList";
			this.CTRLFrameList.ShowComment = false;
			this.CTRLFrameList.ShowFrameTicks = true;
			this.CTRLFrameList.ShowTimeLine = true;
			this.CTRLFrameList.ShowTopInfo = true;
			this.CTRLFrameList.Size = new Size(840, 211);
			this.CTRLFrameList.TabIndex = 5;
			this.CTRLFrameList.TimeLineType = 0;
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(224, 224, 224);
			this.ClientSize = new Size(1011, 244);
			this.Controls.Add(this.CTRLFrameList);
			this.Controls.Add(this.PNLTitle);
			this.Controls.Add(this.LLFileInfo);
			this.DoubleBuffered = true;
			this.Font = new Font("Microsoft JhengHei", 9f, FontStyle.Regular, GraphicsUnit.Point, 136);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "FormStripView";
			this.Text = "StripView";
			this.PNLTitle.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void InitialData()
		{
			this.CTRLFrameList.FrameItemClick += new biFrameItemEventHandler(this.OnFrameItemClick);
			this.CTRLFrameList.FrameItemDoubleClick += new biFrameItemEventHandler(this.OnFrameItemDoubleClick);
			this.CTRLFrameList.ClickSaveAs += new EventHandler(this.OnClickSaveAs);
			this.m_video_item = new biHiVideoItem();
			this.m_video_info = new biVideoInfo();
		}

		/// <summary>
		/// The order matters: both files are read before ZeroFrame is copied into the info, and
		/// InitialFrameItems runs last, so the list receives filled objects. NowItem is reset to
		/// the first frame on each load.
		/// </summary>
		public void Load(string video_file, string ext_file)
		{
			this.m_video_item.ReadBuffert(video_file);
			this.m_video_item.ReadExtraInfo(ext_file);
			this.m_video_info.NowItem = 0;
			this.m_video_info.ZeroItem = this.m_video_item.ZeroFrame;
			this.LLTitle.Text = video_file;
			this.LLFileInfo.Text = string.Format("Lenth : \r\n   {0}\r\nFrame Rate : \r\n   {1} fps\r\nImage Size : \r\n   {2}X{3}",
				this.m_video_item.FrameNumber,
				this.m_video_item.FrameRate,
				this.m_video_item.ImageSize.Width,
				this.m_video_item.ImageSize.Height);
			this.CTRLFrameList.InitialFrameItems(this.m_video_item, this.m_video_info);
		}

		/// <summary>
		/// The item's ZeroFrame is updated first, so SaveExtraInfo writes the current zero frame
		/// rather than the one read in Load.
		/// </summary>
		public void Save()
		{
			this.m_video_item.ZeroFrame = this.m_video_info.ZeroItem;
			this.m_video_item.SaveExtraInfo();
		}

		public void UpdateFrameItems()
		{
			this.CTRLFrameList.UpdateFrameItems();
		}

		/// <summary>
		/// The biFrameItemEventArgs is not forwarded; handlers receive this form as sender and a
		/// new, empty EventArgs.
		/// </summary>
		private void OnFrameItemClick(object sender, biFrameItemEventArgs e)
		{
			this.raise_FrameItemClick(this, new EventArgs());
		}

		private void OnFrameItemDoubleClick(object sender, biFrameItemEventArgs e)
		{
			this.raise_FrameItemDoubleClick(this, new EventArgs());
		}

		/// <summary>
		/// Unlike the frame-item events, the original EventArgs is passed on here, and only the
		/// sender is replaced.
		/// </summary>
		private void OnClickSaveAs(object sender, EventArgs e)
		{
			this.raise_ClickSaveAs(this, e);
		}

		private void BTNClose_Click(object sender, EventArgs e)
		{
			base.Close();
		}
	}
}

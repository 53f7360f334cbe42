/*
 * Shows one picture in a resizable tool window that the owner places itself, since StartPosition
 * is Manual. The owner sets Image to change the picture. With EnableClose off, the user's close
 * only hides the window, so the same instance can be shown again without building a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenteRia
{
    /// <summary>a window beside the main window that shows the frame clicked in the strip</summary>
    public class FormPreview : System.Windows.Forms.Form
    {
        #region VARIABLE : FORM
        private System.Windows.Forms.PictureBox PBPreview;
        private System.ComponentModel.Container components = null;
        #endregion

        #region VARIABLE : INTERNAL
        private bool m_enable_close;
        #endregion

        #region CONSTRUCT / DESTRUCT
        public FormPreview()
        {
            InitializeComponent();
            // Closing works normally until the owner sets EnableClose to false.
            m_enable_close = true;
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

        #region INITIAL : Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.PBPreview = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // PBPreview
            // 
            this.PBPreview.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.PBPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PBPreview.Location = new System.Drawing.Point(0, 0);
            this.PBPreview.Name = "PBPreview";
            this.PBPreview.Size = new System.Drawing.Size(320, 240);
            this.PBPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PBPreview.TabIndex = 0;
            this.PBPreview.TabStop = false;
            // 
            // FormPreview
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.Controls.Add(this.PBPreview);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPreview_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.PBPreview)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region PROPERTY
        public Image Image
        {
            // Zoom mode scales the picture to fit the box and keeps its aspect ratio, so any image
            // size fills the window without distortion.
            get { return PBPreview.Image; }
            set { PBPreview.Image = value; }
        }

        /// <summary>false : the user's close only hides the window</summary>
        public bool EnableClose
        {
            get { return m_enable_close; }
            set { m_enable_close = value; }
        }
        #endregion

        #region EVENT
        private void FormPreview_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling stops the close, so the form is not disposed and keeps its Image. Hide
            // only takes it off screen. While m_enable_close is true, the close goes ahead.
            if (m_enable_close == false)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
        #endregion
    }
}

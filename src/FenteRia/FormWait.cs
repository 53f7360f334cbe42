/*
 * Shows a topmost dialog with no control box and no buttons, holding only a centred label. The
 * user has no way to close it, so the caller must set the text, show the form and close it from
 * code.
 */
namespace FenteRia
{
    /// <summary>a window without buttons shown while the program waits for the recorder</summary>
    public class FormWait : System.Windows.Forms.Form
    {
        #region VARIABLE : FORM
        private System.Windows.Forms.Label LLMessage;
        private System.ComponentModel.Container components = null;
        #endregion

        #region CONSTRUCT / DESTRUCT
        public FormWait()
        {
            InitializeComponent();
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
            this.LLMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LLMessage
            // 
            this.LLMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LLMessage.Location = new System.Drawing.Point(0, 0);
            this.LLMessage.Name = "LLMessage";
            this.LLMessage.Size = new System.Drawing.Size(360, 90);
            this.LLMessage.TabIndex = 0;
            this.LLMessage.Text = "-";
            this.LLMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormWait
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(360, 90);
            this.ControlBox = false;
            this.Controls.Add(this.LLMessage);
            this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormWait";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wait";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion

        #region PROPERTY
        /// <summary>
        /// Maps to the window title.
        /// </summary>
        public string CaptionStr
        {
            get { return this.Text; }
            set { this.Text = value; }
        }
        /// <summary>
        /// Maps to the label that fills the whole client area.
        /// </summary>
        public string MessageStr
        {
            get { return LLMessage.Text; }
            set { LLMessage.Text = value; }
        }
        #endregion
    }
}

/*
 * Shows a caption and a message in a fixed-size modal dialog. ShowMessage builds a new form, sets
 * the title and the label, blocks in ShowDialog until the dialog closes, then disposes the form
 * when the using block ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenteRia
{
    /// <summary>a modal message with an OK button</summary>
    public class FormMessage : System.Windows.Forms.Form
    {
        #region VARIABLE : FORM
        private System.Windows.Forms.Label LLMessage;
        private System.Windows.Forms.Button BTNOK;
        private System.ComponentModel.Container components = null;
        #endregion

        #region CONSTRUCT / DESTRUCT
        public FormMessage()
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
            this.BTNOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LLMessage
            // 
            this.LLMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LLMessage.Location = new System.Drawing.Point(12, 12);
            this.LLMessage.Name = "LLMessage";
            this.LLMessage.Size = new System.Drawing.Size(376, 152);
            this.LLMessage.TabIndex = 0;
            this.LLMessage.Text = "-";
            this.LLMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BTNOK
            // 
            this.BTNOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BTNOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTNOK.Location = new System.Drawing.Point(313, 172);
            this.BTNOK.Name = "BTNOK";
            this.BTNOK.Size = new System.Drawing.Size(75, 25);
            this.BTNOK.TabIndex = 1;
            this.BTNOK.Text = "OK";
            this.BTNOK.UseVisualStyleBackColor = true;
            // 
            // FormMessage
            // 
            this.AcceptButton = this.BTNOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(400, 209);
            this.Controls.Add(this.BTNOK);
            this.Controls.Add(this.LLMessage);
            this.Font = new System.Drawing.Font("Microsoft JhengHei", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Message";
            this.ResumeLayout(false);
        }
        #endregion

        #region FUNCTION
        public static void ShowMessage(string caption, string message)
        {
            using (FormMessage form = new FormMessage())
            {
                form.Text = caption;
                form.LLMessage.Text = message;
                // BTNOK has DialogResult OK and is the AcceptButton, so a click on it or the Enter
                // key ends ShowDialog. The label is anchored on all sides and keeps long text
                // inside its area.
                form.ShowDialog();
            }
        }
        #endregion
    }
}

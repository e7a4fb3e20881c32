namespace pelroNix
{
    partial class frmChatBot
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ChatBot = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // ChatBot
            // 
            this.ChatBot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChatBot.Location = new System.Drawing.Point(0, 0);
            this.ChatBot.MinimumSize = new System.Drawing.Size(20, 20);
            this.ChatBot.Name = "ChatBot";
            this.ChatBot.Size = new System.Drawing.Size(784, 461);
            this.ChatBot.TabIndex = 0;
            // 
            // frmChatBot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.ChatBot);
            this.Name = "frmChatBot";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "zallaNor ChatBot";
            this.Load += new System.EventHandler(this.frmChatBot_Load);
            this.Shown += new System.EventHandler(this.frmChatBot_Shown);
            this.Resize += new System.EventHandler(this.Form_Resize);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser ChatBot;
    }
}

namespace valtarix
{

    partial class SetupForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupForm));
            this.NasWebBrowser = new System.Windows.Forms.WebBrowser();
            this.Output = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // NasWebBrowser
            // 
            this.NasWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NasWebBrowser.Location = new System.Drawing.Point(320, 0);
            this.NasWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.NasWebBrowser.Name = "NasWebBrowser";
            this.NasWebBrowser.Size = new System.Drawing.Size(454, 483);
            this.NasWebBrowser.TabIndex = 0;
            // 
            // Output
            // 
            this.Output.Dock = System.Windows.Forms.DockStyle.Left;
            this.Output.Location = new System.Drawing.Point(0, 0);
            this.Output.MinimumSize = new System.Drawing.Size(20, 20);
            this.Output.Name = "Output";
            this.Output.Size = new System.Drawing.Size(320, 483);
            this.Output.TabIndex = 1;
            // 
            // SetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 483);
            this.Controls.Add(this.NasWebBrowser);
            this.Controls.Add(this.Output);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetupForm";
            this.Text = "ValtaRix NAS Install";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SetupForm_FormClosed);
            this.Shown += new System.EventHandler(this.SetupForm_Shown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser NasWebBrowser;
        private System.Windows.Forms.WebBrowser Output;
    }

}

namespace FingerPoint.Interface
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private FingerPoint.Infrastructure.Controls.KineticPaneControl PaneScroller;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.PaneScroller = new FingerPoint.Infrastructure.Controls.KineticPaneControl();
            this.SuspendLayout();
            // 
            // PaneScroller
            // 
            this.PaneScroller.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PaneScroller.Location = new System.Drawing.Point(0, 0);
            this.PaneScroller.MaxVelocity = 25;
            this.PaneScroller.Name = "PaneScroller";
            this.PaneScroller.SelectedTab = 2;
            this.PaneScroller.Size = new System.Drawing.Size(240, 320);
            this.PaneScroller.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.PaneScroller);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MainForm";
            this.Text = "FingerPoint";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.ResumeLayout(false);
        }
    }
}

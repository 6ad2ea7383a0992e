namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
    partial class Splash
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out the borderless splash; the picture boxes are left without images.
        /// </summary>
        private void InitializeComponent()
        {
            this.outlinePanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblTitleMain = new System.Windows.Forms.Label();
            this.lblVersionTitle = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblAuthors = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.outlinePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // outlinePanel
            // 
            this.outlinePanel.BackColor = System.Drawing.Color.White;
            this.outlinePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.outlinePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.pictureBox1,
                this.pictureBox2,
                this.lblTitleMain,
                this.lblVersionTitle,
                this.label1,
                this.lblCopyright,
                this.lblAuthors});
            this.outlinePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outlinePanel.Name = "outlinePanel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(394, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(48, 48);
            // 
            // lblTitleMain
            // 
            this.lblTitleMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.lblTitleMain.Location = new System.Drawing.Point(66, 14);
            this.lblTitleMain.Name = "lblTitleMain";
            this.lblTitleMain.Size = new System.Drawing.Size(322, 26);
            this.lblTitleMain.Text = "X-Unity Developer Workplace";
            this.lblTitleMain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblVersionTitle
            // 
            this.lblVersionTitle.Location = new System.Drawing.Point(66, 42);
            this.lblVersionTitle.Name = "lblVersionTitle";
            this.lblVersionTitle.Size = new System.Drawing.Size(322, 16);
            this.lblVersionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(12, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(430, 2);
            // 
            // lblCopyright
            // 
            this.lblCopyright.Location = new System.Drawing.Point(12, 80);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(430, 16);
            this.lblCopyright.Text = "Copyright (c) 2002 GARTARO Ltd. All Rights Reserved Around the World.";
            // 
            // lblAuthors
            // 
            this.lblAuthors.Location = new System.Drawing.Point(12, 98);
            this.lblAuthors.Name = "lblAuthors";
            this.lblAuthors.Size = new System.Drawing.Size(430, 16);
            this.lblAuthors.Text = "Programmed by John Sample with contributions made by Jane Example.";
            // 
            // Splash
            // 
            this.ClientSize = new System.Drawing.Size(456, 126);
            this.Controls.Add(this.outlinePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "X-Unity Developer Workplace";
            this.Load += new System.EventHandler(this.Splash_Load);
            this.outlinePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

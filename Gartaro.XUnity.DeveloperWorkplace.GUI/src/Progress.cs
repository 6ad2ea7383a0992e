/*
 * A fixed tool window with no control box that shows the total and executed test counts above a
 * progress bar whose Step is 1, so each PerformStep advances it by one. Callers drive it through
 * the public bar and the internal value labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class Progress : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.GroupBox grpStats;
		internal System.Windows.Forms.Label lblExecutedValue;
		private System.Windows.Forms.Label lblExecutedTitle;
		internal System.Windows.Forms.Label lblTotalValue;
		private System.Windows.Forms.Label lblTotalTitle;
		
		private System.ComponentModel.Container components = null;
	
		public Progress()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The container is disposed only when disposing is true, that is, from Dispose() rather
		/// than from finalization.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.grpStats = new System.Windows.Forms.GroupBox();
			this.lblExecutedValue = new System.Windows.Forms.Label();
			this.lblExecutedTitle = new System.Windows.Forms.Label();
			this.lblTotalValue = new System.Windows.Forms.Label();
			this.lblTotalTitle = new System.Windows.Forms.Label();
			this.grpStats.SuspendLayout();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(2, 46);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(372, 16);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 0;
			// 
			// grpStats
			// 
			this.grpStats.Controls.AddRange(new System.Windows.Forms.Control[] {
																									   this.lblExecutedValue,
																									   this.lblExecutedTitle,
																									   this.lblTotalValue,
																									   this.lblTotalTitle});
			this.grpStats.Location = new System.Drawing.Point(2, -4);
			this.grpStats.Name = "grpStats";
			this.grpStats.Size = new System.Drawing.Size(372, 47);
			this.grpStats.TabIndex = 1;
			this.grpStats.TabStop = false;
			// 
			// lblExecutedValue
			// 
			this.lblExecutedValue.Location = new System.Drawing.Point(114, 31);
			this.lblExecutedValue.Name = "lblExecutedValue";
			this.lblExecutedValue.Size = new System.Drawing.Size(120, 12);
			this.lblExecutedValue.TabIndex = 8;
			this.lblExecutedValue.Text = "000";
			// 
			// lblExecutedTitle
			// 
			this.lblExecutedTitle.Location = new System.Drawing.Point(2, 29);
			this.lblExecutedTitle.Name = "lblExecutedTitle";
			this.lblExecutedTitle.Size = new System.Drawing.Size(113, 13);
			this.lblExecutedTitle.TabIndex = 7;
			this.lblExecutedTitle.Text = "Executed:";
			// 
			// lblTotalValue
			// 
			this.lblTotalValue.Location = new System.Drawing.Point(114, 11);
			this.lblTotalValue.Name = "lblTotalValue";
			this.lblTotalValue.Size = new System.Drawing.Size(120, 12);
			this.lblTotalValue.TabIndex = 6;
			this.lblTotalValue.Text = "000";
			// 
			// lblTotalTitle
			// 
			this.lblTotalTitle.Location = new System.Drawing.Point(2, 10);
			this.lblTotalTitle.Name = "lblTotalTitle";
			this.lblTotalTitle.Size = new System.Drawing.Size(113, 13);
			this.lblTotalTitle.TabIndex = 5;
			this.lblTotalTitle.Text = "Total number of tests:";
			// 
			// Progress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 64);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpStats,
																		  this.progressBar});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "Progress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Test Execution Progress";
			this.Load += new System.EventHandler(this.Progress_Load);
			this.grpStats.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Progress_Load(object sender, System.EventArgs e)
		{
		}
	}
}

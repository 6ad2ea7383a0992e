/*
 * Shows a fixed-size About dialog whose version label is filled when it is constructed. The OK
 * button is both the accept and the cancel button, so Enter and Escape both close it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	/// <summary>
	/// The Help > About dialog: product name, version and copyright.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Button okButton;

		public AboutBox()
		{
			InitializeComponent();
			// The version is read from the running program, as Main reads it for the splash.
			Version v = Assembly.GetEntryAssembly().GetName().Version;
			lblVersion.Text = String.Format("Version {0}.{1}", v.Major, v.Minor);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(12, 12);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(336, 20);
			this.lblProduct.Text = "X-Unity Developer Workplace";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(12, 38);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(336, 16);
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(12, 60);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(336, 30);
			this.lblCopyright.Text = "Copyright (c) 2002 GARTARO Ltd. All Rights Reserved Around the World.";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(273, 96);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(360, 131);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblProduct,
																		  this.lblVersion,
																		  this.lblCopyright,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About X-Unity Developer Workplace";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

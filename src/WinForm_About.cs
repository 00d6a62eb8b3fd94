/*
 * A fixed-size dialog with no control box and no taskbar entry that shows the add-in's name and a
 * version label. The OK button returns DialogResult.OK and is both the accept and the cancel
 * button, so a click, Enter or Escape all close the form with OK. The navigator shows it modally
 * and then disposes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElreDor
{
	/// <summary>
	/// Shows the add-in's name and version; OK closes it.
	/// </summary>
	public class WinForm_About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.Label label_Name;
		private System.Windows.Forms.Label label_Version;
		private System.Windows.Forms.GroupBox groupBox_About;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WinForm_About()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof(WinForm_About));
			this.button_OK = new System.Windows.Forms.Button();
			this.label_Name = new System.Windows.Forms.Label();
			this.label_Version = new System.Windows.Forms.Label();
			this.groupBox_About = new System.Windows.Forms.GroupBox();
			this.groupBox_About.SuspendLayout();
			this.SuspendLayout();
			// 
			// button_OK
			// 
			this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_OK.Location = new System.Drawing.Point(224, 104);
			this.button_OK.Name = "button_OK";
			this.button_OK.TabIndex = 0;
			this.button_OK.Text = "OK";
			// 
			// label_Name
			// 
			this.label_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_Name.Location = new System.Drawing.Point(16, 24);
			this.label_Name.Name = "label_Name";
			this.label_Name.Size = new System.Drawing.Size(264, 24);
			this.label_Name.TabIndex = 1;
			this.label_Name.Text = "ElreDor";
			// 
			// label_Version
			// 
			this.label_Version.Location = new System.Drawing.Point(16, 56);
			this.label_Version.Name = "label_Version";
			this.label_Version.Size = new System.Drawing.Size(264, 16);
			this.label_Version.TabIndex = 2;
			this.label_Version.Text = "Version 2.01";
			// 
			// groupBox_About
			// 
			this.groupBox_About.Controls.Add(this.label_Name);
			this.groupBox_About.Controls.Add(this.label_Version);
			this.groupBox_About.Location = new System.Drawing.Point(9, 8);
			this.groupBox_About.Name = "groupBox_About";
			this.groupBox_About.Size = new System.Drawing.Size(290, 88);
			this.groupBox_About.TabIndex = 3;
			this.groupBox_About.TabStop = false;
			// 
			// WinForm_About
			// 
			this.AcceptButton = this.button_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button_OK;
			this.ClientSize = new System.Drawing.Size(308, 136);
			this.ControlBox = false;
			this.Controls.Add(this.button_OK);
			this.Controls.Add(this.groupBox_About);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.Name = "WinForm_About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About ElreDor";
			this.groupBox_About.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

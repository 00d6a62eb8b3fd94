/*
 * Designer-style form source mixing full and short type names, with a button nested in a panel.
 */
using System.Windows.Forms;

namespace Demo
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button button1;
		private TextBox textBox1;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.textBox1 = new TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panel1.Controls.Add(this.button1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textBox1);
		}
	}
}

/*
 * Small form that asks for a process ID, where Attach closes it with OK and Cancel with Cancel.
 * The ID text is copied out while the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VSIXPackage_VS2015
{
	public class RTX64AttachPid : System.Windows.Forms.Form
	{
		/// <summary>
		/// Filled with the raw text box contents on every close, whichever button was used; no
		/// check that the text is a number is made.
		/// </summary>
		public string  Rtx64Pid = null;
		public RTX64AttachPid()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btn_Attach;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.TextBox txt_AttachPid;
		private System.Windows.Forms.Label label1;


		private void btn_Attach_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void btn_Cancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Runs after either button sets DialogResult and calls Close, so Rtx64Pid is set before
		/// ShowDialog returns.
		/// </summary>
		private void RTX64AttachPid_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Rtx64Pid = txt_AttachPid.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btn_Attach = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.txt_AttachPid = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btn_Attach
			// 
			this.btn_Attach.Location = new System.Drawing.Point(150, 101);
			this.btn_Attach.Name = "btn_Attach";
			this.btn_Attach.Size = new System.Drawing.Size(89, 23);
			this.btn_Attach.TabIndex = 0;
			this.btn_Attach.Text = "Attach";
			this.btn_Attach.UseVisualStyleBackColor = true;
			this.btn_Attach.Click += new System.EventHandler(this.btn_Attach_Click);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.Location = new System.Drawing.Point(245, 101);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 1;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
			// 
			// txt_AttachPid
			// 
			this.txt_AttachPid.Location = new System.Drawing.Point(178, 28);
			this.txt_AttachPid.Name = "txt_AttachPid";
			this.txt_AttachPid.Size = new System.Drawing.Size(122, 20);
			this.txt_AttachPid.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(85, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(87, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Enter Process ID";
			// 
			// RTX64AttachPid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(390, 148);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txt_AttachPid);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_Attach);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RTX64AttachPid";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "RTX64AttachPid";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RTX64AttachPid_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}

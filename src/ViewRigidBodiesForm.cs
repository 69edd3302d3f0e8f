/*
 * Dialog that lists the rigid bodies counted by the backend's MIF manager as checkboxes and sends
 * each check change back to the backend through Module1. The load handler fills the list, and the
 * bulk buttons and user clicks all change checks through the ItemCheck handler.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System;

namespace Viewer
{
	public partial class ViewRigidBodiesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Unmanaged pointer from the caller; the form only hands it to Module1 calls.
		/// </summary>
		private unsafe ViewerBackend *backend;
		private System.Windows.Forms.CheckedListBox RigidBodyListBox;
		private System.Windows.Forms.Button CheckAll;
		private System.Windows.Forms.Button CheckNone;
		private System.Windows.Forms.Button CloseButton;

		///<summary>
		/// Required designer variable.
		///</summary>
		private System.ComponentModel.Container components = null;

		public unsafe ViewRigidBodiesForm(ViewerBackend *in_backend)
		{
			//
			// Required for Windows Form Designer support
			//
			backend = in_backend;
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.RigidBodyListBox = new System.Windows.Forms.CheckedListBox();
			this.CheckAll = new System.Windows.Forms.Button();
			this.CheckNone = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// RigidBodyListBox
			//
			this.RigidBodyListBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.RigidBodyListBox.Location = new System.Drawing.Point(12, 12);
			this.RigidBodyListBox.Name = "RigidBodyListBox";
			this.RigidBodyListBox.Size = new System.Drawing.Size(352, 349);
			this.RigidBodyListBox.TabIndex = 0;
			this.RigidBodyListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.RigidBodyListBox_ItemCheck);
			//
			// CheckAll
			//
			this.CheckAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.CheckAll.Location = new System.Drawing.Point(12, 367);
			this.CheckAll.Name = "CheckAll";
			this.CheckAll.Size = new System.Drawing.Size(75, 32);
			this.CheckAll.TabIndex = 1;
			this.CheckAll.Text = "Check All";
			this.CheckAll.Click += new System.EventHandler(this.CheckAll_Click);
			//
			// CheckNone
			//
			this.CheckNone.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.CheckNone.Location = new System.Drawing.Point(93, 367);
			this.CheckNone.Name = "CheckNone";
			this.CheckNone.Size = new System.Drawing.Size(81, 32);
			this.CheckNone.TabIndex = 2;
			this.CheckNone.Text = "Uncheck All";
			this.CheckNone.Click += new System.EventHandler(this.CheckNone_Click);
			//
			// CloseButton
			//
			this.CloseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Location = new System.Drawing.Point(283, 367);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(81, 32);
			this.CloseButton.TabIndex = 3;
			this.CloseButton.Text = "Close";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			//
			// ViewRigidBodiesForm
			//
			this.AcceptButton = this.CloseButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(377, 408);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.CheckNone);
			this.Controls.Add(this.CheckAll);
			this.Controls.Add(this.RigidBodyListBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ViewRigidBodiesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ViewRigidBodiesForm";
			this.Load += new System.EventHandler(this.ViewRigidBodiesForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private unsafe void ViewRigidBodiesForm_Load(object sender, System.EventArgs e)
		{
			int index;
			int count = (int) Module1.MIF_MIFManager_GetNumRodRigidBodies(Module1.GetMIFManagerFromBackend(backend));
			for (index = 0; index < count; index++)
			{
				// Items are added in order from zero, so an item's position equals its rigid body
				// index, which the ItemCheck handler relies on through e.Index.
				RigidBodyListBox.Items.Add("Rigid Body " + index, Module1.Viewer_IsRigidBodyShown(backend, index));
			}
		}

		private void CheckAll_Click(object sender, System.EventArgs e)
		{
			int index;
			for (index = 0; index < RigidBodyListBox.Items.Count; index++)
			{
				// SetItemChecked raises ItemCheck for each item it changes, so the backend is
				// updated by the handler below.
				RigidBodyListBox.SetItemChecked(index, true);
			}
		}

		private void CheckNone_Click(object sender, System.EventArgs e)
		{
			int index;
			for (index = 0; index < RigidBodyListBox.Items.Count; index++)
			{
				RigidBodyListBox.SetItemChecked(index, false);
			}
		}
		
		private void RigidBodyListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			unsafe {
				// ItemCheck fires before the box changes, so the new state is read from
				// e.NewValue; Indeterminate also counts as shown.
				bool doShow = e.NewValue != System.Windows.Forms.CheckState.Unchecked;
				Module1.aum(backend, e.Index, doShow);
			} // unsafe
		}
		
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}


	} // class ViewRigidBodiesForm
} // namespace Viewer

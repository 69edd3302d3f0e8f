/*
 * Main window over a loaded model: the constructor fills the key frame bar from the backend's
 * frame count and callback frames, and the title follows the bar's current frame. Both buttons
 * pass the same backend pointer on, the view form as a modal dialog and the extents form
 * modelessly.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Viewer
{
	public class MainForm : System.Windows.Forms.Form
	{
		private unsafe ViewerBackend *backend;
		private string modelName;
		private System.Windows.Forms.Button ViewRigidBodiesButton;
		private System.Windows.Forms.Button EditRigidBodiesButton;
		private Viewer.KeyFrameBar FrameBar;

		/// <summary>
		/// Shows the model's frames and callback frames on the bar.
		/// </summary>
		public unsafe MainForm(ViewerBackend *in_backend, string modelPath)
		{
			backend = in_backend;
			modelName = Path.GetFileName(modelPath);
			// Creates FrameBar, so it must run before the bar is filled; the title set next
			// replaces the designer's plain title.
			InitializeComponent();
			Text = "Viewer - " + modelName;
			FrameBar.NumFrames = backend->numFrames;
			int index;
			for (index = 0; index < backend->numCallbacks; index++)
			{
				FrameBar.AddCallback(backend->callbacks[index]);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.FrameBar = new Viewer.KeyFrameBar();
			// The CurrentFrame setter calls OnFrameChanged with no null check.
			this.FrameBar.OnFrameChanged = new System.EventHandler(this.FrameBar_FrameChanged);
			this.ViewRigidBodiesButton = new System.Windows.Forms.Button();
			this.EditRigidBodiesButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// ViewRigidBodiesButton
			//
			this.ViewRigidBodiesButton.Location = new System.Drawing.Point(12, 12);
			this.ViewRigidBodiesButton.Name = "ViewRigidBodiesButton";
			this.ViewRigidBodiesButton.Size = new System.Drawing.Size(130, 32);
			this.ViewRigidBodiesButton.TabIndex = 0;
			this.ViewRigidBodiesButton.Text = "View Rigid Bodies...";
			this.ViewRigidBodiesButton.Click += new System.EventHandler(this.ViewRigidBodiesButton_Click);
			//
			// EditRigidBodiesButton
			//
			this.EditRigidBodiesButton.Location = new System.Drawing.Point(148, 12);
			this.EditRigidBodiesButton.Name = "EditRigidBodiesButton";
			this.EditRigidBodiesButton.Size = new System.Drawing.Size(130, 32);
			this.EditRigidBodiesButton.TabIndex = 1;
			this.EditRigidBodiesButton.Text = "Edit Rigid Bodies...";
			this.EditRigidBodiesButton.Click += new System.EventHandler(this.EditRigidBodiesButton_Click);
			//
			// FrameBar
			//
			this.FrameBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.FrameBar.Name = "FrameBar";
			this.FrameBar.Size = new System.Drawing.Size(640, 60);
			this.FrameBar.TabIndex = 2;
			//
			// MainForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 160);
			this.Controls.Add(this.FrameBar);
			this.Controls.Add(this.EditRigidBodiesButton);
			this.Controls.Add(this.ViewRigidBodiesButton);
			this.Name = "MainForm";
			this.Text = "Viewer";
			this.ResumeLayout(false);

		}
		#endregion

		private unsafe void ViewRigidBodiesButton_Click(object sender, System.EventArgs e)
		{
			new ViewRigidBodiesForm(backend).ShowDialog(this);
		}

		private unsafe void EditRigidBodiesButton_Click(object sender, System.EventArgs e)
		{
			new RigidBodyExtentsForm(backend).Show(this);
		}

		private void FrameBar_FrameChanged(object sender, System.EventArgs e)
		{
			Text = "Viewer - " + modelName + " - frame " + FrameBar.CurrentFrame;
		}
	} // class MainForm
} // namespace Viewer

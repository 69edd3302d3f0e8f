/*
 * A Windows Forms editor that lists the rod rigid bodies held by the backend's MIF manager and
 * edits one at a time by writing directly through a native pointer into that body's description.
 * currentRigidBody holds the selected index, or -1 when nothing is selected; each change handler
 * checks it before writing, and UpdateExtentsBoxes enables or disables the editing controls from
 * it. Selecting a body clears the rod display flag of the previously selected body and sets it on
 * the new one. Closing the form clears that flag again. Remove and reset both switch rod editing
 * off, drop the selection, rebuild the list and disable the controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Viewer
{
	public partial class RigidBodyExtentsForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Native pointer supplied by the caller. Every manager lookup goes through it, so it must
        /// stay valid for as long as the form can raise events.
        /// </summary>
        unsafe ViewerBackend* backend;
        /// <summary>
        /// Index of the edited body, shared by the list box and the manager, or -1 for none. It is
        /// cast to uint for each manager call, which is why every use checks for -1 first.
        /// </summary>
        int currentRigidBody;
        private System.Windows.Forms.ListBox RigidBodyListBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox CollidesCheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button ResetButton;
        private System.Windows.Forms.CheckBox FallSoundCheckBox;
        private System.Windows.Forms.NumericUpDown ExtentsXUpDown;
        private System.Windows.Forms.NumericUpDown ExtentsYUpDown;
        private System.Windows.Forms.NumericUpDown ExtentsZUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown PositionAdjUpDown;
        private NumericUpDown RestitutionUpDown;
        private System.Windows.Forms.ComboBox ShapeCombo;
		private System.Windows.Forms.Label label2;
		private Label label8;
        private Label label9;
        private NumericUpDown FrictionUpDown;
        private NumericUpDown MassUpDown;
		private System.Windows.Forms.Label label6;

		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts with -1, so the change handlers do nothing until a body is picked. If
        /// InitializeComponent throws, the half-built form is disposed before the exception is
        /// rethrown.
        /// </summary>
        public unsafe RigidBodyExtentsForm(ViewerBackend* _backend)
		{
			try
			{
			    backend = _backend;
				InitializeComponent();
                currentRigidBody = -1;
			}
			catch
			{
				Dispose();
				throw;
			}
		}

        /// <summary>
        /// Setting SelectedIndex raises RigidBodyListBox_SelectedIndexChanged, which does the
        /// actual switch. The index must be -1 or within the listed items, or ListBox throws.
        /// </summary>
        public void SelectRigidBody(int index)
        {
            RigidBodyListBox.SelectedIndex = index;
        }

        /// <summary>
        /// With a body selected, this loads its description into the controls. Setting a Value
        /// raises ValueChanged only when the value differs; because currentRigidBody is already
        /// set, that handler writes the loaded value straight back to the same body. The two check
        /// boxes are not loaded here but in the list handler.
        /// </summary>
        unsafe void UpdateExtentsBoxes()
        {
            if (currentRigidBody != -1)
            {
                ShapeCombo.Enabled = true;
                ExtentsXUpDown.Enabled = true;
                ExtentsYUpDown.Enabled = true;
                ExtentsZUpDown.Enabled = true;
                PositionAdjUpDown.Enabled = true;
                MassUpDown.Enabled = true;
                FrictionUpDown.Enabled = true;
                RestitutionUpDown.Enabled = true;
                CollidesCheckBox.Enabled = true;
                FallSoundCheckBox.Enabled = true;
                RemoveButton.Enabled = true;
                ResetButton.Enabled = true;

                GAME.RigidBodyDescription* rigidBody;

                rigidBody = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                // The combo position is the shape value: the items Box, Sphere, CapsuleX, CapsuleY
                // and CapsuleZ map to 0 through 4. A shape outside -1..4 makes SelectedIndex
                // throw.
                ShapeCombo.SelectedIndex = rigidBody->shape;
                // NumericUpDown throws when Value falls outside Minimum..Maximum. The extents and
                // mass controls go from 0 up to decimal.MaxValue, friction and restitution keep the
                // default range of 0 to 100, and position adjustment allows -100 to 100.
                ExtentsXUpDown.Value = Convert.ToDecimal(rigidBody->halfextents.x); 
                ExtentsYUpDown.Value = Convert.ToDecimal(rigidBody->halfextents.y);
                ExtentsZUpDown.Value = Convert.ToDecimal(rigidBody->halfextents.z);
                PositionAdjUpDown.Value = Convert.ToDecimal(rigidBody->positionAdjustment);
                MassUpDown.Value = Convert.ToDecimal(rigidBody->mass);
                FrictionUpDown.Value = Convert.ToDecimal(rigidBody->friction);
                RestitutionUpDown.Value = Convert.ToDecimal(rigidBody->restitution);
            }
            else
            {
                // The disabled controls keep showing the last loaded values.
                ShapeCombo.Enabled = false;
                ExtentsXUpDown.Enabled = false;
                ExtentsYUpDown.Enabled = false;
                ExtentsZUpDown.Enabled = false;
                PositionAdjUpDown.Enabled = false;
                MassUpDown.Enabled = false;
                FrictionUpDown.Enabled = false;
                RestitutionUpDown.Enabled = false;
                CollidesCheckBox.Enabled = false;
                FallSoundCheckBox.Enabled = false;
                RemoveButton.Enabled = false;
                ResetButton.Enabled = false;
            }
        }

		/// <summary>
		/// Every editing control starts disabled. Each NumericUpDown gets two decimal places and a
		/// step of 0.01. The shape items are added in the order that gives each one its shape
		/// number.
		/// </summary>
		private void InitializeComponent()
		{
            this.RigidBodyListBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.CollidesCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.ResetButton = new System.Windows.Forms.Button();
            this.FallSoundCheckBox = new System.Windows.Forms.CheckBox();
            this.ExtentsXUpDown = new System.Windows.Forms.NumericUpDown();
            this.ExtentsYUpDown = new System.Windows.Forms.NumericUpDown();
            this.ExtentsZUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.PositionAdjUpDown = new System.Windows.Forms.NumericUpDown();
            this.RestitutionUpDown = new System.Windows.Forms.NumericUpDown();
            this.ShapeCombo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.FrictionUpDown = new System.Windows.Forms.NumericUpDown();
            this.MassUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsXUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsYUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsZUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositionAdjUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RestitutionUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FrictionUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MassUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // RigidBodyListBox
            // 
            this.RigidBodyListBox.Location = new System.Drawing.Point(16, 14);
            this.RigidBodyListBox.Name = "RigidBodyListBox";
            this.RigidBodyListBox.Size = new System.Drawing.Size(256, 433);
            this.RigidBodyListBox.TabIndex = 0;
            this.RigidBodyListBox.TabStop = false;
            this.RigidBodyListBox.UseTabStops = false;
            this.RigidBodyListBox.SelectedIndexChanged += new System.EventHandler(this.RigidBodyListBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(286, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Extents";
            // 
            // CollidesCheckBox
            // 
            this.CollidesCheckBox.Enabled = false;
            this.CollidesCheckBox.Location = new System.Drawing.Point(289, 338);
            this.CollidesCheckBox.Name = "CollidesCheckBox";
            this.CollidesCheckBox.Size = new System.Drawing.Size(64, 24);
            this.CollidesCheckBox.TabIndex = 4;
            this.CollidesCheckBox.Text = "Collides";
            this.CollidesCheckBox.CheckedChanged += new System.EventHandler(this.CollidesCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(287, 209);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 16);
            this.label3.TabIndex = 7;
            this.label3.Text = "Mass";
            // 
            // RemoveButton
            // 
            this.RemoveButton.Enabled = false;
            this.RemoveButton.Location = new System.Drawing.Point(289, 398);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(90, 23);
            this.RemoveButton.TabIndex = 7;
            this.RemoveButton.Text = "Remove Body";
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // FallSoundCheckBox
            // 
            this.FallSoundCheckBox.AutoSize = true;
            this.FallSoundCheckBox.Enabled = false;
            this.FallSoundCheckBox.Location = new System.Drawing.Point(289, 366);
            this.FallSoundCheckBox.Name = "FallSoundCheckBox";
            this.FallSoundCheckBox.Size = new System.Drawing.Size(99, 17);
            this.FallSoundCheckBox.TabIndex = 6;
            this.FallSoundCheckBox.Text = "Play Fall Sound";
            this.FallSoundCheckBox.CheckedChanged += new System.EventHandler(this.FallSoundCheckBox_CheckedChanged);
            // 
            // ExtentsXUpDown
            // 
            this.ExtentsXUpDown.DecimalPlaces = 2;
            this.ExtentsXUpDown.Enabled = false;
            this.ExtentsXUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.ExtentsXUpDown.Location = new System.Drawing.Point(289, 80);
            this.ExtentsXUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.ExtentsXUpDown.Name = "ExtentsXUpDown";
            this.ExtentsXUpDown.Size = new System.Drawing.Size(90, 20);
            this.ExtentsXUpDown.TabIndex = 1;
            this.ExtentsXUpDown.ValueChanged += new System.EventHandler(this.ExtentsXUpDown_ValueChanged);
            // 
            // ExtentsYUpDown
            // 
            this.ExtentsYUpDown.DecimalPlaces = 2;
            this.ExtentsYUpDown.Enabled = false;
            this.ExtentsYUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.ExtentsYUpDown.Location = new System.Drawing.Point(289, 106);
            this.ExtentsYUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.ExtentsYUpDown.Name = "ExtentsYUpDown";
            this.ExtentsYUpDown.Size = new System.Drawing.Size(90, 20);
            this.ExtentsYUpDown.TabIndex = 2;
            this.ExtentsYUpDown.ValueChanged += new System.EventHandler(this.ExtentsYUpDown_ValueChanged);
            // 
            // ExtentsZUpDown
            // 
            this.ExtentsZUpDown.DecimalPlaces = 2;
            this.ExtentsZUpDown.Enabled = false;
            this.ExtentsZUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.ExtentsZUpDown.Location = new System.Drawing.Point(289, 132);
            this.ExtentsZUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.ExtentsZUpDown.Name = "ExtentsZUpDown";
            this.ExtentsZUpDown.Size = new System.Drawing.Size(90, 20);
            this.ExtentsZUpDown.TabIndex = 3;
            this.ExtentsZUpDown.ValueChanged += new System.EventHandler(this.ExtentsZUpDown_ValueChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(385, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(16, 16);
            this.label4.TabIndex = 14;
            this.label4.Text = "X";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(385, 108);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(16, 23);
            this.label5.TabIndex = 15;
            this.label5.Text = "Y";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(385, 134);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(16, 16);
            this.label6.TabIndex = 16;
            this.label6.Text = "Z";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(286, 163);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(99, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Position Adjustment";
            // 
            // PositionAdjUpDown
            // 
            this.PositionAdjUpDown.DecimalPlaces = 2;
            this.PositionAdjUpDown.Enabled = false;
            this.PositionAdjUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.PositionAdjUpDown.Location = new System.Drawing.Point(289, 179);
            this.PositionAdjUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.PositionAdjUpDown.Name = "PositionAdjUpDown";
            this.PositionAdjUpDown.Size = new System.Drawing.Size(90, 20);
            this.PositionAdjUpDown.TabIndex = 18;
            this.PositionAdjUpDown.ValueChanged += new System.EventHandler(this.PositionAdjUpDown_ValueChanged);
            // 
            // RestitutionUpDown
            // 
            this.RestitutionUpDown.DecimalPlaces = 2;
            this.RestitutionUpDown.Enabled = false;
            this.RestitutionUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.RestitutionUpDown.Location = new System.Drawing.Point(289, 310);
            this.RestitutionUpDown.Name = "RestitutionUpDown";
            this.RestitutionUpDown.Size = new System.Drawing.Size(90, 20);
            this.RestitutionUpDown.TabIndex = 20;
            this.RestitutionUpDown.ValueChanged += new System.EventHandler(this.RestitutionUpDown_ValueChanged);
            // 
            // ShapeCombo
            // 
            this.ShapeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ShapeCombo.Enabled = false;
            this.ShapeCombo.FormattingEnabled = true;
            this.ShapeCombo.Location = new System.Drawing.Point(289, 33);
            this.ShapeCombo.Name = "ShapeCombo";
            this.ShapeCombo.Size = new System.Drawing.Size(90, 21);
            this.ShapeCombo.TabIndex = 21;
            this.ShapeCombo.SelectedIndexChanged += new System.EventHandler(this.ShapeCombo_SelectedIndexChanged);
            this.ShapeCombo.Items.Add("Box");
            this.ShapeCombo.Items.Add("Sphere");
            this.ShapeCombo.Items.Add("CapsuleX");
            this.ShapeCombo.Items.Add("CapsuleY");
            this.ShapeCombo.Items.Add("CapsuleZ");
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(286, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 22;
            this.label2.Text = "Shape";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(287, 251);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 13);
            this.label8.TabIndex = 23;
            this.label8.Text = "Friction";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(287, 293);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(57, 13);
            this.label9.TabIndex = 24;
            this.label9.Text = "Restitution";
            // 
            // FrictionUpDown
            // 
            this.FrictionUpDown.DecimalPlaces = 2;
            this.FrictionUpDown.Enabled = false;
            this.FrictionUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.FrictionUpDown.Location = new System.Drawing.Point(289, 268);
            this.FrictionUpDown.Name = "FrictionUpDown";
            this.FrictionUpDown.Size = new System.Drawing.Size(90, 20);
            this.FrictionUpDown.TabIndex = 25;
            this.FrictionUpDown.ValueChanged += new System.EventHandler(this.FrictionUpDown_ValueChanged);
            // 
            // MassUpDown
            // 
            this.MassUpDown.DecimalPlaces = 2;
            this.MassUpDown.Enabled = false;
            this.MassUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.MassUpDown.Location = new System.Drawing.Point(289, 227);
            this.MassUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.MassUpDown.Name = "MassUpDown";
            this.MassUpDown.Size = new System.Drawing.Size(90, 20);
            this.MassUpDown.TabIndex = 26;
            this.MassUpDown.ValueChanged += new System.EventHandler(this.MassUpDown_ValueChanged);
            // 
            // ResetButton
            // 
            this.ResetButton.Enabled = false;
            this.ResetButton.Location = new System.Drawing.Point(289, 427);
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.Size = new System.Drawing.Size(90, 23);
            this.ResetButton.TabIndex = 27;
            this.ResetButton.Text = "Reset Body";
            this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // RigidBodyExtentsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(408, 456);
            this.Controls.Add(this.ResetButton);
            this.Controls.Add(this.MassUpDown);
            this.Controls.Add(this.FrictionUpDown);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ShapeCombo);
            this.Controls.Add(this.RestitutionUpDown);
            this.Controls.Add(this.PositionAdjUpDown);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ExtentsZUpDown);
            this.Controls.Add(this.ExtentsYUpDown);
            this.Controls.Add(this.ExtentsXUpDown);
            this.Controls.Add(this.FallSoundCheckBox);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CollidesCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RigidBodyListBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "RigidBodyExtentsForm";
            this.Text = "Edit Rigid Bodies";
            this.TopMost = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RigidBodyExtentsForm_Closing);
            this.Load += new System.EventHandler(this.RigidBodyExtentsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsXUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsYUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentsZUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositionAdjUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RestitutionUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FrictionUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MassUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// The order of steps matters here. The old index is used to hide the previous rod before
        /// currentRigidBody is replaced. For example, going from body 2 to body 5 sets showrod to 0
        /// on body 2 and to 1 on body 5.
        /// </summary>
        private unsafe void RigidBodyListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            GAME.RigidBodyDescription* rigidBody;

            if (currentRigidBody != -1)
            {
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody))->showrod = 0;
            }

            // The index is checked against the manager's current count as well as against -1. If
            // it fails, nothing changes beyond the hidden rod, and currentRigidBody keeps its old
            // value.
            if ((RigidBodyListBox.SelectedIndex >= 0) && (unchecked((uint)RigidBodyListBox.SelectedIndex) < Module1.MIF_MIFManager_GetNumRodRigidBodies(Module1.GetMIFManagerFromBackend(backend))))
            {
                int index;
                index = RigidBodyListBox.SelectedIndex;
                // This is set before UpdateExtentsBoxes so the ValueChanged handlers fired during
                // loading write to the new body rather than the old one.
                currentRigidBody = index;
                rigidBody = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend), unchecked((uint)index));
                rigidBody->showrod = 1;
                UpdateExtentsBoxes();
                // CheckedChanged fires only on a change, and it writes back the value just read.
                CollidesCheckBox.Checked = rigidBody->collides;
                FallSoundCheckBox.Checked = rigidBody->playSoundOnFall;
            }
        }

		private void RigidBodyExtentsForm_Load(object sender, System.EventArgs e)
		{
            // The list is first filled here, when the form loads.
            FillRigidBodyListBox();
		}

        /// <summary>
        /// Lists every body in backend order, so the list index is the body index. Nothing is
        /// selected afterwards.
        /// </summary>
        private unsafe void FillRigidBodyListBox()
        {
            uint index;
            uint count = Module1.MIF_MIFManager_GetNumRodRigidBodies(Module1.GetMIFManagerFromBackend(backend));
            RigidBodyListBox.Items.Clear();
            for (index = 0; index < count; index++)
            {
                // With a count of 2, this yields "Rigid Body 0" and "Rigid Body 1". A count of 0
                // leaves the list empty.
                RigidBodyListBox.Items.Add("Rigid Body " + index);
            }
        }

        private unsafe void CollidesCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                // The checkbox state is written straight into the description.
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend), unchecked((uint)currentRigidBody))->collides = CollidesCheckBox.Checked;
            }
        }

		/// <summary>
		/// Only the rod display flag is cleared. The close is never cancelled, and currentRigidBody
		/// is left as it is.
		/// </summary>
		private unsafe void RigidBodyExtentsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (currentRigidBody != -1)
            {
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend), 
                    unchecked((uint)currentRigidBody))->showrod = 0;
            }
		}

		private unsafe void RemoveButton_Click(object sender, System.EventArgs e)
		{			
			if (currentRigidBody != -1)
			{
                GAME.MIFManager* mgr;
                mgr = Module1.GetMIFManagerFromBackend(backend);
                // The call with true is tried first. If it returns false, the user is asked to
                // confirm. On Yes, the same call is repeated with false and its result is not
                // checked. On No, the method returns with the selection intact.
                if (!Module1.MIF_MIFManager_CanRemoveRigidBody(mgr, unchecked((uint)currentRigidBody), true))
                {
                    if (MessageBox.Show("Rigid body has children. Are you sure you want to remove it?", "Confirm Remove",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
                        return;
                    else
                        Module1.MIF_MIFManager_CanRemoveRigidBody(mgr, unchecked((uint)currentRigidBody), false);
                }
                Module1.Viewer_SwitchRodEditingOff(backend);
                // The index is reset before the list is rebuilt and the controls are refreshed.
                // That way any handler fired during these steps sees -1 and writes nothing, and
                // UpdateExtentsBoxes disables the controls.
                currentRigidBody = -1; 
				FillRigidBodyListBox();
                UpdateExtentsBoxes();
			}
		}

        private unsafe void ResetButton_Click(object sender, System.EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                // Answering No leaves everything untouched.
                if (MessageBox.Show("This will reset Rigid body and all fused Rigid bodies. Proceed?", "Confirm Reset",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
                    return;

                Module1.MIF_MIFManager_ResetRigidBody(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                // The same teardown as in RemoveButton_Click follows: editing off, selection
                // cleared, list rebuilt, controls disabled.
                Module1.Viewer_SwitchRodEditingOff(backend);
                currentRigidBody = -1;
                FillRigidBodyListBox();
                UpdateExtentsBoxes();
            }
        }

        private unsafe void FallSoundCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend), unchecked((uint)currentRigidBody))->playSoundOnFall = FallSoundCheckBox.Checked;
            }
        }

        private unsafe void ExtentsXUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                float value;
                // The decimal is narrowed to float, so 1.25 becomes 1.25f. Values beyond float
                // range cannot be represented.
                value = Convert.ToSingle(ExtentsXUpDown.Value);
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody))->halfextents.x = value;
            }
        }

        private unsafe void ExtentsYUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                float value;
                value = Convert.ToSingle(ExtentsYUpDown.Value);
                // The value is stored as the Y half extent, the same way as X.
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody))->halfextents.y = value;
            }   
        }

        private unsafe void ExtentsZUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                float value;
                value = Convert.ToSingle(ExtentsZUpDown.Value);
                // The value is stored as the Z half extent.
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody))->halfextents.z = value;
            }
        }

        private unsafe void PositionAdjUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                GAME.RigidBodyDescription* descr;
                descr = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                // The control limits this value to -100 through 100 before it is stored as a
                // float.
                decimal posadj = PositionAdjUpDown.Value;
                descr->positionAdjustment = Convert.ToSingle(posadj);
            }
        }

        private unsafe void ShapeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                // The combo position is stored as the shape number; choosing CapsuleY stores 3.
                Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody))->shape = ShapeCombo.SelectedIndex;
            }
        }

        private unsafe void MassUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                GAME.RigidBodyDescription* descr;
                descr = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                decimal mass = MassUpDown.Value;
                // Mass accepts any non-negative value the control allows and is narrowed to float.
                descr->mass = Convert.ToSingle(mass);
            }
        }

        private unsafe void FrictionUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                GAME.RigidBodyDescription* descr;
                descr = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                decimal friction = FrictionUpDown.Value;
                // Friction is kept between 0 and 100 by the control's default range.
                descr->friction = Convert.ToSingle(friction);
            }
        }

        private unsafe void RestitutionUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (currentRigidBody != -1)
            {
                GAME.RigidBodyDescription* descr;
                descr = Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend),
                    unchecked((uint)currentRigidBody));
                decimal restitution = RestitutionUpDown.Value;
                // Restitution is also limited to the default range of 0 to 100.
                descr->restitution = Convert.ToSingle(restitution);
            }

        }
    }
}

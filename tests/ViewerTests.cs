/*
 * xUnit tests drive the main window, the key frame bar and the two rigid body forms against a four
 * body model written as text. Each test calls Model.Load, which rewrites one temp file and loads a
 * new backend from it, so edits made in one test are not seen by the next. Model also reads bodies
 * back through the backend's query calls and answers message boxes that a click opens. Parallel
 * runs are switched off, as every test writes that same file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Viewer.Tests
{
	static unsafe class Model
	{
		// Body 1 is the parent of body 2; bodies 2 and 3 are fused.
		const string Text =
			"frames 11\n" +
			"callback 3\n" +
			"# parent fuse shape hx hy hz posadj mass friction restitution collides fallsound\n" +
			"body -1 0 0 150 2 3 0.5 250 0.5 0.25 1 0\n" +
			"body 0 0 1 0.5 0.5 0.5 -1 2 0.3 0.1 1 1\n" +
			"body 1 7 2 0.25 1 0.25 0 3 0.2 0.2 0 0\n" +
			"body 0 7 3 0.75 0.75 2 1.5 4 0.1 0.3 1 0\n";

		/// <summary>
		/// One fixed file for all tests; running them one at a time keeps two loads from writing it
		/// at once.
		/// </summary>
		public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "viewer-test.model");

		public static ViewerBackend* Load()
		{
			File.WriteAllText(Path, Text);
			return Module1.Viewer_LoadModel(Path);
		}

		/// <summary>
		/// Points at the live description in backend memory, so an assert made after a form edit
		/// reads the value that edit wrote.
		/// </summary>
		public static GAME.RigidBodyDescription* Body(ViewerBackend* backend, uint index)
		{
			return Module1.MIF_MIFManager_GetRodRigidBodyDescription(Module1.GetMIFManagerFromBackend(backend), index);
		}

		public static uint Count(ViewerBackend* backend)
		{
			return Module1.MIF_MIFManager_GetNumRodRigidBodies(Module1.GetMIFManagerFromBackend(backend));
		}

		/// <summary>
		/// Searches only the form's direct controls by Name; an unknown name gives null from the
		/// indexer, and the cast passes it through.
		/// </summary>
		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T) form.Controls[name];
		}

		/// <summary>
		/// Clicks the button and answers each message box it opens; returns how many it answered.
		/// </summary>
		public static int ClickAnswering(Form form, string button, DialogResult answer)
		{
			int answered = 0;
			using (Timer timer = new Timer())
			{
				// A forms timer ticks on the UI thread, so it still fires inside the message box's
				// own loop.
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach (Form open in Application.OpenForms)
					{
						// Tested forms are opened with Show and are not modal, so the first modal
						// form is the box the click opened; setting its DialogResult closes it.
						if (open.Modal)
						{
							open.DialogResult = answer;
							answered++;
							break;
						}
					}
				};
				timer.Start();
				// PerformClick returns only once any box it opened is closed; if none opens it
				// returns before the first tick, so answered stays 0.
				Find<Button>(form, button).PerformClick();
			}
			return answered;
		}
	}

	public unsafe class StartTests
	{
		[Fact]
		public void MainWithoutArgumentReturnsOne()
		{
			// With no file argument Main prints usage and returns before loading anything.
			Assert.Equal(1, Program.Main(new string[0]));
		}

		[Fact]
		public void MainWindowShowsModelFramesAndCurrentFrameInTitle()
		{
			using (MainForm form = new MainForm(Model.Load(), Model.Path))
			{
				KeyFrameBar bar = form.Controls.OfType<KeyFrameBar>().Single();
				Assert.Equal(11, bar.NumFrames);
				Assert.Equal("Viewer - viewer-test.model", form.Text);
				// Setting CurrentFrame raises OnFrameChanged, which MainForm handles by adding the
				// frame to the title.
				bar.CurrentFrame = 4;
				Assert.Equal("Viewer - viewer-test.model - frame 4", form.Text);
			}
		}
	}

	public class KeyFrameBarTests
	{
		[Fact]
		public void DraggingSliderMapsXToFrameAndClamps()
		{
			using (KeyFrameBar bar = new KeyFrameBar())
			{
				int changes = 0;
				bar.OnFrameChanged = delegate { changes++; };
				bar.Size = new System.Drawing.Size(260, 60);
				bar.NumFrames = 11;
				// The slider of frame 0 spans x 0 to 60 over the top half.
				bar.MouseDownHandler(bar, new MouseEventArgs(MouseButtons.Left, 1, 30, 10, 0));
				// Pressed at x 30 on the slider, then moved 100 px right on a 260 px bar of 11
				// frames; the test expects frame 5 and one change event.
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.Left, 0, 130, 10, 0));
				Assert.Equal(5, bar.CurrentFrame);
				Assert.Equal(1, changes);
				// x 900 is past the bar's right edge, and the frame stops at 10, the last.
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.Left, 0, 900, 10, 0));
				Assert.Equal(10, bar.CurrentFrame);
				bar.MouseUpHandler(bar, new MouseEventArgs(MouseButtons.Left, 1, 900, 10, 0));
				// After release, a move with no button held no longer drags.
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.None, 0, 130, 10, 0));
				Assert.Equal(10, bar.CurrentFrame);
			}
		}

		[Fact]
		public void PressOffTheSliderDoesNotDrag()
		{
			using (KeyFrameBar bar = new KeyFrameBar())
			{
				bar.OnFrameChanged = delegate { };
				bar.Size = new System.Drawing.Size(260, 60);
				bar.NumFrames = 11;
				// y 45 lies in the bottom half, below the slider, so no drag starts; a right
				// button press on the slider does not drag either.
				bar.MouseDownHandler(bar, new MouseEventArgs(MouseButtons.Left, 1, 30, 45, 0));
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.Left, 0, 130, 45, 0));
				bar.MouseDownHandler(bar, new MouseEventArgs(MouseButtons.Right, 1, 30, 10, 0));
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.Right, 0, 130, 10, 0));
				Assert.Equal(0, bar.CurrentFrame);
			}
		}

		[Fact]
		public void OneFrameBarPaintsAndTakesPress()
		{
			using (KeyFrameBar bar = new KeyFrameBar())
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(260, 60))
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				bar.OnFrameChanged = delegate { };
				bar.Size = bitmap.Size;
				// With a single frame, painting and a press plus move must not throw, and the
				// frame stays at 0.
				bar.NumFrames = 1;
				bar.PaintHandler(bar, new PaintEventArgs(graphics, bar.ClientRectangle));
				bar.MouseDownHandler(bar, new MouseEventArgs(MouseButtons.Left, 1, 30, 10, 0));
				bar.MouseMoveHandler(bar, new MouseEventArgs(MouseButtons.Left, 0, 130, 10, 0));
				Assert.Equal(0, bar.CurrentFrame);
			}
		}
	}

	public unsafe class ViewRigidBodiesTests
	{
		[Fact]
		public void CheckBoxesShowAndHideBodiesAndReopenShowsState()
		{
			// Both forms below share this backend, so the second sees what the first set.
			ViewerBackend* backend = Model.Load();
			using (ViewRigidBodiesForm form = new ViewRigidBodiesForm(backend))
			{
				form.Show();
				CheckedListBox list = Model.Find<CheckedListBox>(form, "RigidBodyListBox");
				Assert.Equal(new object[] { "Rigid Body 0", "Rigid Body 1", "Rigid Body 2", "Rigid Body 3" }, list.Items.Cast<object>());
				Model.Find<Button>(form, "CheckNone").PerformClick();
				for (int index = 0; index < 4; index++)
				{
					Assert.False(Module1.Viewer_IsRigidBodyShown(backend, index));
				}
				// Checking an item shows its body at once, with no apply step.
				list.SetItemChecked(2, true);
				Assert.True(Module1.Viewer_IsRigidBodyShown(backend, 2));
			}
			// A new form takes its check marks from the backend's shown flags, so only item 2 is
			// checked.
			using (ViewRigidBodiesForm form = new ViewRigidBodiesForm(backend))
			{
				form.Show();
				CheckedListBox list = Model.Find<CheckedListBox>(form, "RigidBodyListBox");
				Assert.Equal(new[] { 2 }, list.CheckedIndices.Cast<int>());
			}
		}
	}

	public unsafe class RigidBodyExtentsTests
	{
		[Fact]
		public void SelectingBodyLoadsEditorsAndEditsWriteIntoIt()
		{
			ViewerBackend* backend = Model.Load();
			using (RigidBodyExtentsForm form = new RigidBodyExtentsForm(backend))
			{
				form.Show();
				// Body 1 is the file's second body line: shape 1, extents 0.5, position adjustment
				// -1, mass 2, both flags set.
				form.SelectRigidBody(1);
				ComboBox shape = Model.Find<ComboBox>(form, "ShapeCombo");
				NumericUpDown[] editors = new[] { "ExtentsXUpDown", "ExtentsYUpDown", "ExtentsZUpDown", "PositionAdjUpDown", "MassUpDown", "FrictionUpDown", "RestitutionUpDown" }
					.Select(name => Model.Find<NumericUpDown>(form, name)).ToArray();
				CheckBox collides = Model.Find<CheckBox>(form, "CollidesCheckBox");
				CheckBox fallSound = Model.Find<CheckBox>(form, "FallSoundCheckBox");
				Assert.Equal(1, shape.SelectedIndex);
				Assert.Equal(new[] { 0.5m, 0.5m, 0.5m, -1m, 2m, 0.3m, 0.1m }, editors.Select(editor => editor.Value));
				Assert.True(collides.Checked && fallSound.Checked);
				// The file sets no showrod, so this 1 comes from selecting body 1.
				Assert.Equal(1, Model.Body(backend, 1)->showrod);

				// Each editor writes into the selected body's description as it changes; the
				// asserts below read it back.
				shape.SelectedIndex = 4;
				decimal[] values = { 1.25m, 1.5m, 1.75m, -2.5m, 7m, 0.6m, 0.7m };
				for (int i = 0; i < editors.Length; i++)
				{
					editors[i].Value = values[i];
				}
				collides.Checked = false;
				fallSound.Checked = false;
				GAME.RigidBodyDescription* body = Model.Body(backend, 1);
				Assert.Equal(4, body->shape);
				Assert.Equal(new[] { 1.25f, 1.5f, 1.75f, -2.5f, 7f, 0.6f, 0.7f },
					new[] { body->halfextents.x, body->halfextents.y, body->halfextents.z, body->positionAdjustment, body->mass, body->friction, body->restitution });
				Assert.False(body->collides || body->playSoundOnFall);

				// Moving the selection clears showrod on body 1 and sets it on body 0; the editors
				// reload 150 and 250 from body 0.
				form.SelectRigidBody(0);
				Assert.Equal(0, Model.Body(backend, 1)->showrod);
				Assert.Equal(1, Model.Body(backend, 0)->showrod);
				Assert.Equal(new[] { 150m, 250m }, new[] { editors[0].Value, editors[4].Value });
			}
		}

		[Fact]
		public void RemoveTakesChildlessBodyAtOnceAndAsksForParent()
		{
			ViewerBackend* backend = Model.Load();
			using (RigidBodyExtentsForm form = new RigidBodyExtentsForm(backend))
			{
				form.Show();
				ListBox list = Model.Find<ListBox>(form, "RigidBodyListBox");
				// Body 3 is no body's parent, so Remove takes it without a message box, clears the
				// selection and disables the editors and the button.
				form.SelectRigidBody(3);
				Assert.Equal(0, Model.ClickAnswering(form, "RemoveButton", DialogResult.No));
				Assert.Equal(3u, Model.Count(backend));
				Assert.Equal(3, list.Items.Count);
				Assert.Equal(-1, list.SelectedIndex);
				Assert.False(Model.Find<ComboBox>(form, "ShapeCombo").Enabled);
				Assert.False(Model.Find<Button>(form, "RemoveButton").Enabled);

				form.SelectRigidBody(1);
				// Body 1 is body 2's parent, so a box asks first; No keeps all three, and Yes
				// removes body 1 while its child takes parent 0.
				Assert.Equal(1, Model.ClickAnswering(form, "RemoveButton", DialogResult.No));
				Assert.Equal(3u, Model.Count(backend));
				Assert.Equal(1, Model.ClickAnswering(form, "RemoveButton", DialogResult.Yes));
				Assert.Equal(2u, Model.Count(backend));
				Assert.Equal(2, list.Items.Count);
				// Body 2 moved down into index 1.
				Assert.Equal(3f, Model.Body(backend, 1)->mass);
			}
		}

		[Fact]
		public void ResetAsksThenRestoresBodyAndFusedBodiesOnly()
		{
			ViewerBackend* backend = Model.Load();
			using (RigidBodyExtentsForm form = new RigidBodyExtentsForm(backend))
			{
				form.Show();
				NumericUpDown mass = Model.Find<NumericUpDown>(form, "MassUpDown");
				for (int index = 1; index < 4; index++)
				{
					form.SelectRigidBody(index);
					mass.Value = 50;
				}
				form.SelectRigidBody(2);
				// Shape 0 differs from the file's 2, so the reset of shape can be seen.
				Model.Find<ComboBox>(form, "ShapeCombo").SelectedIndex = 0;
				Assert.Equal(1, Model.ClickAnswering(form, "ResetButton", DialogResult.No));
				Assert.Equal(50f, Model.Body(backend, 2)->mass);
				// Yes restores body 2 and body 3, which shares its fuse group 7, to file masses 3
				// and 4; body 1, in group 0, keeps 50.
				Assert.Equal(1, Model.ClickAnswering(form, "ResetButton", DialogResult.Yes));
				Assert.Equal(new[] { 50f, 3f, 4f }, new[] { Model.Body(backend, 1)->mass, Model.Body(backend, 2)->mass, Model.Body(backend, 3)->mass });
				Assert.Equal(2, Model.Body(backend, 2)->shape);
				// After a reset no body is selected.
				Assert.Equal(-1, Model.Find<ListBox>(form, "RigidBodyListBox").SelectedIndex);
			}
		}
	}
}

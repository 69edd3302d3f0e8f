/*
 * Custom-drawn timeline control. The top half of the client area holds a box showing
 * "current/last" above the current frame, and the bottom half holds a tick bar with markers for
 * the current frame and for callback frames. Dragging the box maps the mouse X back to a frame.
 * The CurrentFrame setter clamps the value, repaints and raises OnFrameChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;


namespace Viewer
{


	// This is an edit control for the animation key frames
	public class KeyFrameBar : Control
	{
		/// <summary>
		/// Invoked with null event args on every CurrentFrame change, including the reset done by
		/// NumFrames.
		/// </summary>
		public EventHandler OnFrameChanged;
		
		public KeyFrameBar()
		{
			InitializeControl();
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			draggingSlider = false;
			callbackList = new ArrayList();
		}
		
		public void InitializeControl()
		{
			numFrames = 0;
			currentFrame = 0;
			edgePadding = 30;
			Paint += new PaintEventHandler(this.PaintHandler);
			MouseDown += new MouseEventHandler(this.MouseDownHandler);
			MouseUp += new MouseEventHandler(this.MouseUpHandler);
			MouseMove += new MouseEventHandler(this.MouseMoveHandler);
		}
		
		public void MouseDownHandler(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) != 0)
			{
				RectangleF sliderRect = GetSliderRect();
				// The hit test uses the same rectangle that PaintHandler draws, so the grab area
				// follows the drawn box.
				if (e.X >= sliderRect.Left &&
					e.Y >= sliderRect.Top &&
					e.X <= sliderRect.Right &&
					e.Y <= sliderRect.Bottom)
				{
					draggingSlider = true;
					Capture = true;
					float sliderMidpointX = sliderRect.X + sliderRect.Width * 0.5f;
					// The offset from the cursor to the box's midpoint is kept, so the frame
					// follows the point where the box was grabbed and does not jump to the cursor.
					draggingOffset.X = (int) (sliderMidpointX - e.X);
					float sliderTop = sliderRect.Y;
					draggingOffset.Y = (int) (sliderTop - e.Y);
				}
			}
		}
		
		public void MouseUpHandler(object sender, MouseEventArgs e)
		{
			draggingSlider = false;
			Capture = false;
		}
		
		public void MouseMoveHandler(object sender, MouseEventArgs e)
		{
			if (draggingSlider)
			{
				Rectangle clientRect = ClientRectangle;
				int adjustedX = draggingOffset.X + e.X;
				int adjustedClientWidth = clientRect.Width - (edgePadding << 1);
				// This is the inverse of GetClientXFromFrame, and integer division truncates.
				// Example: width 260 and padding 30 give 200; with 11 frames, an adjusted X of 130
				// gives 10*100/200 = 5. Out-of-range results are clamped by the setter.
				CurrentFrame = (numFrames - 1) * (adjustedX - edgePadding) / adjustedClientWidth;
			}
		}
		
		public void PaintHandler(object sender, PaintEventArgs e)
		{
			if (numFrames > 0)
			{
				StringFormat drawFormat = new StringFormat();
				drawFormat.Alignment = StringAlignment.Center;
				StringFormat drawFormatVert = new StringFormat();
				drawFormatVert.Alignment = StringAlignment.Center;
				drawFormatVert.LineAlignment = StringAlignment.Center;
	
				
				
				Brush blackBrush = new SolidBrush(Color.Black);
				Brush callbackBrush = new SolidBrush(Color.Crimson);
				Rectangle clientRect = ClientRectangle;
				Rectangle barRect = new Rectangle();
				barRect.X = clientRect.X + edgePadding;
				barRect.Y = clientRect.Y + clientRect.Height / 2;
				barRect.Width = clientRect.Width - (edgePadding << 1);
				barRect.Height = clientRect.Height / 2;
				Pen pen = new Pen(Color.DarkGray, 1.0f);
				Brush fillBrush = new SolidBrush(Color.LightSteelBlue);
				
				double barWidth = barRect.Width;
				// Pixels per frame step; the bar spans frames 0 through numFrames-1.
				double frameWidth = barWidth / (numFrames - 1);
				
				// determine the frame label frequency
				int frequency = 1;
				int step;
				// The label frequency grows by x5 and x2 in turn (1, 5, 10, 50, 100, …) until
				// labelled frames are at least 40 px apart. Example: a 200 px bar with 101 frames
				// gives 2 px per frame, so the frequency is 50.
				for (step = 0; frequency * frameWidth < 40.0; step++)
				{
					if ((step % 2) == 0)
					{
						frequency *= 5;
					}
					else
					{
						frequency <<= 1;
					}
				}
		
				// draw the current frame marquee over the index label
				int barX = GetClientXFromFrame(currentFrame);
				// The current-frame marker is 8 px wide and centred on the frame's X.
				e.Graphics.FillRectangle(fillBrush, barX - 4, barRect.Top, 8, barRect.Height);
				e.Graphics.DrawRectangle(pen, barX - 4, barRect.Top, 8, barRect.Height);

				// "current frame / max frame" text box
				RectangleF sliderRect = GetSliderRect();
				String sliderString = String.Format("{0}/{1}", currentFrame, numFrames - 1);
				e.Graphics.DrawRectangle(pen, sliderRect.X, sliderRect.Y, sliderRect.Width, sliderRect.Height);
				e.Graphics.DrawString(sliderString, Font, blackBrush, sliderRect, drawFormatVert);
				
			
				// draw the index labels
				int inc = (int) Math.Ceiling(frequency / 10.0);
				int i = 0;
				int j;
				for (j = 0; j <= (numFrames - 1) / inc; j++)
				{
					int x = GetClientXFromFrame(i);
					int tickSize = barRect.Height;
					int mod = (i % frequency);
					if (mod != 0)
					{
						tickSize /= 2;
					}
					Point startPoint = new Point(x, barRect.Top);
					Point endPoint = new Point(x, barRect.Top + tickSize);
					e.Graphics.DrawLine(pen, startPoint, endPoint);
					if (mod == 0)
					{
						String frameString = i.ToString();
						int frameStringDepth = barRect.Height / 2;
						e.Graphics.DrawString(frameString, Font, blackBrush, x, barRect.Top + frameStringDepth, drawFormat);
					}
					i += inc;
				}
				e.Graphics.DrawLine(pen, GetClientXFromFrame(0), barRect.Top, GetClientXFromFrame(numFrames - 1), barRect.Top);
				
				// draw the callback locations
				
				IEnumerator myEnumerator = callbackList.GetEnumerator();
				while ( myEnumerator.MoveNext() )
				{
					int listFrame = ((int)myEnumerator.Current);
					int callbackX = GetClientXFromFrame(listFrame);
					Rectangle callbackRect = new Rectangle();
					callbackRect.X = callbackX - 4;
					callbackRect.Y = barRect.Top;
					callbackRect.Width = 8;
					callbackRect.Height = barRect.Height/2;
					// Callback markers are crimson and cover the top half of the bar.
					e.Graphics.FillRectangle(callbackBrush, callbackRect);
					e.Graphics.DrawRectangle(pen, callbackRect);
				}
				// The GDI objects are created on every paint and released here.
				drawFormat.Dispose();
				drawFormatVert.Dispose();
				blackBrush.Dispose();
				callbackBrush.Dispose();
				pen.Dispose();
				fillBrush.Dispose();
			}
		}
		
		
		/// <summary>
		/// The box is 2*edgePadding wide, centred on the current frame, and fills the top half of
		/// the client. It is used both to draw the box and to hit-test it.
		/// </summary>
		protected RectangleF GetSliderRect()
		{
			RectangleF sliderRect = new RectangleF();
			Rectangle clientRect = ClientRectangle;
			int clientX = GetClientXFromFrame(currentFrame);
			sliderRect.X = clientX - edgePadding;
			sliderRect.Y = clientRect.Top;
			sliderRect.Width = edgePadding << 1;
			sliderRect.Height = clientRect.Height / 2;
			return sliderRect;
		}
		
		public int NumFrames
		{
			get
			{
				return numFrames;
			}
			
			set
			{
				numFrames = value;
				// If currentFrame is already 0, this assignment does nothing and no event is
				// raised, so Invalidate below still repaints.
				CurrentFrame = 0;
				Invalidate();
			}
		}
		
		public int CurrentFrame
		{
			get
			{
				return currentFrame;
			}

			set
			{
				// The comparison uses the unclamped value. For example, with 11 frames and the
				// current frame at 10, setting 15 still clamps back to 10 and repaints and raises
				// the event.
				if (value != currentFrame)
				{
					currentFrame = value;
					if (value >= numFrames)
					{
						currentFrame = numFrames - 1;
					}
					// With numFrames 0, the first clamp gives -1 and this clamp gives 0.
					if (currentFrame < 0)
					{
						currentFrame = 0;
					}
					Invalidate();
					OnFrameChanged(this, null);
				}
			}
		}
		
		public void AddCallback(int frame)
		{
			// Frames are stored boxed in an ArrayList, and duplicates are kept.
			callbackList.Add(frame);
			Invalidate();
		}
		
		public void RemoveCallback(int frame)
		{
			// Removes only the first matching entry.
			callbackList.Remove(frame);
			Invalidate();
		}

		public void RemoveAllCallbacks()
		{
			callbackList.Clear();
			Invalidate();
		}
		
		private int GetFrameFromClientX(int x)
		{
			Rectangle clientRect = ClientRectangle;
			int adjustedClientWidth = clientRect.Width - (edgePadding << 1);
			return (numFrames - 1) * (x - edgePadding) / adjustedClientWidth;
		}
		
		
		private int GetClientXFromFrame(int frame)
		{
			Rectangle clientRect = ClientRectangle;
			// Math.Max stops a division by zero when there is one frame. Example: width 260,
			// padding 30, 11 frames, frame 5 gives 200*5/10 = 100, and adding the padding gives
			// 130.
			int clientX = (clientRect.Width - (edgePadding << 1)) * frame / Math.Max(numFrames - 1, 1) + clientRect.Left;
			return edgePadding + clientX;
		}


		/// <summary>
		/// Margin on each side of the bar; the bar spans the client width minus twice this value.
		/// </summary>
		private int edgePadding;
		private int numFrames;
		private int currentFrame;
		private bool draggingSlider;
		private Point draggingOffset;
		private int contextFrame;
		ArrayList callbackList;
	}
}

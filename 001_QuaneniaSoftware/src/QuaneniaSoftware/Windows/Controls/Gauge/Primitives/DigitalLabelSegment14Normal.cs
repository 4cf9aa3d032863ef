/*
 * Draws text as a fourteen-segment LED display on a WPF DrawingContext, one character per
 * rectangle. DrawCharacter draws '.' and ':' as filled circles, and IsDotOrColon reports which
 * characters take that path. Every other character is mapped to a list of segment numbers. All
 * fourteen segments are drawn first with DimmedBrush, then the listed ones are drawn again with
 * Foreground under LedOpacity. SegmentDraw turns one segment number into a single line whose ends
 * are computed from the character rectangle, so every shape scales with the rectangle's size.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// Fourteen-segment variant of DigitalLabelBase, supplying the dot test and the per-character
	/// drawing.
	/// </summary>
	internal class DigitalLabelSegment14Normal : DigitalLabelBase {
		/// <summary>
		/// Segment numbers: 1 top, 6 bottom, 2 and 4 left upper and lower, 3 and 5 right upper and
		/// lower, 10 and 11 middle left and right halves, 8 and 13 centre verticals, 7, 9, 12 and
		/// 14 diagonals. A number outside 1 to 14 matches no case, so both points stay at (0,0) and
		/// a zero-length line is drawn at the origin.
		/// </summary>
		private static void SegmentDraw(DrawingContext drawingContext, Rect rect, Brush brush, int segmentIndex) {
			// Precalculate
			double centerX = rect.Left + (rect.Width / 2);
			double centerY = rect.Top + (rect.Height / 2);
			// The stroke thickness and every offset derive from the height, e.g. a height of 42
			// gives gap 2 and a 2-unit-thick pen.
			double gap = rect.Height / 21;
			Pen segmentPen = new Pen {
				Brush = brush,
				EndLineCap = PenLineCap.Triangle,
				StartLineCap = PenLineCap.Triangle,
				Thickness = gap
			};

			// Create reusable points
			Point point1 = new Point(0, 0);
			Point point2 = new Point(0, 0);

			// Draw
			switch (segmentIndex) {
				case 1:
					// Half a gap from the edge centres the stroke inside the rectangle, and 1.5
					// gaps from each corner keeps the pointed caps from touching the verticals;
					// for Rect(0,0,20,42) this runs from (3,1) to (17,1).
					point1.X = rect.Left + (gap * 1.5);
					point1.Y = rect.Top + (gap * 0.5);
					point2.X = rect.Right - (gap * 1.5);
					point2.Y = point1.Y;
					break;
				case 2:
					point1.X = rect.Left + (gap * 0.5);
					point1.Y = rect.Top + (gap * 1.5);
					point2.X = point1.X;
					// Upper verticals stop one gap above the centre line and lower ones start one
					// gap below it, leaving room for segments 10 and 11.
					point2.Y = centerY - gap;
					break;
				case 3:
					point1.X = rect.Right - (gap * 0.5);
					point1.Y = rect.Top + (gap * 1.5);
					point2.X = point1.X;
					point2.Y = centerY - gap;
					break;
				case 4:
					point1.X = rect.Left + (gap * 0.5);
					point1.Y = centerY + gap;
					point2.X = point1.X;
					point2.Y = rect.Bottom - (gap * 1.5);
					break;
				case 5:
					point1.X = rect.Right - (gap * 0.5);
					point1.Y = centerY + gap;
					point2.X = point1.X;
					point2.Y = rect.Bottom - (gap * 1.5);
					break;
				case 6:
					point1.X = rect.Left + (gap * 1.5);
					point1.Y = rect.Bottom - (gap * 0.5);
					point2.X = rect.Right - (gap * 1.5);
					point2.Y = point1.Y;
					break;
				case 7:
					// The upper diagonals run from an inner corner to one gap before the centre,
					// so they meet neither the centre verticals nor the middle bars.
					point1.X = rect.Left + (gap * 1.5);
					point1.Y = rect.Top + (gap * 1.5);
					point2.X = centerX - gap;
					point2.Y = centerY - gap;
					break;
				case 8:
					point1.X = centerX;
					point1.Y = rect.Top + (gap * 1.5);
					point2.X = point1.X;
					point2.Y = centerY - gap;
					break;
				case 9:
					point1.X = rect.Right - (gap * 1.5);
					point1.Y = rect.Top + (gap * 1.5);
					point2.X = centerX + gap;
					point2.Y = centerY - gap;
					break;
				case 10:
					point1.X = rect.Left + (gap * 1.5);
					// The two middle halves stop one gap either side of centerX, leaving a visible
					// break between them.
					point1.Y = centerY;
					point2.X = centerX - gap;
					point2.Y = point1.Y;
					break;
				case 11:
					point1.X = rect.Right - (gap * 1.5);
					point1.Y = centerY;
					point2.X = centerX + gap;
					point2.Y = point1.Y;
					break;
				case 12:
					// This diagonal is listed from the centre outward, unlike 7 and 9; a line has
					// no direction, so only its ends matter.
					point1.X = centerX - gap;
					point1.Y = centerY + gap;
					point2.X = rect.Left + (gap * 1.5);
					point2.Y = rect.Bottom - (gap * 1.5);
					break;
				case 13:
					point1.X = centerX;
					point1.Y = centerY + gap;
					point2.X = point1.X;
					point2.Y = rect.Bottom - (gap * 1.5);
					break;
				case 14:
					point1.X = centerX + gap;
					point1.Y = centerY + gap;
					point2.X = rect.Right - (gap * 1.5);
					point2.Y = rect.Bottom - (gap * 1.5);
					break;
			}
			drawingContext.DrawLine(segmentPen, point1, point2);
		}
		/// <summary>
		/// Returns a value indicating whether the dot is applicable for the specified character.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the dot is applicable for the specified character; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsDotOrColon(char c) {
			// Only these two characters take the circle path at the top of DrawCharacter.
			switch (c) {
				case '.':
				case ':':
					return true;
			}
			return false;
		}
		/// <summary>
		/// Renders the specified character.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
		/// <param name="rect">The <see cref="Rect"/> for the character.</param>
		/// <param name="c">The character to render.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override void DrawCharacter(DrawingContext drawingContext, Rect rect, char c) {
			// The dot's diameter is 60% of the width and its left edge sits at 20%, so it is
			// centred horizontally and rests on the bottom; a width of 10 gives a 6-wide circle
			// from x=2 to x=8.
			if (c == '.') {
				double dotWidth = rect.Width * 0.6d;

				double left = rect.Left + (rect.Width * 0.2d);
				// Opacity is pushed before drawing and popped in finally, so it cannot carry over
				// into later drawing even if a draw call throws.
				drawingContext.PushOpacity(LedOpacity);
				try {
					EllipseGeometry ellipse = new EllipseGeometry(new Rect(left, rect.Bottom - dotWidth, dotWidth, dotWidth));
					drawingContext.DrawGeometry(Foreground, null, ellipse);
				}
				finally {
					// The return skips the segment code, so no dimmed segments are drawn behind a
					// dot.
					drawingContext.Pop();
				}
				return;
			}
			else
			if (c == ':') {
				double dotWidth = rect.Width * 0.6d;

				double left = rect.Left + (rect.Width * 0.2d);
				drawingContext.PushOpacity(LedOpacity);
				try {
					// The two colon circles are centred at one quarter and three quarters of the
					// height, with the same 60% diameter as the dot.
					EllipseGeometry ellipse = new EllipseGeometry(new Rect(left, rect.Top + (rect.Height / 4d) - (dotWidth / 2d), dotWidth, dotWidth));
					drawingContext.DrawGeometry(Foreground, null, ellipse);
					ellipse = new EllipseGeometry(new Rect(left, rect.Top + (rect.Height * 0.75d) - (dotWidth / 2d), dotWidth, dotWidth));
					drawingContext.DrawGeometry(Foreground, null, ellipse);
				}
				finally {
					drawingContext.Pop();
				}
				return;
			}

			int[] segments;

			switch (c) {
				case ' ':
					// An empty list leaves only the dimmed background segments visible.
					segments = new int[0];
					break;
				case '!':
					// Punctuation without its own shape, and any character not listed, lights only
					// segment 11, the right half of the middle bar.
					segments = new int[] { 11 };
					break;
				case '"':
					segments = new int[] { 11 };
					break;
				case '#':
					segments = new int[] { 11 };
					break;
				case '$':
					segments = new int[] { 11 };
					break;
				case '%':
					segments = new int[] { 11 };
					break;
				case '&':
					segments = new int[] { 11 };
					break;
				case '\'':
					segments = new int[] { 11 };
					break;
				case '(':
					segments = new int[] { 11 };
					break;
				case ')':
					segments = new int[] { 11 };
					break;
				case '*':
					segments = new int[] { 11 };
					break;
				case '+':
					// Plus combines both centre verticals with both middle halves, forming a cross
					// through the centre.
					segments = new int[] { 8, 13, 10, 11 };
					break;
				case ',':
					segments = new int[] { 11 };
					break;
				case '-':
					segments = new int[] { 10, 11 };
					break;
				case '/':
					segments = new int[] { 9, 12 };
					break;
				case '0':
					// '0' and 'O' use the same six outer segments, so they render identically.
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					segments = new int[] { 3, 5 };
					break;
				case '2':
					segments = new int[] { 1, 3, 10, 11, 4, 6 };
					break;
				case '3':
					segments = new int[] { 1, 3, 5, 6, 10, 11 };
					break;
				case '4':
					segments = new int[] { 2, 10, 11, 3, 5 };
					break;
				case '5':
					segments = new int[] { 1, 2, 10, 11, 5, 6 };
					break;
				case '6':
					segments = new int[] { 1, 2, 4, 6, 5, 10, 11 };
					break;
				case '7':
					segments = new int[] { 1, 3, 5 };
					break;
				case '8':
					segments = new int[] { 1, 2, 4, 6, 3, 5, 10, 11 };
					break;
				case '9':
					segments = new int[] { 1, 2, 10, 11, 3, 5, 6 };
					break;
				case ';':
					segments = new int[] { 11 };
					break;
				case '<':
					segments = new int[] { 11 };
					break;
				case '=':
					segments = new int[] { 11 };
					break;
				case '>':
					segments = new int[] { 11 };
					break;
				case '?':
					segments = new int[] { 11 };
					break;
				case '@':
					segments = new int[] { 11 };
					break;
				case 'A':
					// The middle bar always needs both halves, 10 and 11, to look continuous, as
					// in 'A'.
					segments = new int[] { 1, 2, 3, 4, 5, 10, 11 };
					break;
				case 'B':
					segments = new int[] { 1, 13, 8, 6, 3, 5, 11, 10 };
					break;
				case 'C':
					segments = new int[] { 1, 2, 4, 6 };
					break;
				case 'D':
					segments = new int[] { 1, 6, 3, 5, 8, 13 };
					break;
				case 'E':
					segments = new int[] { 1, 2, 4, 6, 10 };
					break;
				case 'F':
					segments = new int[] { 1, 2, 4, 10 };
					break;
				case 'G':
					segments = new int[] { 1, 2, 4, 6, 5, 11 };
					break;
				case 'H':
					segments = new int[] { 10, 2, 4, 11, 3, 5 };
					break;
				case 'I':
					segments = new int[] { 1, 8, 13, 6 };
					break;
				case 'J':
					segments = new int[] { 3, 5, 6, 4 };
					break;
				case 'K':
					segments = new int[] { 2, 4, 10, 9, 14 };
					break;
				case 'L':
					segments = new int[] { 2, 4, 6 };
					break;
				case 'M':
					segments = new int[] { 2, 4, 7, 9, 3, 5 };
					break;
				case 'N':
					segments = new int[] { 2, 4, 7, 14, 3, 5 };
					break;
				case 'O':
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'P':
					segments = new int[] { 1, 3, 10, 11, 2, 4 };
					break;
				case 'Q':
					segments = new int[] { 1, 2, 3, 4, 5, 6, 14 };
					break;
				case 'R':
					segments = new int[] { 1, 2, 4, 3, 11, 10, 14 };
					break;
				case 'S':
					segments = new int[] { 1, 2, 10, 11, 5, 6 };
					break;
				case 'T':
					segments = new int[] { 1, 8, 13 };
					break;
				case 'U':
					segments = new int[] { 2, 4, 6, 3, 5 };
					break;
				case 'V':
					segments = new int[] { 2, 4, 12, 9 };
					break;
				case 'W':
					segments = new int[] { 2, 4, 12, 14, 5, 3 };
					break;
				case 'X':
					// Upper- and lower-case X use the same four diagonals crossing at the centre.
					segments = new int[] { 7, 14, 9, 12 };
					break;
				case 'Y':
					segments = new int[] { 7, 9, 13 };
					break;
				case 'Z':
					segments = new int[] { 1, 9, 12, 6 };
					break;
				case '[':
					segments = new int[] { 11 };
					break;
				case '\\':
					segments = new int[] { 7, 14 };
					break;
				case ']':
					segments = new int[] { 11 };
					break;
				case '^':
					segments = new int[] { 11 };
					break;
				case '_':
					segments = new int[] { 11 };
					break;
				case '`':
					segments = new int[] { 11 };
					break;
				case 'a':
					segments = new int[] { 4, 10, 14, 6 };
					break;
				case 'b':
					segments = new int[] { 2, 4, 10, 14, 6 };
					break;
				case 'c':
					segments = new int[] { 10, 11, 4, 6 };
					break;
				case 'd':
					segments = new int[] { 3, 11, 12, 6, 5 };
					break;
				case 'e':
					segments = new int[] { 4, 10, 12, 6 };
					break;
				case 'f':
					segments = new int[] { 1, 2, 4, 10 };
					break;
				case 'g':
					segments = new int[] { 1, 2, 10, 9, 4, 6 };
					break;
				case 'h':
					segments = new int[] { 2, 10, 11, 4, 5 };
					break;
				case 'i':
					segments = new int[] { 13 };
					break;
				case 'j':
					segments = new int[] { 3, 5, 6 };
					break;
				case 'k':
					segments = new int[] { 8, 13, 11, 14 };
					break;
				case 'l':
					segments = new int[] { 8, 13 };
					break;
				case 'm':
					segments = new int[] { 4, 10, 13, 11, 5 };
					break;
				case 'n':
					segments = new int[] { 4, 10, 11, 5 };
					break;
				case 'o':
					segments = new int[] { 4, 10, 11, 5, 6 };
					break;
				case 'p':
					segments = new int[] { 1, 2, 9, 10, 4 };
					break;
				case 'q':
					segments = new int[] { 1, 2, 10, 11, 3, 5 };
					break;
				case 'r':
					segments = new int[] { 4, 10 };
					break;
				case 's':
					segments = new int[] { 11, 14, 6 };
					break;
				case 't':
					segments = new int[] { 8, 10, 11, 13 };
					break;
				case 'u':
					segments = new int[] { 4, 6, 5 };
					break;
				case 'v':
					segments = new int[] { 4, 12 };
					break;
				case 'w':
					segments = new int[] { 4, 12, 14, 5 };
					break;
				case 'x':
					segments = new int[] { 7, 14, 9, 12 };
					break;
				case 'y':
					segments = new int[] { 7, 8, 13 };
					break;
				case 'z':
					segments = new int[] { 10, 12, 6 };
					break;
				default:
					// Unlisted characters, including non-ASCII ones, fall through to this single
					// segment.
					segments = new int[] { 11 };
					break;
			}

			// Draw all lines
			for (int index = 1; index <= 14; index++) SegmentDraw(drawingContext, rect, DimmedBrush, index);
			
			// Draw the individual segments
			drawingContext.PushOpacity(LedOpacity);
			try {
				// The order of numbers within a list does not change the result, since each index
				// draws its own line with the same pen settings.
				foreach (int index in segments) SegmentDraw(drawingContext, rect, Foreground, index);
			}
			finally {
				// Popping here balances the PushOpacity above, leaving the context's opacity stack
				// as the caller passed it.
				drawingContext.Pop();
			}
		}
	}
}

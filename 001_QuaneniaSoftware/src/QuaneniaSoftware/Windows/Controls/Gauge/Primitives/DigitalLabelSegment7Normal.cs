/*
 * Draws one character as a seven-segment display cell in WPF, using only the cell's Rect for
 * geometry. DrawCharacter maps the character to a list of segment numbers. It first paints all
 * seven segments with DimmedBrush so that unlit segments stay faintly visible, then repaints the
 * chosen ones with Foreground under LedOpacity. Dot, colon and plus skip the segment grid and are
 * drawn by their own helpers, which push and pop LedOpacity themselves. The CODE_ANALYSIS symbol
 * is defined so that the SuppressMessage attributes on DrawCharacter take effect, because that
 * attribute is conditional on the symbol.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	// ====================================================
	/// <summary>
	/// Represents a digital segment display that looks like an LCD or LED label with 7 segments.
	/// </summary>
	internal class DigitalLabelSegment7Normal : DigitalLabelBase {
		#region Methods

        /// <summary>
        /// Segments are numbered 1 top, 2 upper-left, 3 upper-right, 4 lower-left, 5 lower-right, 6
        /// bottom and 7 middle. Stroke thickness is one twenty-first of the cell height, so a
        /// 42-high cell gets 2-unit strokes, and segment 1 runs from Left+3 to Right-3 at Top+1.
        /// </summary>
        private static void DrawElement(DrawingContext drawingContext, Rect element, Brush brush, int segmentNumber) {
            // Vertical segments stop one stroke short of this line on each side, which leaves room
            // for the middle bar (segment 7) to sit between them.
            double middleY = element.Top + element.Height / 2;
            double strokeSize = element.Height / 21;
            Pen pen = new Pen();
            pen.Brush = brush;
            // Triangle caps stick out half a stroke past each endpoint. The 1.5-stroke end insets
            // below leave room for those tips, so neighbouring segments taper towards each other
            // instead of overlapping.
            pen.EndLineCap = PenLineCap.Triangle;
            pen.StartLineCap = PenLineCap.Triangle;
            pen.Thickness = strokeSize;
            Point start = new Point(0,0);
            Point stop = new Point(0,0);
	        // The half-stroke offsets keep the whole stroke width inside the cell edges. A segment
	        // number outside 1 to 7 matches no case, so both points stay at (0,0) and a
	        // zero-length line is drawn at the origin.
	        switch (segmentNumber) {
                case 1:
                    start.X = element.Left + strokeSize * 1.5;
                    start.Y = element.Top + strokeSize * 0.5;
                    stop.X = element.Right - strokeSize * 1.5;
                    stop.Y = start.Y;
                    break;
                case 2:
                    start.X = element.Left + strokeSize * 0.5;
                    start.Y = element.Top + strokeSize * 1.5;
                    stop.X = start.X;
                    stop.Y = middleY - strokeSize;
                    break;
                case 3:
                    start.X = element.Right - strokeSize * 0.5;
                    start.Y = element.Top + strokeSize * 1.5;
                    stop.X = start.X;
                    stop.Y = middleY - strokeSize;
                    break;
                case 4:
                    start.X = element.Left + strokeSize * 0.5;
                    start.Y = middleY + strokeSize;
                    stop.X = start.X;
                    stop.Y = element.Bottom - strokeSize * 1.5;
                    break;
                case 5:
                    start.X = element.Right - strokeSize * 0.5;
                    start.Y = middleY + strokeSize;
                    stop.X = start.X;
                    stop.Y = element.Bottom - strokeSize * 1.5;
                    break;
                case 6:
                    start.X = element.Left + strokeSize * 1.5;
                    start.Y = element.Bottom - strokeSize * 0.5;
                    stop.X = element.Right - strokeSize * 1.5;
                    stop.Y = start.Y;
                    break;
                case 7:
                    start.X = element.Left + strokeSize * 1.5;
                    start.Y = middleY;
                    stop.X = element.Right - strokeSize * 1.5;
                    stop.Y = start.Y;
                    break;
            }
	        drawingContext.DrawLine(pen, start, stop);
        }
		
		/// <summary>
		/// Returns a value indicating if the value represents punctuation.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns>
		/// True if the value is punctuation; otherwise, false.
		/// </returns>
		protected override bool IsDotOrColon(Char value) {
			// The comparison is exact, so these two characters are the only ones that return true.
			return ((value == '.') || (value == ':'));
		}
		
		/// <summary>
		/// Draws the specified value.
		/// </summary>
		/// <param name="drawingContext">An instance of <see cref="DrawingContext"/> used to draw the value.</param>
		/// <param name="bounds">A <see cref="Rect"/> representing the bounds in which to draw.</param>
		/// <param name="value">The value to draw.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void DrawCharacter(DrawingContext drawingContext, Rect bounds, char value) {
			// Each pattern lists the segments to light, and their order does not matter because
			// each segment is drawn on its own. For example, '4' gives {2, 7, 3, 5}: upper-left,
			// middle, upper-right and lower-right.
			int[] pattern;
			switch (value) {
				case '0':
					pattern = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					pattern = new int[] { 3, 5 };
					break;
				case '2':
					pattern = new int[] { 1, 3, 7, 4, 6 };
					break;
				case '3':
					pattern = new int[] { 1, 3, 7, 5, 6 };
					break;
				case '4':
					pattern = new int[] { 2, 7, 3, 5 };
					break;
				case '5':
					pattern = new int[] { 1, 2, 7, 5, 6 };
					break;
				case '6':
					pattern = new int[] { 1, 2, 7, 4, 5, 6 };
					break;
				case '7':
					pattern = new int[] { 1, 3, 5 };
					break;
				case '8':
					pattern = new int[] { 1, 2, 3, 4, 5, 6, 7 };
					break;
				case '9':
					pattern = new int[] { 1, 2, 3, 7, 5, 6 };
					break;
				case '.':
                    // The dot, plus and colon cases return before the dimmed pass, so their cells
                    // show only the symbol, with no unlit segment outlines behind it.
                    DrawDot(drawingContext, bounds);
                    return;
				case '-':
					pattern = new int[] { 7 };
					break;
				case '+':
					DrawPlus(drawingContext, bounds);
					return;
				case ':':
					DrawColon(drawingContext, bounds);
					return;
				case ' ':
					// With an empty pattern the lit pass draws nothing, so a space shows only the
					// seven dimmed segments.
					pattern = new int[] {  };
					break;
				case 'A':
				case 'a':
					pattern = new int[] { 1, 2, 3, 4, 5, 7 };
					break;
				case 'B':
				case 'b':
					pattern = new int[] { 2, 4, 6, 5, 7 };
					break;
				case 'C':
					pattern = new int[] { 1, 2, 4, 6 };
					break;
				case 'c':
					pattern = new int[] { 7, 4, 6 };
					break;
				case 'D':
				case 'd':
					pattern = new int[] { 3, 5, 6, 4, 7 };
					break;
				case 'E':
				case 'e':
					pattern = new int[] { 1, 2, 4, 6, 7 };
					break;
				case 'F':
				case 'f':
					pattern = new int[] { 1, 2, 4, 7 };
					break;
				case 'G':
				case 'g':
					pattern = new int[] { 1, 2, 4, 6, 5 };
					break;
				case 'H':
					pattern = new int[] { 2, 4, 3, 5, 7 };
					break;
				case 'h':
					pattern = new int[] { 2, 4, 5, 7 };
					break;
				case 'I':
					pattern = new int[] { 3, 5 };
					break;
				case 'i':
					pattern = new int[] { 5 };
					break;
				case 'J':
				case 'j':
					pattern = new int[] { 3, 5, 6, 4 };
					break;
				case 'K':
				case 'k':
					pattern = new int[] { 2, 4, 7, 6 };
					break;
				case 'l':
					pattern = new int[] { 2, 4 };
					break;
				case 'L':
					pattern = new int[] { 2, 4, 6 };
					break;
				case 'M':
				case 'm':
					pattern = new int[] { 1, 2, 4, 3, 5 };
					break;
				case 'N':
				case 'n':
					pattern = new int[] { 4, 7, 5 };
					break;
				case 'o':
					pattern = new int[] { 4, 5, 6, 7 };
					break;
				case 'O':
					// Some letters share a pattern with a digit: 'O' matches '0' and 'S' matches
					// '5', so these pairs cannot be told apart on screen.
					pattern = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'P':
				case 'p':
					pattern = new int[] { 1, 2, 4, 7, 3 };
					break;
				case 'Q':
				case 'q':
					pattern = new int[] { 1, 2, 7, 3, 5 };
					break;
				case 'R':
				case 'r':
					pattern = new int[] { 7, 4 };
					break;
				case 'S':
				case 's':
					pattern = new int[] { 1, 2, 7, 5, 6 };
					break;
				case 'T':
					pattern = new int[] { 1, 3, 5 };
					break;
				case 't':
					pattern = new int[] { 3, 5, 7 };
					break;
				case 'U':
				case 'u':
					pattern = new int[] { 4, 6, 5, 2, 3 };
					break;
				case 'V':
				case 'v':
					pattern = new int[] { 4, 6, 5 };
					break;
				case 'W':
				case 'w':
					pattern = new int[] { 4, 6, 5 };
					break;
				case 'X':
				case 'x':
					pattern = new int[] { 4, 6, 5 };
					break;
				case 'Y':
				case 'y':
					pattern = new int[] { 2, 7, 3, 5, 6 };
					break;
				case 'Z':
				case 'z':
					pattern = new int[] { 1, 3, 7, 4, 6 };
					break;
				default:
					// Any character without a case renders like '-', as the middle bar alone.
					pattern = new int[] { 7 };
					break;
			}

			// The dimmed pass is drawn at full opacity, without a push. Lit segments are then
			// drawn over it at LedOpacity, so with an opacity below 1 the dimmed stroke shows
			// through the lit one.
			for (int element = 1; element <= 7; element++)
				DrawElement(drawingContext, bounds, this.DimmedBrush, element);

			// The pushed opacity applies only to drawing done before the matching Pop.
			drawingContext.PushOpacity(this.LedOpacity);
			try {
				foreach (int element in pattern)
					DrawElement(drawingContext, bounds, this.Foreground, element);
			}
			finally {
				// Popping in finally keeps the context's push/pop stack balanced even if a draw
				// call throws, so later characters drawn on the same context are not affected by
				// this opacity.
				drawingContext.Pop();
			}
		}

		/// <summary>
		/// Draws a dot.
		/// </summary>
		/// <param name="drawingContext">An instance of <see cref="DrawingContext"/> used to draw the value.</param>
		/// <param name="bounds">A <see cref="Rect"/> representing the bounds in which to draw.</param>
		private void DrawDot(DrawingContext drawingContext, Rect bounds) {
			// The dot's diameter is 60% of the cell width, with a 20% margin on each side, and it
			// rests on the bottom edge. For a width of 10, the diameter is 6, the circle starts at
			// Left+2, and its top is at Bottom-6. Its size follows the width, not the height.
			double size = bounds.Width * 0.6;
			double left = bounds.Left + bounds.Width * 0.2;
			drawingContext.PushOpacity(this.LedOpacity);
			try {
				Geometry geometry = new EllipseGeometry(new Rect(left, bounds.Bottom - size, size, size));
				drawingContext.DrawGeometry(this.Foreground, null, geometry);
			}
			finally {
				drawingContext.Pop();
			}
		}

		/// <summary>
		/// Draws a colon.
		/// </summary>
		/// <param name="drawingContext">An instance of <see cref="DrawingContext"/> used to draw the value.</param>
		/// <param name="bounds">A <see cref="Rect"/> representing the bounds in which to draw.</param>
		private void DrawColon(DrawingContext drawingContext, Rect bounds) {
			// Each colon dot is 60% of the width across, like the single dot, and the two are
			// centred at one quarter and three quarters of the height. For a 10 by 40 cell, size
			// is 6, the centres are at Top+10 and Top+30, and the bounding rects start at Top+7
			// and Top+27.
			double size = bounds.Width * 0.6;
			double left = bounds.Left + bounds.Width * 0.2;
			drawingContext.PushOpacity(this.LedOpacity);
			try {
				Geometry geometry = new EllipseGeometry(new Rect(left, bounds.Top + bounds.Height / 4 - size / 2, size, size));
				drawingContext.DrawGeometry(this.Foreground, null, geometry);
				geometry = new EllipseGeometry(new Rect(left, bounds.Top + bounds.Height * 0.75 - size / 2, size, size));
				drawingContext.DrawGeometry(this.Foreground, null, geometry);
			}
			finally {
				drawingContext.Pop();
			}
		}

		/// <summary>
		/// Draws a plus sign.
		/// </summary>
		/// <param name="drawingContext">An instance of <see cref="DrawingContext"/> used to draw the value.</param>
		/// <param name="bounds">A <see cref="Rect"/> representing the bounds in which to draw.</param>
		private void DrawPlus(DrawingContext drawingContext, Rect bounds) {
            // The plus is four separate arms meeting at the cell centre. Each arm stops one stroke
            // short of the centre, using the same gap-and-inset scheme as the segments.
            double middleX = (bounds.Left + bounds.Right) / 2;
            double middleY = (bounds.Top + bounds.Bottom) / 2;
            // The stroke comes from the height, as in DrawElement, so the plus matches the digit
            // strokes in a cell of the same height. The horizontal arm insets also use this
            // height-based stroke, even though the arms run along the width.
            double strokeSize = bounds.Height/21;
            Pen pen = new Pen();
            pen.Brush = this.Foreground;
            pen.EndLineCap = PenLineCap.Triangle;
            pen.StartLineCap = PenLineCap.Triangle;
            pen.Thickness = strokeSize;
            Point start = new Point(0,0);
            Point stop = new Point(0,0);
            
            // This one push covers all four arms and is balanced by the Pop after the last
            // DrawLine.
            drawingContext.PushOpacity(this.LedOpacity);
            start.X = middleX;
            start.Y = bounds.Top + strokeSize * 1.5;
            stop.X = middleX;
            stop.Y = middleY - strokeSize;
	        drawingContext.DrawLine(pen, start, stop);	
            start.X = middleX;
            start.Y = middleY + strokeSize;
            stop.X = middleX;
            stop.Y = bounds.Bottom - strokeSize * 1.5;
	        drawingContext.DrawLine(pen, start, stop);			
            // The left arm runs from 1.5 strokes inside the left edge to one stroke before the
            // centre; the right arm mirrors it.
            start.X = bounds.Left + strokeSize * 1.5;
            start.Y = middleY;
            stop.X = middleX - strokeSize;
            stop.Y = middleY;
	        drawingContext.DrawLine(pen, start, stop);				
            start.X = middleX + strokeSize;
            start.Y = middleY;
            stop.X = bounds.Right - strokeSize * 1.5;
            stop.Y = middleY;
	        drawingContext.DrawLine(pen, start, stop);			
            drawingContext.Pop();
        }
		#endregion
	}

}

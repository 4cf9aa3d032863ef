/*
 * Renders one character cell of a digital label by filling polygon outlines built from the cell's
 * Rect. DrawCharacter maps a character to a list of segment numbers. It paints the seven basic
 * segments with DimmedBrush as an unlit background, then repaints the chosen segments with
 * Foreground under the LedOpacity opacity. DrawSegment turns each number into one closed
 * PathFigure on a grid of thirds of 80% of the cell width and sixths of its height; numbers 8 to
 * 21 add diagonals, centre bars and the small rings of '%'. Dots and colons skip the segment path
 * and draw circles instead, matching what IsDotOrColon reports.
 */
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents a 7 segment digital label with trapezoid style segments.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	internal class DigitalLabelSegment7Trapezoid : DigitalLabelBase
	{
		/// <summary>
		/// Draws the segment with the specified number.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="bounds">The bounds.</param>
		/// <param name="foreground">The foreground.</param>
		/// <param name="segmentNumber">The segment number.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		private static void DrawSegment(DrawingContext drawingContext, Rect bounds, Brush foreground, int segmentNumber)
		{
			// The glyph width is 80% of the cell width, and every horizontal position below is a
			// fraction of h, so the figure scales with the cell. For a 100 by 60 cell at the
			// origin, h is 80 and v is 60; the examples below use these numbers.
			double h = (bounds.Width * 0.8);
			double v = bounds.Height;
			// x1 indents the glyph by 10% of h, which is 8% of the cell width, so the glyph runs
			// from Left + 0.08·Width to Left + 0.88·Width; for the 100-wide cell that is 8 to 88.
			double x1 = bounds.Left + (h * 0.1);
			double y1 = bounds.Top;
			// gap shortens each end of the horizontal segments 1, 6 and 7 so they stay clear of
			// the vertical segments; it is 1.25 for a 100-wide cell.
			double gap = bounds.Width * 0.0125;

			// Stays null for any segment number outside 1 to 21, and then nothing is drawn.
			PathFigure pathFigure = null;
			switch (segmentNumber)
			{
				// The outer edge spans the full glyph width at the top and the inner edge spans
				// only the middle third at v/6, which gives the trapezoid. For the 100 by 60 cell
				// the corners are (9.25, 0), (86.75, 0), (60.08, 10) and (35.92, 10).
				case 1:						// Top
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + gap, y1);
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3) + (1 * h / 3), y1), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3), y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + gap + (1 * h / 3), y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Fills the left third of the glyph. Its sloped top edge lines up with the slanted
				// end of segment 1, and it narrows to a point at x1 + h/6 on the centre line v/2,
				// where segment 4 starts and segment 7 ends.
				case 2:						// Upper-left
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1, y1);
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h / 3), y1 + (v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h / 2 / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + (2 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Mirror of segment 2 in the right third: its inner edge sits at 2h/3 and its
				// point at x1 + 5h/6 on v/2, which is where segment 5 starts.
				case 3:						// Upper-right
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (2 * h / 3), y1 + (v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3) + (h / 3), y1), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3) + (h / 3), y1 + (2 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3) + (h / 2 / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Left third of the lower half, running from the shared point at v/2 down to the
				// glyph's bottom-left corner (x1, y1 + v), where its slope meets segment 6.
				case 4:						// Lower-left
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (1 * h / 2 / 3), y1 + (3 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1 * h / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1 * h / 3), y1 + (5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + v), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Mirror of segment 4 in the right third, ending at the bottom-right corner of the
				// glyph.
				case 5:						// Lower-right
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (2 * h / 3) + (1 * h / 2 / 3), y1 + (3 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3) + (1 * h / 3), y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3) + (1 * h / 3), y1 + v), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3), y1 + (5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Upside-down form of segment 1: the inner edge is the middle third at 5v/6, the
				// outer edge is the full width at the bottom, and gap shortens each end.
				case 6:						// Bottom
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + gap + (h / 3), y1 + (5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3), y1 + (5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3) + (h / 3), y1 + v), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + gap, y1 + v), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// A hexagon across the middle third between 2.5v/6 and 3.5v/6. Its pointed ends at
				// x1 + h/6 and x1 + 5h/6 fit between the points of segments 2/4 and 3/5, and gap
				// keeps its tips off them.
				case 7:						// Middle
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 - gap + (2 * h / 3) + (1 * h / 2 / 3), y1 + (3 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + gap + (1 * h / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + gap + (1 * h / 2 / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + gap + (1 * h / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 - gap + (2 * h / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Slanted band from the top-right corner to the bottom-left corner, made of two
				// halves that meet at the centre point (x1 + h/2, v/2), which the outline passes
				// through twice. It is lit for '/', 'x', '*' and as the stroke of '%'.
				case 8:						// Diagonal (bottom-left to top-right)
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (1.5 * h / 3), y1 + (2 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2.5 * h / 3), y1), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (3 * h / 3), y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.5 * h / 3), y1 + v), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + (5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Mirror of segment 8 about the vertical centre line. The upper half runs from the
				// top-left corner and the lower half to the bottom-right corner, and they touch at
				// (x1 + h/2, v/2). It is lit for '\\', 'x' and '*'.
				case 9:						// Diagonal (top-left to bottom-right)
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (1 * h / 3), y1 + (3 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + 0 * h / 3, y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.5 * h / 3), y1 + 0 * v / 6), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (2 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (3 * h / 3), y1 + (5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (2.5 * h / 3), y1 + (6 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 10:					// Center vertical bar
					// x and x2 are x1 + 7h/12 and x1 + 5h/12, which makes a bar h/6 wide centred
					// on x1 + h/2; for h = 80 and x1 = 8 they are 54.67 and 41.33 around the
					// centre 48.
					double x = x1 + (h * 3.5 * 0.5 / 3);
					double x2 = x1 + (h * 2.5 * 0.5 / 3);
					pathFigure = new PathFigure();
					// The bar runs the full height in two halves whose inner ends taper from v/3
					// and 2v/3 down to the single centre point (x1 + h/2, v/2), which the outline
					// visits twice.
					pathFigure.StartPoint = new Point(x, y1 + (2 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x, y1), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x2, y1), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x2, y1 + (2 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x2, y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x2, y1 + (6 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x, y1 + (6 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x, y1 + (4 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// A full-width bar from x1 to x1 + h between 2.5v/6 and 3.5v/6, pinched to the
				// centre point (x1 + h/2, v/2) so that it forms two tapered halves. Together with
				// segment 10 it makes '+'.
				case 11:					// Center horizontal bar
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (h * 1 / 3), y1 + (2.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 1 / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 12:					// Upper horizontal bar
					// hGap is v/8. Segment 12 is segment 11 moved up by hGap and segment 13 is the
					// same shape moved down. For v = 60, hGap is 7.5: the upper bar spans 17.5 to
					// 27.5 and the lower one 32.5 to 42.5, leaving 5 between them.
					double hGap = v * 0.75 / 6;

					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (h * 1 / 3), y1 - hGap + (2.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 - hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 - hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 1 / 3), y1 - hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 - hGap + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 - hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 - hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 - hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 - hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 - hGap + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 13:					// Lower horizontal bar
					// hGap is declared in the section for case 12 because all switch sections
					// share one scope. It must be assigned again here because case 13 is reached
					// without running case 12.
					hGap = v * 0.75 / 6;

					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (h * 1 / 3), y1 + hGap + (2.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1, y1 + hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 1 / 3), y1 + hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + hGap + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 + hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 + hGap + (3.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 3 / 3), y1 + hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (h * 2 / 3), y1 + hGap + (2.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h / 3), y1 + hGap + (3.0 * v / 6)), true));

					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				// Cases 14 to 21 build two small rings of four pieces each, which form the circles
				// of '%'. This piece is the top edge of the upper ring: a flat hexagon from x1 +
				// h/8 to x1 + 7h/24, between v/12 and v/6.
				case 14:					// Percent part (top-left)
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (0.5 * h / 3), y1 + (0.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h * 0.5 / 3), y1 + (0.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.75 * h * 0.5 / 3), y1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h * 0.5 / 3), y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.5 * h / 3), y1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.75 * h * 0.5 / 3), y1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 15:					// Percent part (left)
					// h1 and v1 shift a shared small shape. Both are zero here, so this piece is
					// the left side of the upper ring: a vertical hexagon from x1 + h/12 to x1 +
					// h/6 and from v/8 to 1.75v/6.
					double h1 = h * 0 * 0.5 / 3;
					double v1 = v * 0 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (1.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 16:					// Percent part (right)
					// The same shape as segment 15 moved right by h/6, forming the right side of
					// the upper ring from x1 + h/4 to x1 + h/3.
					h1 = h * 1 * 0.5 / 3;
					v1 = v * 0 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (1.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 17:					// Percent part (upper bottom)
					// The same shape as segment 14 moved down by v/6, closing the bottom of the
					// upper ring; this case does not use h1.
					v1 = v * 1 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + (0.5 * h / 3), y1 + v1 + (0.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h * 0.5 / 3), y1 + v1 + (0.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (1.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.5 * h / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 18:					// Percent part (lower top)
					// The lower ring reuses the shapes of the upper ring shifted by h1 = 0.75h and
					// v1 = 3.5v/6. This piece is its top edge; for h = 80 and x1 = 8 it spans x 78
					// to 91.33, inside a 100-wide cell.
					h1 = (h) * 4.5 * 0.5 / 3;
					v1 = (v) * 3.5 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (0.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.5 * h * 0.5 / 3), y1 + v1 + (0.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 19:					// Percent part (lower left)
					// Left side of the lower ring: the shape of segment 15 shifted by the same h1
					// and v1 as segment 18.
					h1 = h * 4.5 * 0.5 / 3;
					v1 = v * 3.5 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (1.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 20:					// Percent part (lower right)
					// Right side of the lower ring: h1 is h/6 larger than for segment 19, the same
					// spacing as between segments 15 and 16.
					h1 = h * 5.5 * 0.5 / 3;
					v1 = v * 3.5 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h * 0.5 / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (1.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
				case 21:					// Percent part (lower bottom)
					// Bottom edge of the lower ring: the shape of segment 18 moved down a further
					// v/6.
					h1 = h * 4.5 * 0.5 / 3;
					v1 = v * 4.5 / 6;
					pathFigure = new PathFigure();
					pathFigure.StartPoint = new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (0.5 * v / 6));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.5 * h * 0.5 / 3), y1 + v1 + (0.5 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (1.5 * h * 0.5 / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.5 * h / 3), y1 + v1 + (1 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(new Point(x1 + h1 + (0.75 * h * 0.5 / 3), y1 + v1 + (0.75 * v / 6)), true));
					pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));
					pathFigure.IsClosed = true;
					break;
			}

			// Only segment numbers that matched a case get here. The figure is wrapped in a
			// geometry and filled with the given brush, with no outline pen.
			if (pathFigure != null)
			{
				PathGeometry pathGeometry = new PathGeometry();
				pathGeometry.Figures.Add(pathFigure);
				drawingContext.DrawGeometry(foreground, null, pathGeometry);
			}
		}

		/// <summary>
		/// Determines whether the specified character is a separator character.
		/// </summary>
		/// <param name="character">The character.</param>
		/// <returns>
		/// <c>true</c> if the specified character is a separator character; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsDotOrColon(char character)
		{
			// True for exactly the two characters that DrawCharacter draws as circles before
			// returning early.
			return ((character == '.') || (character == ':'));
		}

		/// <summary>
		/// Draws the specified char.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="bounds">The bounds.</param>
		/// <param name="character">The character.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		protected override void DrawCharacter(DrawingContext drawingContext, Rect bounds, char character)
		{
			// Every switch section either assigns this array or returns, so it is always assigned
			// when the loops below run.
			int[] segments;

			switch (character)
			{
				// In the arrays, 1 to 7 are top, upper-left, upper-right, lower-left, lower-right,
				// bottom and middle, as laid out in DrawSegment.
				case '0':
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case '1':
					segments = new int[] { 3, 5 };
					break;
				case '2':
					segments = new int[] { 1, 3, 7, 4, 6 };
					break;
				case '3':
					segments = new int[] { 1, 3, 7, 5, 6 };
					break;
				case '4':
					segments = new int[] { 2, 7, 3, 5 };
					break;
				case '5':
					segments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case '6':
					segments = new int[] { 1, 2, 7, 4, 5, 6 };
					break;
				case '7':
					segments = new int[] { 1, 3, 5 };
					break;
				case '8':
					segments = new int[] { 1, 2, 3, 4, 5, 6, 7 };
					break;
				case '9':
					segments = new int[] { 1, 2, 3, 7, 5, 6 };
					break;
				// Upper and lower case share a pattern where two case labels are stacked; letters
				// with a label of their own, such as 'c' and 'C', get different patterns.
				case 'A':
				case 'a':
					segments = new int[] { 1, 2, 3, 4, 5, 7 };
					break;
				case 'b':
				case 'B':
					segments = new int[] { 2, 4, 6, 5, 7 };
					break;
				case 'c':
					segments = new int[] { 7, 4, 6 };
					break;
				case 'C':
					segments = new int[] { 1, 2, 4, 6 };
					break;
				case 'd':
				case 'D':
					segments = new int[] { 3, 5, 6, 4, 7 };
					break;
				case 'e':
				case 'E':
					segments = new int[] { 1, 2, 4, 6, 7 };
					break;
				case 'f':
				case 'F':
					segments = new int[] { 1, 2, 4, 7 };
					break;
				case 'g':
				case 'G':
					segments = new int[] { 1, 2, 4, 6, 5 };
					break;
				case 'h':
					segments = new int[] { 2, 4, 5, 7 };
					break;
				case 'H':
					segments = new int[] { 2, 4, 3, 5, 7 };
					break;
				case 'i':
					segments = new int[] { 5 };
					break;
				case 'I':
					segments = new int[] { 3, 5 };
					break;
				case 'j':
				case 'J':
					segments = new int[] { 3, 5, 6, 4 };
					break;
				case 'k':
				case 'K':
					segments = new int[] { 2, 4, 7, 6 };
					break;
				case 'l':
					segments = new int[] { 2, 4 };
					break;
				case 'L':
					segments = new int[] { 2, 4, 6 };
					break;
				case 'm':
				case 'M':
					segments = new int[] { 1, 2, 4, 3, 5 };
					break;
				case 'n':
				case 'N':
					segments = new int[] { 4, 7, 5 };
					break;
				case 'o':
					segments = new int[] { 4, 5, 6, 7 };
					break;
				case 'O':
					segments = new int[] { 1, 2, 4, 6, 3, 5 };
					break;
				case 'p':
				case 'P':
					segments = new int[] { 1, 2, 4, 7, 3 };
					break;
				case 'q':
				case 'Q':
					segments = new int[] { 1, 2, 7, 3, 5 };
					break;
				case 'r':
				case 'R':
					segments = new int[] { 7, 4 };
					break;
				case 's':
				case 'S':
					segments = new int[] { 1, 2, 7, 5, 6 };
					break;
				case 't':
					segments = new int[] { 3, 5, 7 };
					break;
				case 'T':
					segments = new int[] { 1, 3, 5 };
					break;
				case 'u':
				case 'U':
					segments = new int[] { 4, 6, 5, 2, 3 };
					break;
				case 'v':
				case 'V':
					segments = new int[] { 4, 6, 5 };
					break;
				case 'w':
				case 'W':
					segments = new int[] { 4, 6, 5 };
					break;
				case 'x':
				case 'X':
					segments = new int[] { 8, 9 };
					break;
				case 'y':
				case 'Y':
					segments = new int[] { 2, 7, 3, 5, 6 };
					break;
				case 'z':
				case 'Z':
					segments = new int[] { 1, 3, 7, 4, 6 };
					break;
				// An empty list lights no segments, so a space shows only the dimmed set.
				case ' ':
					segments = new int[] { };
					break;
				// '%' combines diagonal 8 with both four-piece rings. None of the numbers 8 to 21
				// is in the dimmed pass below, so these pieces appear only when lit.
				case '%':
					segments = new int[] { 8, 14, 15, 16, 17, 18, 19, 20, 21 };
					break;
				case '/':
					segments = new int[] { 8 };
					break;
				case '\\':
					segments = new int[] { 9 };
					break;
				// '+' lays the centre vertical bar over the centre horizontal bar; the two meet at
				// (x1 + h/2, v/2).
				case '+':
					segments = new int[] { 10, 11 };
					break;
				case '-':
					segments = new int[] { 11 };
					break;
				case '*':
					segments = new int[] { 8, 9 };
					break;
				// '=' uses the two shifted copies of the centre bar, not segment 11 itself.
				case '=':
					segments = new int[] { 12, 13 };
					break;
				case '.':
					// The dot is a circle 60% of the cell width across, centred horizontally with
					// a 20% margin on each side, and resting on the cell's bottom. A 10-wide cell
					// at Left 0 gives a 6-wide circle from x 2 to 8.
					double size = (bounds.Width * 0.6);
					double left = bounds.Left + (bounds.Width * 0.2);

					// Pop runs in finally, so the opacity push stays balanced even if drawing
					// throws.
					drawingContext.PushOpacity(LedOpacity);
					try
					{
						var dot = new System.Windows.Media.EllipseGeometry(new Rect(left, bounds.Bottom - size, size, size));
						drawingContext.DrawGeometry(Foreground, null, dot);
					}
					finally
					{
						drawingContext.Pop();
					}
					// Returning here skips the dimmed segment pass, so a dot cell shows no unlit
					// segments.
					return;
				case ':':
					// size and left are declared in the '.' section and reused here because all
					// sections share one scope. They are assigned again because ':' is reached
					// without running that section.
					size = (bounds.Width * 0.6);
					left = bounds.Left + (bounds.Width * 0.2);

					drawingContext.PushOpacity(LedOpacity);
					try
					{
						// The two dots are centred at one quarter and three quarters of the cell
						// height. The size/2 offset turns each centre into the top of its bounding
						// square.
						var dot = new System.Windows.Media.EllipseGeometry(new Rect(left, bounds.Top + (bounds.Height / 4) - (size / 2), size, size));
						drawingContext.DrawGeometry(Foreground, null, dot);

						dot = new System.Windows.Media.EllipseGeometry(new Rect(left, bounds.Top + (bounds.Height * 0.75) - (size / 2), size, size));
						drawingContext.DrawGeometry(Foreground, null, dot);
					}
					finally
					{
						drawingContext.Pop();
					}
					// Returns before the segment loops, so a colon cell also shows no dimmed
					// segments.
					return;
				default:
					// Any character without its own case lights only the middle segment 7. That
					// differs from '-', which uses the wider centre bar 11.
					segments = new int[] { 7 };
					break;
			}

			// All seven basic segments are painted first with DimmedBrush as the unlit background,
			// and the lit ones are then painted over them. This pass runs before the opacity push,
			// so LedOpacity does not apply to it.
			for (int segmentNumber = 1; segmentNumber <= 7; segmentNumber++)
				DrawSegment(drawingContext, bounds, DimmedBrush, segmentNumber);

			// LedOpacity applies to every lit segment of this character. It is popped in finally,
			// so later drawing in the same context is unaffected even if a segment call throws.
			drawingContext.PushOpacity(LedOpacity);
			try
			{
				// Segment numbers come straight from the array chosen above; a number that
				// DrawSegment has no case for draws nothing.
				foreach (int segmentNumber in segments)
					DrawSegment(drawingContext, bounds, Foreground, segmentNumber);
			}
			finally
			{
				drawingContext.Pop();
			}
		}
	}
}

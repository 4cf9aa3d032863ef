/*
 * Renders one character of a digital label as a 5-by-7 dot matrix, using a static table of seven
 * row bitmasks per supported character. DrawCharacter splits the character cell into grid
 * positions, first paints every position with the dimmed brush, then paints the positions whose
 * bit is set with the foreground brush under the LED opacity. A dot or colon instead gets a single
 * column of lit dots and no dimmed grid. DrawDot shrinks each position and draws it as an ellipse
 * or rectangle, according to the shape chosen at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// Represents a digital display whose characters are lit dots on a grid of 5 by 7.
	/// </summary>
	internal class DigitalLabelDotMatrix5by7 : DigitalLabelBase {

		// Seven rows per character, top to bottom; bit 4 is the left column.
		private static readonly Dictionary<char, byte[]> Font = new Dictionary<char, byte[]> {
			{ '0', new byte[] { 0x0E, 0x11, 0x13, 0x15, 0x19, 0x11, 0x0E } },
			{ '1', new byte[] { 0x04, 0x0C, 0x04, 0x04, 0x04, 0x04, 0x0E } },
			{ '2', new byte[] { 0x0E, 0x11, 0x01, 0x02, 0x04, 0x08, 0x1F } },
			{ '3', new byte[] { 0x1F, 0x02, 0x04, 0x02, 0x01, 0x11, 0x0E } },
			{ '4', new byte[] { 0x02, 0x06, 0x0A, 0x12, 0x1F, 0x02, 0x02 } },
			{ '5', new byte[] { 0x1F, 0x10, 0x1E, 0x01, 0x01, 0x11, 0x0E } },
			{ '6', new byte[] { 0x06, 0x08, 0x10, 0x1E, 0x11, 0x11, 0x0E } },
			{ '7', new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x08, 0x08 } },
			{ '8', new byte[] { 0x0E, 0x11, 0x11, 0x0E, 0x11, 0x11, 0x0E } },
			{ '9', new byte[] { 0x0E, 0x11, 0x11, 0x0F, 0x01, 0x02, 0x0C } },
			{ 'A', new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x1F, 0x11, 0x11 } },
			{ 'B', new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x11, 0x11, 0x1E } },
			{ 'C', new byte[] { 0x0E, 0x11, 0x10, 0x10, 0x10, 0x11, 0x0E } },
			{ 'D', new byte[] { 0x1C, 0x12, 0x11, 0x11, 0x11, 0x12, 0x1C } },
			{ 'E', new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x1F } },
			{ 'F', new byte[] { 0x1F, 0x10, 0x10, 0x1E, 0x10, 0x10, 0x10 } },
			{ 'G', new byte[] { 0x0E, 0x11, 0x10, 0x17, 0x11, 0x11, 0x0F } },
			{ 'H', new byte[] { 0x11, 0x11, 0x11, 0x1F, 0x11, 0x11, 0x11 } },
			{ 'I', new byte[] { 0x0E, 0x04, 0x04, 0x04, 0x04, 0x04, 0x0E } },
			{ 'J', new byte[] { 0x07, 0x02, 0x02, 0x02, 0x02, 0x12, 0x0C } },
			{ 'K', new byte[] { 0x11, 0x12, 0x14, 0x18, 0x14, 0x12, 0x11 } },
			{ 'L', new byte[] { 0x10, 0x10, 0x10, 0x10, 0x10, 0x10, 0x1F } },
			{ 'M', new byte[] { 0x11, 0x1B, 0x15, 0x15, 0x11, 0x11, 0x11 } },
			{ 'N', new byte[] { 0x11, 0x11, 0x19, 0x15, 0x13, 0x11, 0x11 } },
			{ 'O', new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E } },
			{ 'P', new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x10, 0x10, 0x10 } },
			{ 'Q', new byte[] { 0x0E, 0x11, 0x11, 0x11, 0x15, 0x12, 0x0D } },
			{ 'R', new byte[] { 0x1E, 0x11, 0x11, 0x1E, 0x14, 0x12, 0x11 } },
			{ 'S', new byte[] { 0x0F, 0x10, 0x10, 0x0E, 0x01, 0x01, 0x1E } },
			{ 'T', new byte[] { 0x1F, 0x04, 0x04, 0x04, 0x04, 0x04, 0x04 } },
			{ 'U', new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x11, 0x0E } },
			{ 'V', new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x0A, 0x04 } },
			{ 'W', new byte[] { 0x11, 0x11, 0x11, 0x15, 0x15, 0x15, 0x0A } },
			{ 'X', new byte[] { 0x11, 0x11, 0x0A, 0x04, 0x0A, 0x11, 0x11 } },
			{ 'Y', new byte[] { 0x11, 0x11, 0x11, 0x0A, 0x04, 0x04, 0x04 } },
			{ 'Z', new byte[] { 0x1F, 0x01, 0x02, 0x04, 0x08, 0x10, 0x1F } },
			{ ' ', new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 } },
			{ '-', new byte[] { 0x00, 0x00, 0x00, 0x1F, 0x00, 0x00, 0x00 } },
			{ '+', new byte[] { 0x00, 0x04, 0x04, 0x1F, 0x04, 0x04, 0x00 } },
			{ '/', new byte[] { 0x00, 0x01, 0x02, 0x04, 0x08, 0x10, 0x00 } },
			{ '%', new byte[] { 0x18, 0x19, 0x02, 0x04, 0x08, 0x13, 0x03 } },
			{ '=', new byte[] { 0x00, 0x00, 0x1F, 0x00, 0x1F, 0x00, 0x00 } },
		};

		/// <summary>
		/// Set only in the constructor; DrawDot draws ellipses when it is Ellipse and rectangles
		/// for any other value.
		/// </summary>
		private DotMatrixShapeType shapeType;

		/// <summary>
		/// Initializes a new instance of the <see cref="DigitalLabelDotMatrix5by7"/> class.
		/// </summary>
		/// <param name="shapeType">The shape of the dots.</param>
		public DigitalLabelDotMatrix5by7(DotMatrixShapeType shapeType) {
			this.shapeType = shapeType;
		}

		/// <summary>
		/// Returns whether the character is a dot or a colon.
		/// </summary>
		protected override bool IsDotOrColon(char value) {
			// Only these two characters take the narrow single-column path in DrawCharacter.
			return ((value == '.') || (value == ':'));
		}

		/// <summary>
		/// Draws the character as lit dots over the dimmed grid; a dot or colon is one column of lit dots in its narrow cell.
		/// </summary>
		protected override void DrawCharacter(DrawingContext drawingContext, Rect bounds, char value) {
			// Row height is a seventh of the cell and both paths use it; for example, a cell 70
			// high gives rows of 10.
			double pitchY = bounds.Height / 7d;
			if (this.IsDotOrColon(value)) {
				// The dot is square, limited by the smaller of cell width and row height, and
				// centred horizontally: width 20 and row height 10 give size 10 and a left offset
				// of 5.
				double size = Math.Min(bounds.Width, pitchY);
				double left = bounds.Left + (bounds.Width - size) / 2d;
				drawingContext.PushOpacity(this.LedOpacity);
				try {
					// A period lights only the bottom row (6); a colon lights rows 2 and 4, with
					// one empty row between them.
					foreach (int row in (value == '.') ? new int[] { 6 } : new int[] { 2, 4 })
						this.DrawDot(drawingContext, new Rect(left, bounds.Top + row * pitchY, size, pitchY), this.Foreground);
				}
				finally {
					// This Pop matches the PushOpacity above; the finally block keeps the opacity
					// from staying on the context for later drawing if drawing a dot throws.
					drawingContext.Pop();
				}
				// Returning here skips the grid code, so these characters get no dimmed dots.
				return;
			}

			byte[] rows;
			// The lookup uses the uppercase form of the character, so lowercase letters use the
			// uppercase patterns; any character missing from the table falls back to the '-'
			// pattern instead of throwing.
			if (!Font.TryGetValue(char.ToUpperInvariant(value), out rows))
				rows = Font['-'];

			// With a cell width of 50, each column is 10 wide.
			double pitchX = bounds.Width / 5d;
			// All 35 positions are painted dimmed first, so lit dots drawn afterwards cover them
			// and unlit ones stay visible as the background grid.
			for (int row = 0; row < 7; row++)
				for (int column = 0; column < 5; column++)
					this.DrawDot(drawingContext, new Rect(bounds.Left + column * pitchX, bounds.Top + row * pitchY, pitchX, pitchY), this.DimmedBrush);

			// Only the lit layer is drawn under the LED opacity; the dimmed grid keeps full
			// opacity.
			drawingContext.PushOpacity(this.LedOpacity);
			try {
				// The mask 0x10 >> column maps column 0 to bit 4 (0x10) and column 4 to bit 0
				// (0x01), so the highest of the five bits is the leftmost dot.
				for (int row = 0; row < 7; row++)
					for (int column = 0; column < 5; column++)
						if ((rows[row] & (0x10 >> column)) != 0)
							this.DrawDot(drawingContext, new Rect(bounds.Left + column * pitchX, bounds.Top + row * pitchY, pitchX, pitchY), this.Foreground);
			}
			finally {
				// This Pop is paired with PushOpacity in the same way as in the dot-or-colon path.
				drawingContext.Pop();
			}
		}

		/// <summary>
		/// Draws one dot inside its grid position, leaving a gap to its neighbours.
		/// </summary>
		private void DrawDot(DrawingContext drawingContext, Rect position, Brush brush) {
			// Each dot keeps a 10% margin on every side: a 10 by 10 position yields an 8 by 8 dot
			// offset by 1, which leaves a gap of 2 between neighbouring dots.
			Rect dot = new Rect(position.Left + position.Width * 0.1, position.Top + position.Height * 0.1, position.Width * 0.8, position.Height * 0.8);
			// The ellipse radii are half the dot's width and height, so non-square positions give
			// oval dots.
			if (this.shapeType == DotMatrixShapeType.Ellipse)
				drawingContext.DrawEllipse(brush, null, new Point(dot.Left + dot.Width / 2d, dot.Top + dot.Height / 2d), dot.Width / 2d, dot.Height / 2d);
			else
				drawingContext.DrawRectangle(brush, null, dot);
		}
	}
}

using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Media
{
	/// <summary>
	/// Creates two-colour linear gradient brushes.
	/// </summary>
	public static class LinearGradientBrushExtension
	{
		/// <summary>
		/// Creates a linear gradient brush from one colour to another in the given direction.
		/// </summary>
		/// <param name="start">The colour at offset 0.</param>
		/// <param name="end">The colour at <paramref name="endOffset"/>.</param>
		/// <param name="type">The direction of the gradient.</param>
		/// <param name="endOffset">The offset of the end colour.</param>
		/// <returns>The brush.</returns>
		public static LinearGradientBrush CreateBrush(Color start, Color end, LinearGradientType type, double endOffset = 1)
		{
			Point startPoint;
			Point endPoint;
			GradientSpreadMethod spread = GradientSpreadMethod.Pad;
			switch (type)
			{
				case LinearGradientType.BottomLeftToTopRight:
					startPoint = new Point(0, 1); endPoint = new Point(1, 0); break;
				case LinearGradientType.BottomRight:
					startPoint = new Point(0.5, 0.5); endPoint = new Point(1, 1); break;
				case LinearGradientType.BottomRightCornerToTopLeft:
				case LinearGradientType.BottomRightToTopLeft:
					startPoint = new Point(1, 1); endPoint = new Point(0, 0); break;
				case LinearGradientType.BottomToTop:
					startPoint = new Point(0.5, 1); endPoint = new Point(0.5, 0); break;
				case LinearGradientType.CenterHorizontalTopToBottom:
					startPoint = new Point(0.5, 0); endPoint = new Point(0.5, 0.5); spread = GradientSpreadMethod.Reflect; break;
				case LinearGradientType.CenterVerticalLeftToRight:
					startPoint = new Point(0, 0.5); endPoint = new Point(0.5, 0.5); spread = GradientSpreadMethod.Reflect; break;
				case LinearGradientType.DiagonalTopLeftToBottomRight:
				case LinearGradientType.TopLeftToBottomRight:
					startPoint = new Point(0, 0); endPoint = new Point(1, 1); break;
				case LinearGradientType.Horizontal:
					startPoint = new Point(0, 0.5); endPoint = new Point(1, 0.5); break;
				case LinearGradientType.Radial:
					startPoint = new Point(0.5, 0.5); endPoint = new Point(1, 0.5); spread = GradientSpreadMethod.Reflect; break;
				default:
					startPoint = new Point(0.5, 0); endPoint = new Point(0.5, 1); break;
			}

			LinearGradientBrush brush = new LinearGradientBrush();
			brush.StartPoint = startPoint;
			brush.EndPoint = endPoint;
			brush.SpreadMethod = spread;
			brush.GradientStops.Add(new GradientStop(start, 0));
			brush.GradientStops.Add(new GradientStop(end, endOffset));
			return brush;
		}
	}
}

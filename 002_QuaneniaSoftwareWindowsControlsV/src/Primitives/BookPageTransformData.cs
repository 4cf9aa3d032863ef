/*
 * Computes, from a pointer position and a BookPageFlipData, the geometry of a page folded back
 * from one corner: where the pointer may be, where the fold line meets the page edge, and the
 * transforms and clip shapes for three drawn surfaces. Calculate clamps the position against the
 * nearest spine and then the farthest spine. It takes the midpoint between that point and the
 * nearest edge point, and finds where the perpendicular through it meets the edge row or column.
 * Two angles derived from this drive the reverse page's rotate-then-translate render transform and
 * two mask transforms, whose images give the reverse page's quadrangle clip, the revealed page's
 * quadrangle clip and the obverse page's pentagon clip. Setters are private, so only Calculate
 * fills an instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Extensions;

namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>
	/// Contains calculated transform data for the book's page.
	/// </summary>
	internal class BookPageTransformData {

		/// <summary>
		/// Initializes a new instance of the <see cref="BookPageTransformData"/> class.
		/// </summary>
		private BookPageTransformData() {
		}

		/// <summary>
		/// Gets or sets the bisector bottom point.
		/// </summary>
		public Point BisectorBottomPoint { get; private set; }

		/// <summary>
		/// Gets or sets the bisector point.
		/// </summary>
		public Point BisectorPoint { get; private set; }

		/// <summary>
		/// Gets or sets the bisector tangent point.
		/// </summary>
		public Point BisectorTangentPoint { get; private set; }

		/// <summary>
		/// Gets or sets the constrained mouse position.
		/// </summary>
		public Point ConstrainedMousePosition { get; private set; }

		/// <summary>
		/// Calculates the current transform data from the specified parameters.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static BookPageTransformData Calculate(BookPageFlipData flipData, Point position, bool frontPageAllowsPastBottom) {
			if (flipData == null) throw new ArgumentNullException("flipData");

			BookPageTransformData result = new BookPageTransformData();
			result.ConstrainedMousePosition = position;
			// MousePosition keeps the raw input, while ConstrainedMousePosition is narrowed by the
			// two checks below.
			result.MousePosition = position;

			double constrainedDistance;
			double mouseDistance;
			// The spine point replaces the pointer only when it lies closer to the nearest spine
			// point than the pointer does; otherwise the pointer is kept.
			Point constrainedPosition = flipData.GetPointOnNearestSpine(result.ConstrainedMousePosition);
			constrainedDistance = flipData.NearestSpinePoint.DistanceTo(constrainedPosition);
			mouseDistance = flipData.NearestSpinePoint.DistanceTo(result.ConstrainedMousePosition);

			if (constrainedDistance < mouseDistance) {
				result.ConstrainedMousePosition = constrainedPosition;
			}

			// This check runs on the already constrained position, so the farthest-spine limit is
			// applied after the nearest-spine one and can override it.
			constrainedPosition = flipData.GetPointOnFarthestSpine(result.ConstrainedMousePosition, frontPageAllowsPastBottom);
			constrainedDistance = flipData.FarthestSpinePoint.DistanceTo(constrainedPosition);
			mouseDistance = flipData.FarthestSpinePoint.DistanceTo(result.ConstrainedMousePosition);

			if (constrainedDistance < mouseDistance) result.ConstrainedMousePosition = constrainedPosition;

			// The fold line is the perpendicular bisector of the segment from the nearest edge
			// point to the constrained pointer, so folding along it brings the corner onto the
			// pointer.
			result.BisectorPoint = QuaneniaSoftware.Windows.Extensions.PointExtensions.Midpoint(flipData.NearestEdgePoint, result.ConstrainedMousePosition);
			double bisectorAngle = flipData.NearestEdgePoint.GetAngleFromPoint(result.BisectorPoint);

			if (flipData.IsHorizontal) {
				double tangentX;

				double tangent = Math.Tan(bisectorAngle);
				// Intersects the fold line with the row y = NearestEdgePoint.Y. Example: edge
				// (100, 0) and pointer (60, 20) give bisector (80, 10) and angle atan2(-10, 20),
				// so the tangent is -0.5 and tangentX = 80 - (-0.5 * -10) = 75.
				tangentX = result.BisectorPoint.X - (tangent * (flipData.NearestEdgePoint.Y - result.BisectorPoint.Y));

				// Keeps the fold's meeting point from crossing the spine: west corners may not go
				// right of it, and east corners, or any other value, may not go left of it.
				switch (flipData.ActiveCorner) {
					case Corner.NorthWest:
					case Corner.SouthWest:
						if (tangentX > flipData.NearestSpinePoint.X) {
							tangentX = flipData.NearestSpinePoint.X;
						}
						break;
					case Corner.NorthEast:
					case Corner.SouthEast:
					default:
						if (tangentX < flipData.NearestSpinePoint.X) {
							tangentX = flipData.NearestSpinePoint.X;
						}
						break;
				}

				result.BisectorTangentPoint = new Point(tangentX, flipData.NearestEdgePoint.Y);
				// The bisector point projected onto the edge row.
				result.BisectorBottomPoint = new Point(result.BisectorPoint.X, flipData.NearestEdgePoint.Y);
			}

			else {
				var cotangent = Math.Tan(bisectorAngle);
				// With a zero tangent the cotangent stays 0 rather than becoming infinite, so
				// tangentY falls back to BisectorPoint.Y.
				if (cotangent != 0) cotangent = 1 / cotangent;
				// The same intersection as the horizontal case with the axes swapped: the fold
				// line meets the column x = NearestEdgePoint.X.
				var tangentY = result.BisectorPoint.Y - (cotangent * (flipData.NearestEdgePoint.X - result.BisectorPoint.X));
				// North corners may not pass below the spine's Y, and south corners, or any other
				// value, may not pass above it.
				switch (flipData.ActiveCorner) {
					case Corner.NorthWest:
					case Corner.NorthEast:
						if (tangentY > flipData.NearestSpinePoint.Y) {
							tangentY = flipData.NearestSpinePoint.Y;
						}
						break;
					case Corner.SouthEast:
					case Corner.SouthWest:
					default:
						if (tangentY < flipData.NearestSpinePoint.Y) {
							tangentY = flipData.NearestSpinePoint.Y;
						}
						break;
				}

				result.BisectorTangentPoint = new Point(flipData.NearestEdgePoint.X, tangentY);
				result.BisectorBottomPoint = new Point(flipData.NearestEdgePoint.X, result.BisectorPoint.Y);
			}

			double rotationAdjustmentMask;
			// When the tangent point and the bisector point coincide there is no fold direction to
			// measure, so the mask is left unrotated.
			if (result.BisectorTangentPoint.IsWithin(result.BisectorPoint, 0.0001)) {
				rotationAdjustmentMask = 0;
			}
			else {
				// The difference between the configured mask adjustment and the fold line's angle,
				// wrapped into [-π, π) by NormalizeRadians.
				rotationAdjustmentMask = (flipData.RotationAdjustmentMask.ToRadians() - result.BisectorTangentPoint.GetAngleFromPoint(result.BisectorPoint)).NormalizeRadians();
				// Converts to degrees and measures from ±90 by sign: a difference of 0.5 rad
				// (about 28.65°) gives 90 - 28.65 = 61.35 degrees.
				rotationAdjustmentMask = 90 * Math.Sign(rotationAdjustmentMask) - rotationAdjustmentMask.ToDegrees();
			}

			double rotationAdjustmentPage;
			if (result.BisectorTangentPoint.IsWithin(result.ConstrainedMousePosition, 0.0001)) {
				rotationAdjustmentPage = 0;
			}
			else {
				// The page turns by the angle of the line from the fold's meeting point to the
				// pointer, plus the fixed per-flip offset.
				rotationAdjustmentPage = flipData.RotationAdjustmentPage + result.BisectorTangentPoint.GetAngleFromPoint(result.ConstrainedMousePosition).ToDegrees();
			}

			RotateTransform pageRotateTransform = new RotateTransform();
			TranslateTransform pageTranslateTransform = new TranslateTransform();
			// TransformGroup applies its children in order, so the page is first rotated about
			// ReversePageOrigin and then moved so that its nearest edge point follows the pointer.
			TransformGroup transformGroup = new TransformGroup() {
				Children = {
					pageRotateTransform,
					pageTranslateTransform
				}
			};

			pageRotateTransform.Angle = rotationAdjustmentPage;
			pageRotateTransform.CenterX = flipData.ReversePageOrigin.X;
			pageRotateTransform.CenterY = flipData.ReversePageOrigin.Y;
			pageTranslateTransform.X = result.ConstrainedMousePosition.X - flipData.NearestEdgePoint.X;
			pageTranslateTransform.Y = result.ConstrainedMousePosition.Y - flipData.NearestEdgePoint.Y;

			result.ReversePageRenderTransform = transformGroup;

			var transformMatrix = new TransformGroup();

			// Places the mask at MaskOrigin, turns it by the mask angle about ReversePageOrigin,
			// then slides it along the edge axis to the fold's meeting point.
			transformMatrix.Children.Add(new TranslateTransform() { X = flipData.MaskOrigin.X, Y = flipData.MaskOrigin.Y });
			transformMatrix.Children.Add(new RotateTransform() { Angle = rotationAdjustmentMask, CenterX = flipData.ReversePageOrigin.X, CenterY = flipData.ReversePageOrigin.Y });
			transformMatrix.Children.Add(new TranslateTransform() {
				X = (flipData.IsHorizontal ? result.BisectorTangentPoint.X - flipData.NearestEdgePoint.X : 0),
				Y = (flipData.IsHorizontal ? 0 : result.BisectorTangentPoint.Y - flipData.NearestEdgePoint.Y)
			});

			var quad = new Quadrangle(flipData.MaskSize);
			// The mask is mapped into panel space and then through the inverse of the page's
			// render transform, so the clip lines up once that transform is applied to the page.
			result.ReversePageClip = quad.Transform(transformMatrix).Transform(transformGroup.Inverse);

			transformMatrix = new TransformGroup();
			// Unlike the reverse mask, only the MaskOrigin component across the edge axis is
			// applied, and the rotation is about ObversePageOrigin.
			transformMatrix.Children.Add(new TranslateTransform() {
				X = (flipData.IsHorizontal ? 0 : flipData.MaskOrigin.X),
				Y = (flipData.IsHorizontal ? flipData.MaskOrigin.Y : 0)
			});
			transformMatrix.Children.Add(new RotateTransform() { Angle = rotationAdjustmentMask, CenterX = flipData.ObversePageOrigin.X, CenterY = flipData.ObversePageOrigin.Y });
			transformMatrix.Children.Add(new TranslateTransform() {
				X = (flipData.IsHorizontal ? result.BisectorTangentPoint.X - flipData.NearestEdgePoint.X : 0),
				Y = (flipData.IsHorizontal ? 0 : result.BisectorTangentPoint.Y - flipData.NearestEdgePoint.Y)
			});

			// Corners of the mask rectangle, clockwise from the top left. Point is a struct, so
			// point4 holds a copy of the untransformed (0, 0).
			Point point0 = new Point(0, 0);
			Point point1 = new Point(flipData.MaskSize.Width, 0);
			Point point2 = new Point(flipData.MaskSize.Width, flipData.MaskSize.Height);
			Point point3 = new Point(0, flipData.MaskSize.Height);
			Point point4 = point0;

			// In each horizontal case two transformed corners form the folded side, which also
			// bounds the revealed clip against the page's left or right edge. A fifth vertex on
			// the top or bottom row, sharing a folded corner's X, squares off the pentagon.
			if (flipData.IsHorizontal) {
				switch (flipData.ActiveCorner) {
					// With W and H as the mask size, NorthWest gives the pentagon p0', (W, 0), (W,
					// H), (p3'.X, H), p3'.
					case Corner.NorthWest:
						point0 = transformMatrix.Transform(point0);
						point3 = transformMatrix.Transform(point3);
						result.RevealedPageClip = new Quadrangle(new Point(0, 0), point0, point3, new Point(0, flipData.PageHeight));
						point4 = point3;
						point3 = new Point(point4.X, point2.Y);
						break;
					// SouthWest instead inserts (p0'.X, 0) after p0', giving p0', (p0'.X, 0), (W,
					// 0), (W, H), p3'.
					case Corner.SouthWest:
						point0 = transformMatrix.Transform(point0);
						point3 = transformMatrix.Transform(point3);
						result.RevealedPageClip = new Quadrangle(new Point(0, 0), point0, point3, new Point(0, flipData.PageHeight));
						point4 = point3;
						point3 = point2;
						point2 = point1;
						point1 = new Point(point0.X, point1.Y);
						break;
					// East corners fold the right side, so the revealed clip runs from it to the
					// page's right edge at PageWidth.
					case Corner.NorthEast:
						point1 = transformMatrix.Transform(point1);
						point2 = transformMatrix.Transform(point2);
						result.RevealedPageClip = new Quadrangle(point1, new Point(flipData.PageWidth, 0), new Point(flipData.PageWidth, flipData.PageHeight), point2);
						point4 = point3;
						point3 = new Point(point2.X, point4.Y);
						break;
					case Corner.SouthEast:
					default:
						point1 = transformMatrix.Transform(point1);
						point2 = transformMatrix.Transform(point2);
						result.RevealedPageClip = new Quadrangle(point1, new Point(flipData.PageWidth, 0), new Point(flipData.PageWidth, flipData.PageHeight), point2);
						point4 = point3;
						point3 = point2;
						point2 = point1;
						point1 = new Point(point1.X, point0.Y);
						break;
				}
			}

			else {
				// Vertical cases fold the top or bottom side. Both north corners produce the same
				// shapes, and they keep the untransformed (0, 0) as the fifth vertex.
				switch (flipData.ActiveCorner) {
					case Corner.NorthWest:
						point0 = transformMatrix.Transform(point0);
						point1 = transformMatrix.Transform(point1);
						result.RevealedPageClip = new Quadrangle(new Point(0, 0), point0, point1, new Point(flipData.PageWidth, 0));
						break;
					case Corner.NorthEast:
						point0 = transformMatrix.Transform(point0);
						point1 = transformMatrix.Transform(point1);
						result.RevealedPageClip = new Quadrangle(new Point(0, 0), point0, point1, new Point(flipData.PageWidth, 0));
						break;
					case Corner.SouthEast:
					default:
						point2 = transformMatrix.Transform(point2);
						point3 = transformMatrix.Transform(point3);
						result.RevealedPageClip = new Quadrangle(point2, new Point(flipData.PageWidth, flipData.PageHeight), new Point(0, flipData.PageHeight), point3);
						// Adds a vertex on the left side at the folded Y, so the pentagon runs (0,
						// 0), (W, 0), p2', p3', (0, p3'.Y).
						point4 = new Point(point0.X, point3.Y);
						break;
					case Corner.SouthWest:
						point2 = transformMatrix.Transform(point2);
						point3 = transformMatrix.Transform(point3);
						result.RevealedPageClip = new Quadrangle(point2, new Point(flipData.PageWidth, flipData.PageHeight), new Point(0, flipData.PageHeight), point3);
						point4 = new Point(point0.X, point3.Y);
						break;
				}
			}

			result.ObversePageClip = new Pentagon(point0, point1, point2, point3, point4);

			return result;
		}

		/// <summary>
		/// Gets or sets the mouse position.
		/// </summary>
		public Point MousePosition { get; private set; }

		/// <summary>
		/// Gets or sets the obverse page's clip info.
		/// </summary>
		public Pentagon ObversePageClip { get; private set; }

		/// <summary>
		/// Gets or sets the revealed page's clip info.
		/// </summary>
		public Quadrangle RevealedPageClip { get; private set; }

		/// <summary>
		/// Gets or sets the reverse page's clip info.
		/// </summary>
		public Quadrangle ReversePageClip { get; private set; }

		/// <summary>
		/// Gets or sets the reverse page's render transform.
		/// </summary>
		public Transform ReversePageRenderTransform { get; private set; }
	}
}

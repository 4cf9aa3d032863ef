namespace QuaneniaSoftware.Windows.Controls.Views.Primitives
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

    /// <summary>
	/// Stores data associated with a Book.
	/// </summary>
	internal class BookPageFlipData
	{
		private Corner activeCorner;
		private Point farthestSpinePoint;
		private bool isHorizontal;
		private Point maskOrigin;
		private Size maskSize;
		private Point nearestEdgePoint;
		private Point nearestSpinePoint;
		private BookPage obversePage;
		private Point obversePageOrigin;
		private double pageHeight;
		private double pageRadius;
		private double pageWidth;
		private Point oppositeEdgePoint;
		private BookPage revealedPage;
		private BookPage reversePage;
		private Point reversePageOrigin;
		private double rotationAdjustmentMask;
		private double rotationAdjustmentPage;
		private double spineRadius;
		private double spineRadiusEffective;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BookPageFlipData"/> class.
		/// </summary>
		private BookPageFlipData()
		{
		}
		
		/// <summary>
		/// Gets or sets the active corner.
		/// </summary>
		/// <value>The active corner.</value>
		public Corner ActiveCorner
		{
			get { return this.activeCorner; }
			private set { this.activeCorner = value; }
		}

		/// <summary>
		/// Creates a new <see cref="BookPageFlipData"/> object for the specified book and active corner.
		/// </summary>
		/// <param name="book">The book.</param>
		/// <param name="activeCorner">The active corner.</param>
		/// <returns>The data created for the specified book and active corner.</returns>
		public static BookPageFlipData Create(Book book, Corner activeCorner)
		{
			if (book == null)
				throw new ArgumentNullException("book");

			BookPageFlipData result = new BookPageFlipData();
			result.ActiveCorner = activeCorner;
			result.IsHorizontal = book.Orientation == Orientation.Horizontal;

			int[] reverseViewIndexes = null;
			int[] revealedViewIndexes = null;
			int? pendingIndex = book.PendingViewIndex;

			if (pendingIndex != null)
			{
				revealedViewIndexes = book.ViewIndexToItemIndexes(book.PendingViewIndex.Value);
				reverseViewIndexes = new[] { revealedViewIndexes[1], revealedViewIndexes[0] };
			}
			else
			{
				reverseViewIndexes = new[] { book.SelectedBackIndex - 1, book.SelectedFrontIndex + 1 };
				revealedViewIndexes = new[] { book.SelectedBackIndex - 2, book.SelectedFrontIndex + 2 };
			}

			if (result.IsHorizontal)
			{
				result.PageWidth = book.ActualWidth / 2;
				result.PageHeight = book.ActualHeight;
				result.PageRadius = result.PageWidth;
				result.SpineRadius = Math.Sqrt(Math.Pow(result.PageRadius, 2) + Math.Pow(result.PageHeight, 2));
				result.SpineRadiusEffective = result.SpineRadius - 8;
				result.MaskSize = new Size(result.PageWidth, result.PageHeight * 1.6);

				switch (result.ActiveCorner)
				{
					case Corner.TopLeft:

						result.ObversePage = book.GetPageByIndex(book.SelectedBackIndex);
						result.ObversePageOrigin = new Point(0, 0);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[0]);
						result.ReversePageOrigin = new Point(result.PageWidth, 0);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[0]);

						result.NearestEdgePoint = new Point(0, 0);
						result.OppositeEdgePoint = new Point(book.ActualWidth, 0);
						result.NearestSpinePoint = new Point(result.PageWidth, 0);
						result.FarthestSpinePoint = new Point(result.PageWidth, result.PageHeight);

						result.MaskOrigin = new Point(result.MaskSize.Width, result.MaskSize.Height * -0.15);
						result.RotationAdjustmentPage = 180;

						break;

					case Corner.TopRight:

						result.ObversePage = book.GetPageByIndex(book.SelectedFrontIndex);
						result.ObversePageOrigin = new Point(result.PageWidth, 0);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[1]);
						result.ReversePageOrigin = new Point(0, 0);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[1]);

						result.NearestEdgePoint = new Point(book.ActualWidth, 0);
						result.OppositeEdgePoint = new Point(0, 0);
						result.NearestSpinePoint = new Point(result.PageWidth, 0);
						result.FarthestSpinePoint = new Point(result.PageWidth, result.PageHeight);

						result.MaskOrigin = new Point(-result.MaskSize.Width, result.MaskSize.Height * -0.15);

						break;

					case Corner.BottomLeft:

						result.ObversePage = book.GetPageByIndex(book.SelectedBackIndex);
						result.ObversePageOrigin = new Point(0, result.PageHeight);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[0]);
						result.ReversePageOrigin = new Point(result.PageWidth, result.PageHeight);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[0]);

						result.NearestEdgePoint = new Point(0, book.ActualHeight);
						result.OppositeEdgePoint = new Point(book.ActualWidth, book.ActualHeight);
						result.NearestSpinePoint = new Point(result.PageWidth, result.PageHeight);
						result.FarthestSpinePoint = new Point(result.PageWidth, 0);

						result.MaskOrigin = new Point(result.MaskSize.Width, result.MaskSize.Height * -0.15);
						result.RotationAdjustmentPage = 180;

						break;

					case Corner.BottomRight:
					default:

						result.ObversePage = book.GetPageByIndex(book.SelectedFrontIndex);
						result.ObversePageOrigin = new Point(result.PageWidth, result.PageHeight);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[1]);
						result.ReversePageOrigin = new Point(0, result.PageHeight);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[1]);

						result.NearestEdgePoint = new Point(book.ActualWidth, book.ActualHeight);
						result.OppositeEdgePoint = new Point(0, book.ActualHeight);
						result.NearestSpinePoint = new Point(result.PageWidth, result.PageHeight);
						result.FarthestSpinePoint = new Point(result.PageWidth, 0);

						result.MaskOrigin = new Point(-result.MaskSize.Width, result.MaskSize.Height * -0.15);

						break;
				}
			}
			else
			{
				result.PageWidth = book.ActualWidth;
				result.PageHeight = book.ActualHeight / 2;
				result.PageRadius = result.PageHeight;
				result.SpineRadius = Math.Sqrt(Math.Pow(result.PageWidth, 2) + Math.Pow(result.PageRadius, 2));
				result.SpineRadiusEffective = result.SpineRadius - 8;
				result.MaskSize = new Size(result.PageWidth * 1.6, result.PageHeight);
				result.RotationAdjustmentMask = 90;

				switch (result.ActiveCorner)
				{
					case Corner.TopLeft:

						result.ObversePage = book.GetPageByIndex(book.SelectedBackIndex);
						result.ObversePageOrigin = new Point(0, 0);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[0]);
						result.ReversePageOrigin = new Point(0, result.PageHeight);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[0]);

						result.NearestEdgePoint = new Point(0, 0);
						result.OppositeEdgePoint = new Point(0, book.ActualHeight);
						result.NearestSpinePoint = new Point(0, result.PageHeight);
						result.FarthestSpinePoint = new Point(result.PageWidth, result.PageHeight);

						result.MaskOrigin = new Point(result.MaskSize.Width * -0.15, result.MaskSize.Height);
						result.RotationAdjustmentPage = 90;

						break;

					case Corner.TopRight:

						result.ObversePage = book.GetPageByIndex(book.SelectedBackIndex);
						result.ObversePageOrigin = new Point(result.PageWidth, 0);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[0]);
						result.ReversePageOrigin = new Point(result.PageWidth, result.PageHeight);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[0]);

						result.NearestEdgePoint = new Point(book.ActualWidth, 0);
						result.OppositeEdgePoint = new Point(book.ActualWidth, book.ActualHeight);
						result.NearestSpinePoint = new Point(result.PageWidth, result.PageHeight);
						result.FarthestSpinePoint = new Point(0, result.PageHeight);

						result.MaskOrigin = new Point(result.MaskSize.Width * -0.15, result.MaskSize.Height);
						result.RotationAdjustmentPage = 90;

						break;

					case Corner.BottomLeft:

						result.ObversePage = book.GetPageByIndex(book.SelectedFrontIndex);
						result.ObversePageOrigin = new Point(0, result.PageHeight);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[1]);
						result.ReversePageOrigin = new Point(0, 0);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[1]);

						result.NearestEdgePoint = new Point(0, book.ActualHeight);
						result.OppositeEdgePoint = new Point(0, 0);
						result.NearestSpinePoint = new Point(0, result.PageHeight);
						result.FarthestSpinePoint = new Point(result.PageWidth, result.PageHeight);

						result.MaskOrigin = new Point(result.MaskSize.Width * -0.15, -result.MaskSize.Height);
						result.RotationAdjustmentPage = -90;

						break;

					case Corner.BottomRight:
					default:

						result.ObversePage = book.GetPageByIndex(book.SelectedFrontIndex);
						result.ObversePageOrigin = new Point(result.PageWidth, result.PageHeight);

						result.ReversePage = book.GetPageByIndex(reverseViewIndexes[1]);
						result.ReversePageOrigin = new Point(result.PageWidth, 0);

						result.RevealedPage = book.GetPageByIndex(revealedViewIndexes[1]);

						result.NearestEdgePoint = new Point(book.ActualWidth, book.ActualHeight);
						result.OppositeEdgePoint = new Point(book.ActualWidth, 0);
						result.NearestSpinePoint = new Point(result.PageWidth, result.PageHeight);
						result.FarthestSpinePoint = new Point(0, result.PageHeight);

						result.MaskOrigin = new Point(result.MaskSize.Width * -0.15, -result.MaskSize.Height);
						result.RotationAdjustmentPage = -90;

						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets or sets the point on the farthest spine (opposite the active corner) closest to the last input point out of the possible ones due to
		/// constrain calculations.
		/// </summary>
		/// <value>The point on the farthest spine closest to the last input point.</value>
		public Point FarthestSpinePoint
		{
			get { return this.farthestSpinePoint; }
			private set { this.farthestSpinePoint = value; }
		}

		/// <summary>
		/// Gets the point on the nearest spine closest to the last input point out of the possible ones due to constrain calculations.
		/// </summary>
		/// <param name="point">The point to snap to the nearest spine.</param>
		/// <returns>The point on the nearest spine closest to the last input point.</returns>
		public Point GetPointOnNearestSpine(Point point)
		{
			Point spinePoint = this.NearestSpinePoint;
			double inputAngle = Math.Atan2(spinePoint.Y - point.Y, spinePoint.X - point.X);
			return new Point(spinePoint.X - (Math.Cos(inputAngle) * this.PageRadius), spinePoint.Y - (Math.Sin(inputAngle) * this.PageRadius));
		}

		/// <summary>
		/// Gets the point on the farthest spine (opposite the active corner) closest to the last input point.
		/// </summary>
		/// <param name="point">The point to snap to the farthest spine.</param>
		/// <param name="effective">Whether the effective spine radius is used.</param>
		/// <returns>The point on the farthest spine (opposite the active corner) closest to the last input point.</returns>
		public Point GetPointOnFarthestSpine(Point point, bool effective)
		{
			Point spinePoint = this.FarthestSpinePoint;
			double inputAngle = Math.Atan2(spinePoint.Y - point.Y, spinePoint.X - point.X);
			double radius = (effective) ? this.SpineRadiusEffective : this.SpineRadius;
			return new Point(spinePoint.X - (Math.Cos(inputAngle) * radius), spinePoint.Y - (Math.Sin(inputAngle) * radius));
		}

		/// <summary>
		/// Gets a value indicating whether the book has a horizontal orientation.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is horizontal; otherwise, <c>false</c>.
		/// </value>
		public bool IsHorizontal
		{
			get { return this.isHorizontal; }
			private set { this.isHorizontal = value; }
		}
		
		/// <summary>
		/// Gets the whether the instance is in a valid state for drawing page stacks.
		/// </summary>
		/// <value>A boolean value indicating whether the instance is in a valid state for drawing page stacks.</value>
		public bool IsValid
		{
			get { return (this.ReversePage != null) && (this.ObversePage != null); }
		}

		/// <summary>
		/// Gets or sets the mask origin.
		/// </summary>
		/// <value>The mask origin.</value>
		public Point MaskOrigin
		{
			get { return this.maskOrigin; }
			private set { this.maskOrigin = value; }
		}
		
		/// <summary>
		/// Gets or sets the size of the mask.
		/// </summary>
		/// <value>The size of the mask.</value>
		public Size MaskSize
		{
			get { return this.maskSize; }
			private set { this.maskSize = value; }
		}
		
		/// <summary>
		/// Gets or sets the nearest edge point.
		/// </summary>
		/// <value>The nearest edge point.</value>
		public Point NearestEdgePoint
		{
			get { return this.nearestEdgePoint; }
			private set { this.nearestEdgePoint = value; }
		}
		
		/// <summary>
		/// Gets or sets the nearest spine point.
		/// </summary>
		/// <value>The nearest spine point.</value>
		public Point NearestSpinePoint
		{
			get { return this.nearestSpinePoint; }
			private set { this.nearestSpinePoint = value; }
		}

		/// <summary>
		/// Gets or sets the obverse page.
		/// </summary>
		/// <value>The obverse page.</value>
		public BookPage ObversePage
		{
			get { return this.obversePage; }
			private set { this.obversePage = value; }
		}
		
		/// <summary>
		/// Gets or sets the obverse page origin.
		/// </summary>
		/// <value>The obverse page origin.</value>
		public Point ObversePageOrigin
		{
			get { return this.obversePageOrigin; }
			private set { this.obversePageOrigin = value; }
		}
		
		/// <summary>
		/// Gets or sets the page height.
		/// </summary>
		/// <value>The page height.</value>
		public double PageHeight
		{
			get { return this.pageHeight; }
			private set { this.pageHeight = value; }
		}
		
		/// <summary>
		/// Gets or sets the page radius.
		/// </summary>
		/// <value>The page radius.</value>
		public double PageRadius
		{
			get { return this.pageRadius; }
			private set { this.pageRadius = value; }
		}
		
		/// <summary>
		/// Gets or sets the page width.
		/// </summary>
		/// <value>The page width.</value>
		public double PageWidth
		{
			get { return this.pageWidth; }
			private set { this.pageWidth = value; }
		}
		
		/// <summary>
		/// Gets or sets the opposite edge point.
		/// </summary>
		/// <value>The opposite edge point.</value>
		public Point OppositeEdgePoint
		{
			get { return this.oppositeEdgePoint; }
			private set { this.oppositeEdgePoint = value; }
		}

		/// <summary>
		/// Prepares the instance to receive flip target state data.
		/// </summary>
		public void PrepareTargetState()
		{
			if (this.ObversePage != null)
				this.ObversePage.PrepareTargetState();
			if (this.RevealedPage != null)
				this.RevealedPage.PrepareTargetState();
			if (this.ReversePage != null)
				this.ReversePage.PrepareTargetState();
		}

		/// <summary>
		/// Gets or sets the revealed page.
		/// </summary>
		/// <value>The revealed page.</value>
		public BookPage RevealedPage
		{
			get { return this.revealedPage; }
			private set { this.revealedPage = value; }
		}
		
		/// <summary>
		/// Gets or sets the reverse page.
		/// </summary>
		/// <value>The reverse page.</value>
		public BookPage ReversePage
		{
			get { return this.reversePage; }
			private set { this.reversePage = value; }
		}
		
		/// <summary>
		/// Gets or sets the reverse page origin.
		/// </summary>
		/// <value>The reverse page origin.</value>
		public Point ReversePageOrigin
		{
			get { return this.reversePageOrigin; }
			private set { this.reversePageOrigin = value; }
		}
		
		/// <summary>
		/// Gets the adjustment amount for mask rotation.
		/// </summary>
		/// <value>The mask rotation.</value>
		public double RotationAdjustmentMask
		{
			get { return this.rotationAdjustmentMask; }
			private set { this.rotationAdjustmentMask = value; }
		}
		
		/// <summary>
		/// Gets the rotation applied to the page stacks.
		/// </summary>
		/// <value>The orientation adjustment applied to the page stacks.</value>
		public double RotationAdjustmentPage
		{
			get { return this.rotationAdjustmentPage; }
			private set { this.rotationAdjustmentPage = value; }
		}
		
		/// <summary>
		/// Gets or sets the spine radius.
		/// </summary>
		/// <value>The spine radius.</value>
		public double SpineRadius
		{
			get { return this.spineRadius; }
			private set { this.spineRadius = value; }
		}

		/// <summary>
		/// Gets or sets the spine radius; constrained by an offset.
		/// </summary>
		/// <value>The spine radius.</value>
		public double SpineRadiusEffective
		{
			get { return this.spineRadiusEffective; }
			private set { this.spineRadiusEffective = value; }
		}
	}
}

namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
	
#if CODE_ANALYSIS
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Class is instantiated using generic types.")]
#endif
	internal class ScrollData {

		public const double LineSize = 16d;		// ScrollData default line size
		public static readonly int MouseWheelDelta = SystemParameters.WheelScrollLines;
		
		public bool ZoomedIn;
		public bool ZoomedOut;
		
		public void ClearLayout() {
			this.Offset = new Point();
			this.ComputedOffset = new Point();
			this.Viewport = this.Extent = new Size();
			this.Transform = 0;
		}

		public Point Offset = new Point(0, 0);
		public Point ComputedOffset = new Point(0, 0);
		public Size Viewport;
		public Size Extent;
		public ScrollViewer ScrollOwner;
		public double PhysicalViewport;	// Viewport length in pixels along the stacking axis
		public bool CanHorizontallyScroll;
		public bool CanVerticallyScroll;

		public double Transform;

		public bool CoerceOffset(Point newOffsetFromProperties) {
			newOffsetFromProperties.X = QuaneniaSoftware.Windows.Data.MathHelper.Range(newOffsetFromProperties.X, 0, Extent.Width - Viewport.Width);
			newOffsetFromProperties.Y = QuaneniaSoftware.Windows.Data.MathHelper.Range(newOffsetFromProperties.Y, 0, Extent.Height - Viewport.Height);
			
			if (QuaneniaSoftware.Windows.Extensions.PointExtensions.IsEffectivelyEqual(newOffsetFromProperties, Offset)) return false;

			Offset = newOffsetFromProperties;
			if (ScrollOwner != null) ScrollOwner.InvalidateScrollInfo();
			
			return true;
		}

		public void CoerceExtent(Size newViewport, Size newExtent, Point newOffset) {
			Offset = newOffset;

			// Quit if nothing has changed since the last update
			if (QuaneniaSoftware.Windows.Extensions.SizeExtensions.IsEffectivelyEqual(newViewport, Viewport) && QuaneniaSoftware.Windows.Extensions.SizeExtensions.IsEffectivelyEqual(newExtent, Extent) && QuaneniaSoftware.Windows.Extensions.PointExtensions.IsEffectivelyEqual(newOffset, ComputedOffset)) return;

			Viewport = newViewport;
			Extent = newExtent;
			ComputedOffset = newOffset;
			
			if (ScrollOwner != null) ScrollOwner.InvalidateScrollInfo();
		}
	}

}

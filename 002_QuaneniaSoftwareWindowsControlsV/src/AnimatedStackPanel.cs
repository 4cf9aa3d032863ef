/*
 * Lays out child elements one after another along a horizontal or vertical line and, when a
 * ScrollViewer owns it, scrolls them. MeasureElements measures every child and sums their sizes
 * along the stacking axis. When scrolling, it turns the requested offset into a first visible item
 * index, a visible item count and an item-count extent, and passes them to
 * ScrollData.CoerceExtent. ArrangeElements then places each child after the previous one, starting
 * from ArrangeOffset, which shifts the layout back by the summed size of the items scrolled past.
 * Offsets along the stacking axis are counted in items while the cross axis scrolls in physical
 * units; the line, page, wheel and MakeVisible members change the offset and invalidate measure so
 * the next measure pass recomputes it.
 */
namespace QuaneniaSoftware.Windows.Controls.Views
{
  using QuaneniaSoftware.Products.Views;
  using QuaneniaSoftware.Windows.Controls.Views.Primitives;
  using QuaneniaSoftware.Windows.Controls;
  using QuaneniaSoftware.Windows.Data;
  using QuaneniaSoftware.Windows;
  using QuaneniaSoftware.Windows.Extensions;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media;

  /// <summary>
  /// Provides a panel which stacks child components in a single line orientation.
  /// </summary>
  public class AnimatedStackPanel : PanelBase, IScrollInfo
  {

  #region Constructors/Destructor

  /// <summary>
  /// Initializes a new instance of the <see cref="AnimatedStackPanel"/> class.
  /// </summary>
  public AnimatedStackPanel()
  {
  }

  #endregion

  #region Static Services

  /// <summary>
  /// Occurs when the AnimatedStackPanel.Orientation property value is changed.
  /// </summary>
  /// <param name="sender">The sender DependencyObject.</param>
  /// <param name="change">Information about the change.</param>
  private static void OnOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs change)
  {
    // Only AnimatedStackPanel senders are handled. The flag makes the next ArrangeElements pass
    // true into the ArrangeState of its children, and ResetScrolling invalidates measure because
    // switching orientation changes which offset axis is counted in items.
    var element = (sender as AnimatedStackPanel);
    if (element != null)
    {
      element.IsLayoutUpdatePending = true;
      element.ResetScrolling();
    }
  }

  // Height getter for child elements
  private static double GetChildHeight(UIElement c)
  {
    // Used as a selector by ArrangeOffset to sum the heights of the items scrolled out of view;
    // DesiredSize reflects the last Measure of the child.
    return c.DesiredSize.Height;
  }

  // Width getter for child elements
  private static double GetChildWidth(UIElement c)
  {
    // Width counterpart used by ArrangeOffset for horizontal panels.
    return c.DesiredSize.Width;
  }

  #endregion

  #region Static Fields

  /// <summary>
  /// Registered with a Vertical default; every change of value runs OnOrientationChanged.
  /// </summary>
  public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AnimatedStackPanel), new FrameworkPropertyMetadata(Orientation.Vertical, OnOrientationChanged));

  #endregion

  #region Fields
  /// <summary>
  /// Holds the scroll state shared by measure, arrange and the IScrollInfo members: requested
  /// Offset, ComputedOffset, Viewport, Extent, PhysicalViewport, the can-scroll flags and the
  /// ScrollOwner. Getters test HasValue first and report 0 or false when there is none, while
  /// setters and the layout methods read Value directly.
  /// </summary>
  private Primitives.Lazy<ScrollData> _scrollData;
  #endregion

  #region Orientation

  public Orientation Orientation
  {
    get { return (Orientation)GetValue(OrientationProperty); }
    set { SetValue(OrientationProperty, value); }
  }

  #endregion

  #region ArrangeElements

  /// <summary>
  /// Arranges and resizes the specified elements.
  /// </summary>
  /// <param name="elements">The collection of elements.</param>
  /// <param name="finalSize">The arranged size of the panel.</param>
  /// <returns>
  /// A <see cref="Size"/> representing the result of the arrangement.
  /// </returns>
  public override Size ArrangeElements(IList<UIElement> elements, Size finalSize)
  {
    // A null list throws ArgumentNullException; each non-null child gets an ArrangeState holding
    // its rectangle, and the panel reports finalSize as its arranged size.
    if (elements != null)
    {
      Boolean horizontal = (this.Orientation == Orientation.Horizontal);
      // The pending flag is read and cleared in the same call, so only the first arrange after an
      // orientation change passes true to the children's ArrangeState.
      Boolean arrangeChildren = this.IsLayoutUpdatePending;
      this.IsLayoutUpdatePending = false;

      // The starting rectangle is already shifted by the scroll position, so the item at the
      // computed offset lands at the panel origin along the stacking axis.
      Rect rcChild = this.ArrangeOffset(elements, finalSize, horizontal);

      Double previousChildSize = 0.0;
      Int32 count = elements.Count;
      for (Int32 i = 0; i < count; ++i)
      {
        UIElement child = elements[i];
        if (child != null)
        {
          if (horizontal)
          {
            // Each child starts where the previous one ended, since previousChildSize is added
            // before it is replaced. For widths 30, 50 and 20 starting at X 0, the children land
            // at 0, 30 and 80. Null children are skipped and take no space.
            rcChild.X += previousChildSize;
            previousChildSize = child.DesiredSize.Width;
            rcChild.Width = previousChildSize;
            // Across the stack the slot is at least the panel's size, so a child fills it but
            // never gets less than it asked for.
            rcChild.Height = Math.Max(finalSize.Height, child.DesiredSize.Height);
          }
          else
          {
            rcChild.Y += previousChildSize;
            previousChildSize = child.DesiredSize.Height;
            rcChild.Height = previousChildSize;
            rcChild.Width = Math.Max(finalSize.Width, child.DesiredSize.Width);
          }

          ArrangeState state = new ArrangeState(child, false, arrangeChildren);
          state.ArrangeRect = rcChild;
          PanelBase.SetArrangeState(child, state);
        }
      }
      return finalSize;
    }
    else
      throw new ArgumentNullException();
  }

  #endregion

  #region HasLogicalOrientation

  /// <summary>
  /// The panel stacks along one axis, so it reports a logical orientation, which LogicalOrientation
  /// takes from Orientation.
  /// </summary>
  protected override bool HasLogicalOrientation
  {
    get { return true; }
  }

  #endregion

  #region LogicalOrientation

  /// <summary>
  /// Gets the logical orientation.
  /// </summary>
  protected override Orientation LogicalOrientation
  {
    get
    {
      return this.Orientation;
    }
  }

  #endregion

  #region MeasureElements

  public override Size MeasureElements(IList<UIElement> elements, Size availableSize)
  {
    if (elements != null)
    {
      Boolean horizontal = (this.Orientation == Orientation.Horizontal);

      Int32 count = elements.Count;
      // firstIndex and lastIndex bracket the items that fill the viewport; lastIndex -1 means no
      // item has yet used up the remaining space.
      Int32 firstIndex = 0;
      Int32 lastIndex = -1;
      Double remainingViewportSpace = 0;

      ScrollData st = _scrollData.Value;

      Size childAvailableSize = availableSize;

      // Children get unlimited room along the stacking axis; across it they are limited to the
      // available size unless the panel scrolls that way.
      if (horizontal)
      {
        childAvailableSize.Width = Double.PositiveInfinity;
        if (this.IsScrolling)
        {
          if (this.CanVerticallyScroll)
            childAvailableSize.Height = Double.PositiveInfinity;

          // The requested offset along the stack is an item index: it goes through
          // MathHelper.Range with bounds 0 and count - 1 and is truncated by the cast, so 2.7
          // within those bounds gives item 2.
          firstIndex = (Int32)MathHelper.Range(st.Offset.X, 0.0, count - 1);
        }
        remainingViewportSpace = availableSize.Width;
      }
      else
      {
        childAvailableSize.Height = Double.PositiveInfinity;
        if (this.IsScrolling)
        {
          if (this.CanHorizontallyScroll)
            childAvailableSize.Width = Double.PositiveInfinity;

          firstIndex = (Int32)MathHelper.Range(st.Offset.Y, 0.0, count - 1);
        }
        remainingViewportSpace = availableSize.Height;
      }

      Size panelDesiredSize = new Size();

      // Every child is measured, not only the visible ones, so the desired size is the full sum
      // along the stack and the largest child across it.
      for (Int32 pos = 0; pos < count; ++pos)
      {
        UIElement child = elements[pos];
        if (child != null)
        {
          child.Measure(childAvailableSize);

          // Calculate the extent
          Double childSize;
          Size childDesiredSize = child.DesiredSize;
          if (horizontal)
          {
            childSize = childDesiredSize.Width;
            panelDesiredSize.Width += childSize;
            panelDesiredSize.Height = Math.Max(panelDesiredSize.Height, childDesiredSize.Height);
          }
          else
          {
            childSize = childDesiredSize.Height;
            panelDesiredSize.Width = Math.Max(panelDesiredSize.Width, childDesiredSize.Width);
            panelDesiredSize.Height += childSize;
          }

          // Find the last element that fits in the viewport
          if (this.IsScrolling && lastIndex == -1 && pos >= firstIndex)
          {
            // Sizes are subtracted from the item at firstIndex onward; the item that uses up the
            // rest of the viewport becomes lastIndex even if it only partly shows. With a viewport
            // of 100, heights of 40 and firstIndex 1, the space goes 60, 20, -20, so lastIndex is
            // 3.
            remainingViewportSpace -= childSize;
            if (remainingViewportSpace.IsEffectivelyLessThanOrEqual(0.0))
              lastIndex = pos;
          }
        }
      }

      if (this.IsScrolling)
      {
        // If the items from firstIndex onward never fill the viewport, the last child closes the
        // range.
        if (lastIndex == -1)
          lastIndex = elements.Count - 1;

        // Back up the first index while preceding elements still fit in the viewport
        while (firstIndex > 0)
        {
          // When the items from firstIndex leave space, earlier items are pulled in, so an offset
          // past the end still fills the viewport. With four items of 40, a viewport of 100 and
          // offset 3, the 60 left admits item 2 and leaves 20, too little for item 1, so
          // firstIndex becomes 2.
          Double space = remainingViewportSpace;
          if (horizontal)
            space -= elements[firstIndex - 1].DesiredSize.Width;
          else
            space -= elements[firstIndex - 1].DesiredSize.Height;

          if (space.IsEffectivelyLessThan(0.0))
            break;

          --firstIndex;
          remainingViewportSpace = space;
        }

        // The count covers fully shown items; a partly shown last item adds one only when no other
        // item fits. In the first example 3 minus 1 gives 2 with -20 left, so items 1 and 2 count;
        // in the second 3 minus 2 gives 1 and the 20 left adds one, giving 2.
        Int32 visibleCount = lastIndex - firstIndex;
        if (visibleCount == 0 || remainingViewportSpace.IsEffectivelyGreaterThanOrEqual(0.0))
          ++visibleCount;

        Size viewport = availableSize;
        Size extent = panelDesiredSize;
        Point offset = st.Offset;

        if (horizontal)
        {
          // The pixel size is kept in PhysicalViewport for MakeVisible, while along the stack the
          // viewport becomes the visible count, the extent the child count and the offset the
          // first index. Across the stack the values stay physical and the offset is clamped
          // between 0 and extent minus viewport.
          st.PhysicalViewport = viewport.Width;
          viewport.Width = visibleCount;
          extent.Width = count;
          offset.X = firstIndex;
          offset.Y = Math.Max(0.0, Math.Min(offset.Y, extent.Height - viewport.Height));
        }
        else
        {
          st.PhysicalViewport = viewport.Height;
          viewport.Height = visibleCount;
          extent.Height = count;
          offset.Y = firstIndex;
          offset.X = Math.Max(0.0, Math.Min(offset.X, extent.Width - viewport.Width));
        }

        // While scrolling, the desired size is capped at the available size, since the rest is
        // reached by scrolling.
        panelDesiredSize.Width = Math.Min(panelDesiredSize.Width, availableSize.Width);
        panelDesiredSize.Height = Math.Min(panelDesiredSize.Height, availableSize.Height);

        // The IScrollInfo getters later read ComputedOffset, Viewport and Extent from the same
        // scroll data.
        st.CoerceExtent(viewport, extent, offset);
      }

      return panelDesiredSize;
    }
    else
      throw new ArgumentNullException();
  }

  #endregion

  #region ArrangeOffset
  
  private Rect ArrangeOffset(IList<UIElement> elements, Size ownerSize, Boolean horizontal)
  {
    // Without a scroll owner the layout starts at the origin. While scrolling, the stacking axis
    // shifts back by the summed sizes of the first ComputedOffset items and the cross axis by the
    // physical offset; with heights 40, 40, 40 and an offset of 2, y is -80.
    Double x = 0.0;
    Double y = 0.0;
    
    if (this.IsScrolling)
    {
      // Shift the arrangement by the size of the elements scrolled out of view
      ScrollData st = _scrollData.Value;

      if (horizontal)
      {
        x = -1.0 * elements.Select<UIElement, Double>(GetChildWidth).Take((Int32)st.ComputedOffset.X).Sum();
        y = -1.0 * st.ComputedOffset.Y;
      }
      else
      {
        x = -1.0 * st.ComputedOffset.X;
        y = -1.0 * elements.Select<UIElement, Double>(GetChildHeight).Take((Int32)st.ComputedOffset.Y).Sum();
      }
    }

    return new Rect(x, y, ownerSize.Width, ownerSize.Height);
  }

  #endregion

  #region CanHorizontallyScroll

  [DefaultValue(false)]
  public Boolean CanHorizontallyScroll
  {
    // The getter reports false when there is no scroll data; the setter invalidates measure only
    // on a real change, because this flag decides whether children get unlimited height while
    // stacking horizontally.
    get { return (_scrollData.HasValue && _scrollData.Value.CanHorizontallyScroll); }
    set
    {
      if (_scrollData.Value.CanHorizontallyScroll != value)
      {
        _scrollData.Value.CanHorizontallyScroll = value;

        this.InvalidateMeasure();
      }
    }
  }

  #endregion

  #region CanVerticallyScroll

  [DefaultValue(false)]
  public Boolean CanVerticallyScroll
  {
    // Same pattern as CanHorizontallyScroll; this flag decides whether children get unlimited
    // width while stacking vertically.
    get { return (_scrollData.HasValue && _scrollData.Value.CanVerticallyScroll); }
    set
    {
      if (_scrollData.Value.CanVerticallyScroll != value)
      {
        _scrollData.Value.CanVerticallyScroll = value;

        this.InvalidateMeasure();
      }
    }
  }

  #endregion

  #region ExtentHeight

  public Double ExtentHeight
  {
    // Along the stacking axis the extent is the child count, across it the measured size, as set
    // during measure.
    get { return (_scrollData.HasValue ? _scrollData.Value.Extent.Height : 0); }
  }

  #endregion

  #region ExtentWidth

  public Double ExtentWidth
  {
    get { return (_scrollData.HasValue ? _scrollData.Value.Extent.Width : 0); }
  }

  #endregion

  #region HorizontalOffset

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public Double HorizontalOffset
  {
    // Returns the computed offset from the last measure, not the value last passed to
    // SetHorizontalOffset; for a horizontal panel it is an item index.
    get { return (_scrollData.HasValue ? _scrollData.Value.ComputedOffset.X : 0); }
  }

  #endregion

  #region LineDown

  public void LineDown()
  {
    // Along the stacking axis one line is one item; across it the step is ScrollData.LineSize in
    // physical units.
    SetVerticalOffset(VerticalOffset + (this.Orientation == Orientation.Vertical ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region LineLeft

  public void LineLeft()
  {
    // A result below 0 is raised to 0 by SetHorizontalOffset.
    SetHorizontalOffset(HorizontalOffset - (this.Orientation == Orientation.Horizontal ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region LineRight

  public void LineRight()
  {
    SetHorizontalOffset(HorizontalOffset + (this.Orientation == Orientation.Horizontal ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region LineUp

  public void LineUp()
  {
    SetVerticalOffset(VerticalOffset - (this.Orientation == Orientation.Vertical ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region MakeVisible

  /// <summary>
  /// Scrolls the specified visual into view.
  /// </summary>
  /// <param name="visual">The visual.</param>
  /// <param name="rectangle">The position data.</param>
  /// <returns>A new <see cref="Rect"/> with the visible result.</returns>
  public Rect MakeVisible(Visual visual, Rect rectangle)
  {
    // Only a non-empty rectangle of a visual below this panel is handled; anything else gives
    // Rect.Empty.
    if (!rectangle.IsEmpty && visual != null && visual != this && this.IsAncestorOf(visual))
    {
      // The rectangle is moved into panel coordinates before any offset math.
      rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);

      if (this.IsScrolling)
      {
        // GetChildIndex gives -1 when no direct child holds the visual, and then the transformed
        // rectangle is returned unchanged, as it is when the panel is not scrolling.
        Int32 pos = this.GetChildIndex(visual);
        if (pos != -1)
        {
          // offset starts at 0, 0 and each helper fills one coordinate: MakeVisible the cross axis
          // in physical units and ArrangeOffset the stacking axis as an item index.
          Point offset = new Point();

          Rect viewport = rectangle;
          this.MakeVisible(ref viewport, ref offset);
          this.ArrangeOffset(pos, ref viewport, ref offset);

          // Measure is invalidated only when CoerceOffset returns true.
          if (_scrollData.Value.CoerceOffset(offset))
            this.InvalidateMeasure();

          return viewport;
        }
      }

      return rectangle;
    }

    return Rect.Empty;
  }

  // Arrange offsets of the scrolling panel offsets to bring the item into view
  private void ArrangeOffset(Int32 arrangeFrom, ref Rect viewport, ref Point newOffset)
  {
    ScrollData st = _scrollData.Value;
    Boolean horizontal = (this.Orientation == Orientation.Horizontal);
    UIElementCollection children = base.Children;

    // The current first item and the count of fully visible items come from the last measure; the
    // three cases below choose the new first item for child arrangeFrom.
    Int32 firstIndex = (Int32)(horizontal ? st.ComputedOffset.X : st.ComputedOffset.Y);
    Int32 viewportCount = (Int32)(horizontal ? st.Viewport.Width : st.Viewport.Height);
    Double offset = 0.0;

    if (arrangeFrom < firstIndex)
    {
      // An item before the view becomes the first item, so its offset stays 0.
      firstIndex = arrangeFrom;
    }
    else if (arrangeFrom > firstIndex + viewportCount - 1)
    {
      // For an item after the view, earlier items are added backward while the pixel viewport
      // still has room, then the one that overflowed is dropped. With PhysicalViewport 100,
      // heights of 40 and item 5, the walk reaches index 3 with -20 left, backs up to 4, and the
      // item sits 40 from the new first item.
      Double size = horizontal ? children[arrangeFrom].DesiredSize.Width : children[arrangeFrom].DesiredSize.Height;
      Double remainingSpace = st.PhysicalViewport - size;
      Int32 index = arrangeFrom;

      // Iterate backwards while preceding elements still fit in the physical viewport
      while (index > 0 && remainingSpace.IsEffectivelyGreaterThanOrEqual(0.0))
      {
        --index;
        size = horizontal ? children[index].DesiredSize.Width : children[index].DesiredSize.Height;
        offset += size;
        remainingSpace -= size;
      }

      if (index != arrangeFrom && remainingSpace.IsEffectivelyLessThan(0.0))
      {
        offset -= size;
        ++index;
      }

      firstIndex = index;
    }
    else
    {
      // Already in view: the item starts after the items shown before it
      for (Int32 index = firstIndex; index < arrangeFrom; ++index)
        offset += horizontal ? children[index].DesiredSize.Width : children[index].DesiredSize.Height;
    }

    // The item's slot along the stack becomes its offset from the new first item and its own
    // desired size.
    if (horizontal)
    {
      newOffset.X = firstIndex;
      viewport.X = offset;
      viewport.Width = children[arrangeFrom].DesiredSize.Width;
    }
    else
    {
      newOffset.Y = firstIndex;
      viewport.Y = offset;
      viewport.Height = children[arrangeFrom].DesiredSize.Height;
    }
  }

  /// <summary>
  /// Makes the specified viewport visible.
  /// </summary>
  /// <param name="viewport">The viewport.</param>
  /// <param name="newOffset">The new offset.</param>
  private void MakeVisible(ref Rect viewport, ref Point newOffset)
  {
    ScrollData st = _scrollData.Value;
    Boolean horizontal = this.Orientation == Orientation.Horizontal;
    Double start;
    Double length;
    Double newStart;

    if (horizontal)
    {
      // Only the cross axis is handled here, Y for a horizontal panel and X for a vertical one,
      // using the computed offset and viewport in physical units.
      start = viewport.Y;
      length = viewport.Height;
      MakeVisible(st.ComputedOffset.Y, this.ViewportHeight, ref start, ref length, out newStart);
      viewport.Y = start;
      viewport.Height = length;
      newOffset.Y = newStart;
    }
    else
    {
      start = viewport.X;
      length = viewport.Width;
      MakeVisible(st.ComputedOffset.X, this.ViewportWidth, ref start, ref length, out newStart);
      viewport.X = start;
      viewport.Width = length;
      newOffset.X = newStart;
    }
  }

  /// <summary>
  /// Makes the visible.
  /// </summary>
  /// <param name="start">The start.</param>
  /// <param name="length">The length.</param>
  /// <param name="start2">The start2.</param>
  /// <param name="length2">The length2.</param>
  /// <param name="newStart">The new start.</param>
  private static void MakeVisible(Double start, Double length, ref Double start2, ref Double length2, out Double newStart)
  {
    // The item is made absolute by adding the current offset, a new offset is chosen, and the item
    // is clipped to the window at that offset and made relative to the old offset. With offset 0,
    // viewport 100 and an item at 120 of length 30, the new offset is 50 and the item stays at 120
    // with length 30.
    newStart = 0.0;
    Double itemStart = start2 + start;
    Double itemEnd = itemStart + length2;

    newStart = MakeVisible(start, start + length, itemStart, itemEnd);

    itemStart = Math.Max(itemStart, newStart);
    itemEnd = Math.Min(itemEnd, (newStart + length));
    start2 = itemStart - start;
    length2 = Math.Max((itemEnd - itemStart), 0.0);
  }

  /// <summary>
  /// Makes a rectangle of points visible.
  /// </summary>
  /// <param name="min">The min point.</param>
  /// <param name="max">The max point.</param>
  /// <param name="start2">The start2.</param>
  /// <param name="end2">The end2.</param>
  /// <returns>A <see cref="Double"/> that represents the new visible point.</returns>
  private static Double MakeVisible(Double min, Double max, Double start2, Double end2)
  {
    // An item above the window aligns its start, or its end if longer than the window; an item
    // below aligns its end, or its start if too long; otherwise, including an item inside or
    // spanning the whole window, min stays. With min 0, max 100 and 120 to 150 the result is 50.
    Double viewportLength = max - min;
    Boolean fits = (end2 - start2) <= viewportLength;

    if (start2.IsEffectivelyLessThan(min) && end2.IsEffectivelyLessThan(max))
      return fits ? start2 : end2 - viewportLength;

    if (start2.IsEffectivelyGreaterThan(min) && end2.IsEffectivelyGreaterThan(max))
      return fits ? end2 - viewportLength : start2;

    return min;
  }

  #endregion

  #region GetChildIndex

  // Returns the index of the child that contains the specified visual
  private Int32 GetChildIndex(Visual visual)
  {
    // Walks up the visual tree until the parent is this panel, so element ends as the direct child
    // holding the visual; a null parent met during the walk gives -1. A visual that is itself a
    // child takes no step.
    DependencyObject element = visual;
    DependencyObject parent = VisualTreeHelper.GetParent(element);

    while (parent != this)
    {
      element = parent;
      parent = VisualTreeHelper.GetParent(element);
      if (parent == null)
        return -1;
    }

    return this.Children.IndexOf((UIElement)element);
  }

  #endregion

  #region MouseWheelDown

  public void MouseWheelDown()
  {
    // The wheel moves MouseWheelDelta lines at a time, items along the stacking axis and LineSize
    // units across it.
    SetVerticalOffset(VerticalOffset + ScrollData.MouseWheelDelta * (this.Orientation == Orientation.Vertical ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region MouseWheelLeft

  public void MouseWheelLeft()
  {
    // Horizontal wheel steps are three lines, items for a horizontal panel and LineSize units for
    // a vertical one.
    SetHorizontalOffset(HorizontalOffset - 3 * (this.Orientation == Orientation.Horizontal ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region MouseWheelRight

  public void MouseWheelRight()
  {
    SetHorizontalOffset(HorizontalOffset + 3 * (this.Orientation == Orientation.Horizontal ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region MouseWheelUp

  public void MouseWheelUp()
  {
    SetVerticalOffset(VerticalOffset - ScrollData.MouseWheelDelta * (this.Orientation == Orientation.Vertical ? 1 : ScrollData.LineSize));
  }

  #endregion

  #region PageDown

  public void PageDown()
  {
    // A page is the viewport size: a count of items along the stacking axis, physical units across
    // it.
    SetVerticalOffset(VerticalOffset + ViewportHeight);
  }

  #endregion

  #region PageLeft

  public void PageLeft()
  {
    SetHorizontalOffset(HorizontalOffset - ViewportWidth);
  }

  #endregion

  #region PageRight

  public void PageRight()
  {
    SetHorizontalOffset(HorizontalOffset + ViewportWidth);
  }

  #endregion

  #region PageUp

  public void PageUp()
  {
    SetVerticalOffset(VerticalOffset - ViewportHeight);
  }

  #endregion

  #region ResetScrolling

  // Invalidates the measure and clears the scrolling layout
  private void ResetScrolling()
  {
    // The scroll layout is cleared only while a scroll owner is set.
    this.InvalidateMeasure();

    if (this.IsScrolling)
      _scrollData.Value.ClearLayout();
  }

  #endregion

  #region ScrollOwner

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public ScrollViewer ScrollOwner
  {
    get
    {
      return _scrollData.Value.ScrollOwner;
    }
    set
    {
      // Scrolling is reset before the new owner is stored, so the clear runs while the previous
      // owner still makes IsScrolling true; assigning the same owner does nothing.
      if (_scrollData.Value.ScrollOwner != value)
      {
        this.ResetScrolling();

        _scrollData.Value.ScrollOwner = value;
      }
    }
  }

  #endregion

  #region SetHorizontalOffset

  public void SetHorizontalOffset(Double offset)
  {
    if (Double.IsNaN(offset))
      throw new ArgumentOutOfRangeException("offset", SR.GetString(SRName.ExScrollOffsetCannotBeNaN, "offset"));

    // NaN throws, negative values become 0 and a value equal to the stored requested offset does
    // nothing. Only the requested offset changes; the next measure turns it into the offset
    // HorizontalOffset reports.
    offset = Math.Max(0, offset);
    if (offset.IsEffectivelyEqual(_scrollData.Value.Offset.X))
      return;

    _scrollData.Value.Offset.X = offset;

    this.InvalidateMeasure();
  }

  #endregion

  #region SetVerticalOffset

  public void SetVerticalOffset(Double offset)
  {
    if (Double.IsNaN(offset))
      throw new ArgumentOutOfRangeException("offset", SR.GetString(SRName.ExScrollOffsetCannotBeNaN, "offset"));

    offset = Math.Max(0, offset);
    // Same rules as SetHorizontalOffset; for a vertical panel the next measure turns the value
    // into a first item index.
    if (offset.IsEffectivelyEqual(_scrollData.Value.Offset.Y))
      return;

    _scrollData.Value.Offset.Y = offset;

    this.InvalidateMeasure();
  }

  #endregion

  #region VerticalOffset

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public Double VerticalOffset
  {
    get { return (_scrollData.HasValue ? _scrollData.Value.ComputedOffset.Y : 0); }
  }

  #endregion

  #region ViewportHeight

  public Double ViewportHeight
  {
    get { return (_scrollData.HasValue ? _scrollData.Value.Viewport.Height : 0); }
  }

  #endregion

  #region ViewportWidth

  public Double ViewportWidth
  {
    get { return (_scrollData.HasValue ? _scrollData.Value.Viewport.Width : 0); }
  }

  #endregion

  #region IsScrolling

  private Boolean IsScrolling
  {
    // Scrolling needs both scroll data and an owner; without them measure and arrange ignore
    // offsets and lay out all children from the origin.
    get { return (_scrollData.HasValue && _scrollData.Value.ScrollOwner != null); }
  }

  #endregion

  }
}

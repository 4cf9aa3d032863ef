namespace QuaneniaSoftware.Windows.Media
{
	/// <summary>
	/// Specifies the direction of a linear gradient.
	/// </summary>
	public enum LinearGradientType
	{
		/// <summary>From the bottom-left corner to the top-right corner.</summary>
		BottomLeftToTopRight,
		/// <summary>From the centre to the bottom-right corner.</summary>
		BottomRight,
		/// <summary>From the bottom-right corner to the top-left corner.</summary>
		BottomRightCornerToTopLeft,
		/// <summary>From the bottom-right towards the top-left.</summary>
		BottomRightToTopLeft,
		/// <summary>From the bottom to the top.</summary>
		BottomToTop,
		/// <summary>From the top to the middle, reflected to the bottom.</summary>
		CenterHorizontalTopToBottom,
		/// <summary>From the left to the middle, reflected to the right.</summary>
		CenterVerticalLeftToRight,
		/// <summary>From the top-left corner to the bottom-right corner.</summary>
		DiagonalTopLeftToBottomRight,
		/// <summary>From the left to the right.</summary>
		Horizontal,
		/// <summary>From the centre outwards, reflected.</summary>
		Radial,
		/// <summary>From the top-left towards the bottom-right.</summary>
		TopLeftToBottomRight,
		/// <summary>From the top to the bottom.</summary>
		TopToBottom
	}
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using QuaneniaSoftware.Windows.Data;
namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>Represents a 4-sided object in which all sides are straight lines.</summary>
	internal struct Quadrangle {
		private Point point1;
		private Point point2;
		private Point point3;
		private Point point4;

		/// <summary>Initializes a new <c>Quadrangle</c> instance.</summary>
		/// <param name="size">A structure describing the size of the bounding rectangle of this quadrangle.</param>
		public Quadrangle(Size size) : this(new Point(0, 0), new Point(size.Width, size.Height)) {
		}
		
		/// <summary>Initializes a new <c>Quadrangle</c> instance.</summary>
		/// <param name="point1">The first point defining the quadrangle.</param>
		/// <param name="point2">The second point defining the quadrangle.</param>
		public Quadrangle(Point point1, Point point2) {
			this.point1 = point1;
			this.point2 = new Point(point2.X, point1.Y);
			this.point3 = point2;
			this.point4 = new Point(point1.X, point2.Y);
	}
		
		/// <summary>Initializes a new <c>Quadrangle</c> instance.</summary>
		/// <param name="point1">A structure attribute describing one of the quadrangle's vertices.</param>
		/// <param name="point2">A structure attribute describing one of the quadrangle's vertices.</param>
		/// <param name="point3">The value of the quadrangle's <see cref="Point3"/> property.</param>
		/// <param name="point4">The value of the quadrangle's <see cref="Point4"/> property.</param>
		public Quadrangle(Point point1, Point point2, Point point3, Point point4) {
			this.point1 = point1;
			this.point2 = point2;
			this.point3 = point3;
			this.point4 = point4;
	}
		
		/// <summary>Returns the bounds of the quadrangle.</summary>
		public Rect Bounds {
			get {
				double maxX = MathHelper.Max(point1.X, point2.X, point3.X, point4.X);
				double minX = MathHelper.Min(point1.X, point2.X, point3.X, point4.X);
				double maxY = MathHelper.Max(point1.Y, point2.Y, point3.Y, point4.Y);
				double minY = MathHelper.Min(point1.Y, point2.Y, point3.Y, point4.Y);
				return new Rect(minX, minY, maxX - minX, maxY - minY);
			}
	}
		
		/// <summary>Determines whether this <c>Quadrangle</c> structure has the same value as another <c>Quadrangle</c> structure.</summary>
		/// <returns>True if the value of this <c>Quadrangle</c> structure is the same as the value parameter; otherwise, false.</returns>
		/// <param name="other">The other <c>Quadrangle</c> to compare to this one.</param>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public bool Equals(Quadrangle other) {
			return (this == other);
		}

		/// <summary>Determines whether this object is the same as another object.</summary>
		/// <param name="o">The object to compare to this one.</param>
		/// <returns>True if the objects are the same; otherwise, false.</returns>
		public override bool Equals(object o) {
			if (o is Quadrangle) return (this == (Quadrangle)o);
			return false;
	}
		
		/// <summary>Returns a hash code for this <c>Quadrangle</c> structure.</summary>
		/// <returns>An integer value that specifies a hash value for this <c>Quadrangle</c> structure.</returns>
		public override int GetHashCode() {
			return point1.GetHashCode() ^ point2.GetHashCode() ^ point3.GetHashCode() ^ point4.GetHashCode();
		}

		/// <summary>Returns a value indicating whether one <c>Quadrangle</c> represents the same object in space as the other <c>Quadrangle</c>.</summary>
		/// <param name="quadrangle1">The first <c>Quadrangle</c> to compare.</param>
		/// <param name="quadrangle2">The second <c>Quadrangle</c> to compare.</param>
		/// <returns>True if the two <c>Quadrangle</c> instances represent the same object; otherwise, false.</returns>
		public static bool operator ==(Quadrangle quadrangle1, Quadrangle quadrangle2) {
			return (quadrangle1.Point1 == quadrangle2.Point1) &&
				(quadrangle1.Point2 == quadrangle2.Point2) &&
				(quadrangle1.Point3 == quadrangle2.Point3) &&
				(quadrangle1.Point4 == quadrangle2.Point4);
	}
		
		/// <summary>Returns a value indicating whether one <c>Quadrangle</c> represents a different object in space as the other <c>Quadrangle</c>.</summary>
		/// <param name="quadrangle1">The first <c>Quadrangle</c> to compare.</param>
		/// <param name="quadrangle2">The second <c>Quadrangle</c> to compare.</param>
		/// <returns>True if the two <c>Quadrangle</c> instances represent a different object; otherwise, false.</returns>
		public static bool operator !=(Quadrangle quadrangle1, Quadrangle quadrangle2) {
		return !(quadrangle1 == quadrangle2);
		}

		/// <summary>Returns or sets the vertex of the quadrangle.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point1 {
			get { return point1; }
			set  { point1 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the quadrangle.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point2 {
			get { return point2; }
			set  { point2 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the quadrangle.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point3 {
			get { return point3; }
			set  { point3 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the quadrangle.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point4 {
			get { return point4; }
			set  { point4 = value; }
	}
		
		/// <summary>Returns a string representation of this instance.</summary>
		/// <returns>A <see cref="String"/> listing the vertices of the quadrangle.</returns>
		public override string ToString() {
			return String.Format(CultureInfo.InvariantCulture, "{{{0}, {1}, {2}, {3}}}", point1, point2, point3, point4);
	}
}
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using QuaneniaSoftware.Windows.Data;
namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {

	/// <summary>Represents a 5-sided object in which all sides are straight lines.</summary>
	internal struct Pentagon {
		private Point point1;
		private Point point2;
		private Point point3;
		private Point point4;
		private Point point5;

		/// <summary>Initializes a new <c>Pentagon</c> instance.</summary>
		/// <param name="point1">A point describing the vertex of the pentagon.</param>
		/// <param name="point2">A point describing the vertex of the pentagon.</param>
		/// <param name="point3">A point describing the vertex of the pentagon.</param>
		/// <param name="point4">A point describing the vertex of the pentagon.</param>
		/// <param name="point5">A point describing the vertex of the pentagon.</param>
		public Pentagon(Point point1, Point point2, Point point3, Point point4, Point point5) {
			this.point1 = point1;
			this.point2 = point2;
			this.point3 = point3;
			this.point4 = point4;
			this.point5 = point5;
	}
		
		/// <summary>Returns the bounds of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Rect Bounds {
			get {
				double maxX = MathHelper.Max(point1.X, point2.X, point3.X, point4.X, point5.X);
				double minX = MathHelper.Min(point1.X, point2.X, point3.X, point4.X, point5.X);
				double maxY = MathHelper.Max(point1.Y, point2.Y, point3.Y, point4.Y, point5.Y);
				double minY = MathHelper.Min(point1.Y, point2.Y, point3.Y, point4.Y, point5.Y);
				return new Rect(minX, minY, maxX - minX, maxY - minY);
			}
	}
		
		/// <summary>Determines whether this <c>Pentagon</c> structure has the same value as another <c>Pentagon</c> structure.</summary>
		/// <returns>True if the value of this <c>Pentagon</c> structure is the same as the value parameter; otherwise, false.</returns>
		/// <param name="other">The other <c>Pentagon</c> to compare to this one.</param>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public bool Equals(Pentagon other) {
			return (this == other);
		}

		/// <summary>Determines whether this object is the same as another object.</summary>
		/// <param name="o">The object to compare to this one.</param>
		/// <returns>True if the objects are the same; otherwise, false.</returns>
		public override bool Equals(object o) {
			if (o is Pentagon) return (this == (Pentagon)o);
			return false;
	}
		
		/// <summary>Returns a hash code for this <c>Pentagon</c> structure.</summary>
		/// <returns>An integer value that specifies a hash value for this <c>Pentagon</c> structure.</returns>
		public override int GetHashCode() {
			return point1.GetHashCode() ^ point2.GetHashCode() ^ point3.GetHashCode() ^ point4.GetHashCode() ^ point5.GetHashCode();
		}

		/// <summary>Returns a value indicating whether one <c>Pentagon</c> represents the same object in space as the other <c>Pentagon</c>.</summary>
		/// <param name="pentagon1">The first <c>Pentagon</c> to compare.</param>
		/// <param name="pentagon2">The second <c>Pentagon</c> to compare.</param>
		/// <returns>True if the two <c>Pentagon</c> instances represent the same object; otherwise, false.</returns>
		public static bool operator ==(Pentagon pentagon1, Pentagon pentagon2) {
			return (pentagon1.Point1 == pentagon2.Point1) &&
				(pentagon1.Point2 == pentagon2.Point2) &&
				(pentagon1.Point3 == pentagon2.Point3) &&
				(pentagon1.Point4 == pentagon2.Point4) &&
				(pentagon1.Point5 == pentagon2.Point5);
	}
		
		/// <summary>Returns a value indicating whether one <c>Pentagon</c> represents a different object in space as the other <c>Pentagon</c>.</summary>
		/// <param name="pentagon1">The first <c>Pentagon</c> to compare.</param>
		/// <param name="pentagon2">The second <c>Pentagon</c> to compare.</param>
		/// <returns>True if the two <c>Pentagon</c> instances represent a different object; otherwise, false.</returns>
		public static bool operator !=(Pentagon pentagon1, Pentagon pentagon2) {
		return !(pentagon1 == pentagon2);
		}

		/// <summary>Returns or sets the vertex of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point1 {
			get { return point1; }
			set { point1 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point2 {
			get { return point2; }
			set  { point2 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point3 {
			get { return point3; }
			set  { point3 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point4 {
			get { return point4; }
			set { point4 = value; }
	}
		
		/// <summary>Returns or sets the vertex of the pentagon.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public Point Point5 {
			get { return point5; }
			set  { point5 = value; }
	}
		
		/// <summary>Returns a string representation of this instance.</summary>
		/// <returns>A <see cref="String"/> listing the vertices of the pentagon.</returns>
		public override string ToString() {
			return String.Format(CultureInfo.InvariantCulture, "{{{0}, {1}, {2}, {3}, {4}}}", point1, point2, point3, point4, point5);
	}
}
}

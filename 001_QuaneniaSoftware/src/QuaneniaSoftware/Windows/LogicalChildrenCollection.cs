using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows
{
	/// <summary>
	/// Represents a collection that does not allow <c>null</c> items and hands its items to a logical parent,
	/// and to the visual children of that parent when it is an <see cref="IVisualParent"/>.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public class LogicalChildrenCollection<T> : Collection<T>
	{
		// Fields
		private ILogicalParent parent;
		private bool notifyParent;

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalChildrenCollection{T}"/> class.
		/// </summary>
		/// <param name="parent">The logical parent of the items.</param>
		/// <param name="notifyParent">Whether the parent is told of added and removed items.</param>
		public LogicalChildrenCollection(ILogicalParent parent, bool notifyParent)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			this.parent = parent;
			this.notifyParent = notifyParent;
		}

		private void Attach(T item)
		{
			if (!this.notifyParent) return;
			this.parent.AddLogicalChild(item);
			IVisualParent visualParent = this.parent as IVisualParent;
			Visual visual = item as Visual;
			if (visualParent != null && visual != null)
				visualParent.AddVisualChild(visual);
		}

		private void Detach(T item)
		{
			if (!this.notifyParent) return;
			IVisualParent visualParent = this.parent as IVisualParent;
			Visual visual = item as Visual;
			if (visualParent != null && visual != null)
				visualParent.RemoveVisualChild(visual);
			this.parent.RemoveLogicalChild(item);
		}

		/// <summary>
		/// Removes all items, detaching each from the parent.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (T item in this)
				this.Detach(item);
			base.ClearItems();
		}

		/// <summary>
		/// Inserts an item and attaches it to the parent.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			if (item == null) throw new ArgumentNullException("item");
			base.InsertItem(index, item);
			this.Attach(item);
		}

		/// <summary>
		/// Removes an item and detaches it from the parent.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			this.Detach(item);
		}

		/// <summary>
		/// Replaces an item, detaching the old one and attaching the new one.
		/// </summary>
		protected override void SetItem(int index, T item)
		{
			if (item == null) throw new ArgumentNullException("item");
			T oldItem = this[index];
			base.SetItem(index, item);
			this.Detach(oldItem);
			this.Attach(item);
		}
	}
}

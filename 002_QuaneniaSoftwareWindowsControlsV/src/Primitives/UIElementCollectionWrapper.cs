/*
 * Exposes a UIElementCollection through both the generic IList<UIElement> and the non-generic
 * IList, forwarding each operation to the wrapped collection. Every member is an explicit
 * interface implementation, so callers reach it only through one of those interface types. Generic
 * members call the collection's typed methods. Non-generic members cast the collection to IList
 * and delegate there, so type checks and read-only state come from the wrapped collection itself.
 */
namespace QuaneniaSoftware.Windows.Controls.Views.Primitives {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

	internal class UIElementCollectionWrapper : IList<UIElement>, IList {
		
		private UIElementCollection elements;
		
        public UIElementCollectionWrapper(UIElementCollection elements) {
            // Rejecting null here means every forwarded call later has a target, since the field
            // is set only in this constructor.
            if (elements == null) throw new ArgumentNullException("elements");
            this.elements = elements;
        }
		
		#region ICollection<UIElement> Implementation

        void ICollection<UIElement>.Add(UIElement elementToAdd)          => elements.Add(elementToAdd);
        void ICollection<UIElement>.Clear()                              => elements.Clear();
        bool ICollection<UIElement>.Contains(UIElement element)          => elements.Contains(element);
        void ICollection<UIElement>.CopyTo(UIElement[] elementArray, Int32 index) => elements.CopyTo(elementArray, index);
        Int32 ICollection<UIElement>.Count                               => elements.Count;
        /// <summary>
        /// Reads the flag through the IList view, so the generic and non-generic IsReadOnly always
        /// report the same value.
        /// </summary>
        bool ICollection<UIElement>.IsReadOnly                           => ((IList)elements).IsReadOnly;
        
        /// <summary>
        /// Built from IndexOf and RemoveAt so it can report whether anything was removed. If the
        /// element is absent, IndexOf gives -1, nothing changes and false is returned. If the
        /// element occurs twice, only the first occurrence goes.
        /// </summary>
        bool ICollection<UIElement>.Remove(UIElement elementToRemove) {
			Int32 index = elements.IndexOf(elementToRemove);
			if (index != -1) {
				elements.RemoveAt(index);
				return true;
			}
			return false;
        }
		
		#endregion
		
		#region ICollection Implementation
		
        void ICollection.CopyTo(Array array, Int32 index)                => elements.CopyTo(array, index);
        Int32 ICollection.Count                                          => elements.Count;
        bool ICollection.IsSynchronized                                  => elements.IsSynchronized;
        object ICollection.SyncRoot                                      => elements.SyncRoot;
		
		#endregion
		
		#region IEnumerable Implementation

		/// <summary>
		/// Each item is cast with 'as', so an entry that is not a UIElement is yielded as null
		/// instead of throwing.
		/// </summary>
		IEnumerator<UIElement> IEnumerable<UIElement>.GetEnumerator() {
			foreach (object element in elements) yield return element as UIElement;
		}
		
		/// <summary>
		/// Hands back the collection's own enumerator unchanged, with no per-item cast.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()                          => elements.GetEnumerator();
		
		#endregion
		
		#region IList<UIElement> Implementation
		
        Int32 System.Collections.Generic.IList<UIElement>.IndexOf(UIElement element) => elements.IndexOf(element);
        void System.Collections.Generic.IList<UIElement>.Insert(Int32 index, UIElement element) => elements.Insert(index, element);
        void System.Collections.Generic.IList<UIElement>.RemoveAt(Int32 index) => elements.RemoveAt(index);
        UIElement System.Collections.Generic.IList<UIElement>.this[Int32 index] { get => elements[index]; set => elements[index] = value; }

		#endregion
		
		#region IList Implementation

		/// <summary>
		/// The object argument reaches the collection's IList implementation as is, so that
		/// collection decides what happens with a value that is not a UIElement.
		/// </summary>
		int IList.Add(object value)                                      => ((IList)elements).Add(value);
        void IList.Clear()                                               => elements.Clear();
        bool IList.Contains(object value)                                => ((IList)elements).Contains(value);
        int IList.IndexOf(object value)                                  => ((IList)elements).IndexOf(value);
        void IList.Insert(int index, object value)                       => ((IList)elements).Insert(index, value);
        bool IList.IsFixedSize                                           => ((IList)elements).IsFixedSize;
        bool IList.IsReadOnly                                            => ((IList)elements).IsReadOnly;
        void IList.Remove(object value)                                  => ((IList)elements).Remove(value);
        void IList.RemoveAt(int index)                                   => ((IList)elements).RemoveAt(index);
        object IList.this[int index] { get => ((IList)elements)[index]; set => ((IList)elements)[index] = value; }
		
		#endregion
		
	}
}

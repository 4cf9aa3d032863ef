using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Provides data for the <see cref="Led.LedStateChanged"/> routed event.
	/// </summary>
	public class LedStatePropertyChangedRoutedEventArgs : RoutedEventArgs {

		private LedState oldValue;
		private LedState newValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="LedStatePropertyChangedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The routed event.</param>
		/// <param name="oldValue">The previous state.</param>
		/// <param name="newValue">The new state.</param>
		public LedStatePropertyChangedRoutedEventArgs(RoutedEvent routedEvent, LedState oldValue, LedState newValue)
			: base(routedEvent) {
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		/// <summary>
		/// Gets the new state.
		/// </summary>
		public LedState NewValue {
			get { return this.newValue; }
		}

		/// <summary>
		/// Gets the previous state.
		/// </summary>
		public LedState OldValue {
			get { return this.oldValue; }
		}

		/// <summary>
		/// Calls the handler the event is registered with.
		/// </summary>
		/// <param name="genericHandler">The handler.</param>
		/// <param name="genericTarget">The target on which the handler is called.</param>
		protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget) {
			((EventHandler<LedStatePropertyChangedRoutedEventArgs>)genericHandler)(genericTarget, this);
		}
	}
}

using System;
using Xamarin.Forms;

namespace Quavero.Mobile.Behaviors
{
	/// <summary>
	/// Base class for behaviours that need the control they are attached to. It copies that
	/// control's binding context onto the behaviour.
	/// </summary>
	public class BehaviorBase<T> : Behavior<T> where T : BindableObject
	{
		T associatedObject;
		public T AssociatedObject
		{
			get { return associatedObject; }
			private set
			{
				// Raises no change notice when the same object is set again.
				if (Equals(associatedObject, value))
					return;

				associatedObject = value;
				OnPropertyChanged();
			}
		}

		protected override void OnAttachedTo(T bindable)
		{
			base.OnAttachedTo(bindable);
			AssociatedObject = bindable;

			// Copied at once, because the changed event below fires only on later changes.
			if (bindable.BindingContext != null)
				BindingContext = bindable.BindingContext;

			// Removed again in OnDetachingFrom. Otherwise the control keeps a reference to this
			// behaviour.
			bindable.BindingContextChanged += OnBindingContextChanged;
		}

		protected override void OnDetachingFrom(T bindable)
		{
			base.OnDetachingFrom(bindable);

			bindable.BindingContextChanged -= OnBindingContextChanged;

			AssociatedObject = null;
		}

		void OnBindingContextChanged(object sender, EventArgs e)
		{
			OnBindingContextChanged();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Keeps the behaviour's context in step with the control's.
			BindingContext = AssociatedObject.BindingContext;
		}
	}
}

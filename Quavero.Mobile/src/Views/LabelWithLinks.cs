using System;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
	public class LabelWithLinks : Label
	{
		public static readonly BindableProperty FromUserIdProperty = BindableProperty.Create(nameof(FromUserId), typeof(string), typeof(string), default(string), BindingMode.OneWay, default(BindableProperty.ValidateValueDelegate), default(BindableProperty.BindingPropertyChangedDelegate), default(BindableProperty.BindingPropertyChangingDelegate), default(BindableProperty.CoerceValueDelegate), default(BindableProperty.CreateDefaultValueDelegate));

		public LabelWithLinks()
		{
		}

		public string FromUserId
		{
			get { return (string)GetValue(FromUserIdProperty); }
			set
			{
				// Ordinal comparison; an unchanged value (including null to null) raises no change
				// notification.
				if (string.Equals(this.FromUserId, value, StringComparison.Ordinal))
					return;

				SetValue(FromUserIdProperty, value);
				OnPropertyChanged();
			}
		}

		public bool IsClickable
		{
			get
			{
				// Always false here, whatever the text or FromUserId.
				return false;
			}
		}
	}
}

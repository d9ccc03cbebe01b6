using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Quavero.Res;

namespace Quavero.Mobile.Pages.Common
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PickCountryCodePopupPage : PopupPage
	{
		Action onCancel;
		TaskCompletionSource<bool> taskCompletion;

		public static readonly BindableProperty SupportedCallingCodesProperty =
			BindableProperty.Create (nameof (SupportedCallingCodes), typeof(List<string>),
				typeof(PickCountryCodePopupPage), new List<string> (), BindingMode.OneWayToSource, 
			 	propertyChanged: OnSupportedCallingCodesPropertyChanged);

		/// <summary>
		/// Rebuilt on each read. A null list gives an empty list, and empty search text returns the
		/// full list instance. Otherwise it keeps entries whose display text contains the search
		/// text, ignoring case.
		/// </summary>
		public List<string> SupportedCallingCodesFilter => SupportedCallingCodes == null ? new List<string>():
			string.IsNullOrEmpty(entrySearch.Text) ? SupportedCallingCodes :
			SupportedCallingCodes.Where(c => c.ToLower().Contains(entrySearch.Text.ToLower())).ToList();

		public List<string> SupportedCallingCodes {
			get { return (List<string>)GetValue (SupportedCallingCodesProperty); }
			private set {
				// List Equals compares references, so reassigning the same instance raises no
				// notifications.
				if (Equals (SupportedCallingCodes, value))
					return;

				SetValue (SupportedCallingCodesProperty, value);
				OnPropertyChanged (nameof(SupportedCallingCodesFilter));
				OnPropertyChanged (nameof(SupportedCallingCodes));
			}
		}

		/// <summary>
		/// Raises the filter notification so the bound ListView refreshes whenever the bindable
		/// value changes.
		/// </summary>
		static void OnSupportedCallingCodesPropertyChanged (BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as PickCountryCodePopupPage).OnPropertyChanged (nameof(SupportedCallingCodesFilter));	
		}

		public PickCountryCodePopupPage (Action<string> onSelectionChanged, Action onCancel = null)
		{
			var phoneSupportedRegions = PhoneNumberUtil.GetPhoneSupportedRegions ();
			var supportedCallingCodes = phoneSupportedRegions.Keys.ToList ();
			// Indices of the codes ordered by country name, so each display entry reads
			// "Name(code)" in name order; a code "44" mapped to name "N" shows as "N(44)".
			var correctOrder = Enumerable.Range (0, supportedCallingCodes.Count)
				.OrderBy (i => phoneSupportedRegions [supportedCallingCodes [i]])
				.ToList ();
			var supportedCallingCodesDisplay = correctOrder
				.Select (i => phoneSupportedRegions [supportedCallingCodes [i]] + "(" + supportedCallingCodes [i] + ")")
				.ToList ();
			supportedCallingCodes = correctOrder
				.Select(i => supportedCallingCodes[i])
				.ToList ();
			Init (supportedCallingCodesDisplay, onSelectionChanged, onCancel);
		}

		public PickCountryCodePopupPage (List<string> supportedCallingCodes, Action<string> onSelectionChanged, Action onCancel)
		{ 
			Init (supportedCallingCodes, onSelectionChanged, onCancel);
		}

		void Init (List<string> supportedCallingCodes, Action<string> onSelectionChanged, Action onCancel)
		{
			InitializeComponent ();

			CloseWhenBackgroundIsClicked = true;

			SupportedCallingCodes = supportedCallingCodes;
			this.onCancel = onCancel;

			// Reports the tapped display string, then completes a pending Show with true.
			// TrySetResult ignores any later completion.
			listView.ItemTapped += (sender, e) => {
				if (e.Item != null)
					onSelectionChanged?.Invoke (e.Item.ToString ());

				taskCompletion?.TrySetResult (true);
			};

			entrySearch.TextChanged += (sender, e) => {
				OnPropertyChanged (nameof(SupportedCallingCodesFilter));
			};

			cancelButton.Clicked += (sender, args) => {
				onCancel?.Invoke ();
				Navigation?.PopPopupAsync();
				taskCompletion?.TrySetResult (false);
			};
		}

		public async Task<bool> Show()
		{
			// Created before the push, so a tap during the push still completes it.
			taskCompletion = new TaskCompletionSource<bool> ();
			await Navigation?.PushPopupAsync (this);
			return await taskCompletion.Task;
		}

		protected override bool OnBackgroundClicked ()
		{
			// The platform closes the popup itself, so only a pending Show is completed here.
			var close = base.OnBackgroundClicked ();
			if (close)
				taskCompletion?.TrySetResult (false);
			return close;
		}
	}
}

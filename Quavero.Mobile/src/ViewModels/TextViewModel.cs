using Quavero.Mobile.Services;
using System;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Plain text page that shows a title and a body.
	/// </summary>
	public class TextViewModel : ViewModel
	{
		private string description;

		public string Description
		{
			get { return description; }
			set
			{
				// The comparison is ordinal, so a change in letter case alone still raises
				// PropertyChanged.
				if (string.Equals(description, value, StringComparison.Ordinal))
					return;

				description = value;
				OnPropertyChanged(nameof(Description));
			}
		}

		public TextViewModel(
            IApp app,
            IDialogsService dialogsService,
				  INavigationService navigationService,
				  IInsightsService insightsService)
			: base(app, dialogsService, navigationService, insightsService)
		{
		}

		public override void Init(object args)
		{
			if (args != null)
			{
				// Expects a Tuple of title and description. A null argument leaves both unchanged.
				// Any other type makes this cast throw.
				var temp = (Tuple<string, string>)args;

				if (temp != null)
				{
					Title = temp.Item1;
					Description = temp.Item2;
				}
			}
		}
	}
}

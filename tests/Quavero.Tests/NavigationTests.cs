using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Pages;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.PageLocator;
using Quavero.Mobile.Services;
using Quavero.Mobile.Services.Implementations;
using Quavero.Tests.Navigation.Pages;
using Quavero.Tests.Navigation.ViewModels;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// NavigationService over Forms' navigation, with pages found by PageLocator (XxxViewModel -> XxxPage).
	public class NavigationTests
	{
		public class NullProxy : DispatchProxy
		{
			protected override object Invoke(MethodInfo method, object[] args) => null;
		}

		class TestApp : Application
		{
			public IContainer Container { get; }

			public TestApp()
			{
				var builder = new ContainerBuilder();
				builder.RegisterType<PageLocator>().As<IPageLocator>().SingleInstance();
				builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
				builder.RegisterType<DialogsService>().As<IDialogsService>().SingleInstance();
				builder.RegisterInstance(DispatchProxy.Create<IApp, NullProxy>());
				builder.RegisterInstance(DispatchProxy.Create<IInsightsService, NullProxy>());
				builder.RegisterType<HomeViewModel>();
				builder.RegisterType<MenuViewModel>();
				builder.RegisterType<NoteViewModel>();
				builder.RegisterType<PickClubsViewModel>();
				builder.RegisterType<TextViewModel>();
				Container = builder.Build();
				Resources = new ResourceDictionary { { "DesignTextColor", Color.Black } }; // read by TextPage
			}
		}

		static INavigationService StartAtHome()
		{
			FormsBootstrap.Init();
			var navigation = new TestApp().Container.Resolve<INavigationService>();
			navigation.SetMainViewModel<HomeViewModel>();
			return navigation;
		}

		static NavigationPage MainNavigationPage => (NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail;

		[Fact]
		public async Task Pushed_page_is_found_by_name_bound_to_its_view_model_and_given_its_args()
		{
			var navigation = StartAtHome();

			await navigation.NavigateToAsync<TextViewModel>(Tuple.Create("About", "Nights out"));

			var master = (MasterDetailPage)Application.Current.MainPage;
			Assert.IsType<MenuPage>(master.Master);
			var page = Assert.IsType<TextPage>(MainNavigationPage.CurrentPage);
			var viewModel = Assert.IsType<TextViewModel>(page.BindingContext);
			Assert.Equal("Nights out", viewModel.Description);
			Assert.Equal("About", page.Title); // the page's title is bound to the view model's
			Assert.Same(viewModel, navigation.CurrentViewModel);
			Assert.Equal(new[] { typeof(HomeViewModel), typeof(TextViewModel) }, navigation.GetNavigationStack().Select(vm => vm.GetType()));
		}

		[Fact]
		public async Task Multi_selection_returns_its_result_when_done()
		{
			var navigation = StartAtHome();
			Club a = new Club { Id = "a" }, b = new Club { Id = "b" }, c = new Club { Id = "c" };

			var selecting = navigation.NavigateToMultiSelection<PickClubsViewModel, Club>(
				new MultipleSelectionOptions<Club> { InitialSelection = new[] { a, b } });
			var picker = Assert.IsType<PickClubsViewModel>(navigation.CurrentViewModel);
			Assert.False(selecting.IsCompleted);
			picker.SelectableItems = new ObservableCollection<Selection<Club>>
			{
				new Selection<Club> { Item = a, Selected = true },
				new Selection<Club> { Item = b, Selected = false },
				new Selection<Club> { Item = c, Selected = true },
			};
			picker.Done.Execute(null);

			var result = await selecting.WaitAsync(TimeSpan.FromSeconds(5));
			Assert.Equal(MultipleSelectionResultStatus.Done, result.Status);
			Assert.Equal(new[] { "a", "c" }, result.SelectedItems.Select(x => x.Id));
			Assert.Equal(new[] { "b" }, result.DeselectedItems.Select(x => x.Id));
			Assert.IsType<HomeViewModel>(navigation.CurrentViewModel); // the picker was popped
		}

		[Fact]
		public async Task Popped_modal_is_closed()
		{
			var navigation = StartAtHome();

			await navigation.NavigateToModalAsync<NoteViewModel>("terms");
			var modal = Assert.IsType<NoteViewModel>(navigation.CurrentModalViewModel);
			Assert.IsType<HomeViewModel>(navigation.CurrentViewModel);

			await navigation.PopModalAsync();

			Assert.Null(navigation.CurrentModalViewModel);
			Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
			Assert.True(modal.Closed);
		}
	}
}

namespace Quavero.Tests.Navigation.ViewModels
{
	public class HomeViewModel : Quavero.Mobile.ViewModels.ViewModel
	{
		public HomeViewModel(IApp app, IDialogsService dialogs, INavigationService navigation, IInsightsService insights)
			: base(app, dialogs, navigation, insights) { }

		public override Type DrawerMenuViewModelType => typeof(MenuViewModel);
	}

	public class MenuViewModel : Quavero.Mobile.ViewModels.ViewModel
	{
		public MenuViewModel(IApp app, IDialogsService dialogs, INavigationService navigation, IInsightsService insights)
			: base(app, dialogs, navigation, insights)
		{
			Title = "Menu"; // Forms wants a title on the drawer page
		}
	}

	public class NoteViewModel : Quavero.Mobile.ViewModels.ViewModel
	{
		public NoteViewModel(IApp app, IDialogsService dialogs, INavigationService navigation, IInsightsService insights)
			: base(app, dialogs, navigation, insights) { }

		public string Note { get; private set; }
		public bool Closed { get; private set; }

		public override void Init(object args)
		{
			Note = (string)args;
			Title = Note;
		}

		public override void OnClosing() => Closed = true;
	}

	public class PickClubsViewModel : Quavero.Mobile.ViewModels.MultiSelectionViewModel<Club>
	{
		public PickClubsViewModel(IApp app, IDialogsService dialogs, INavigationService navigation, IInsightsService insights)
			: base(null, app, dialogs, navigation, insights) { }
	}
}

namespace Quavero.Tests.Navigation.Pages
{
	public class HomePage : Quavero.Mobile.Pages.QuaveroPage { }
	public class MenuPage : Quavero.Mobile.Pages.QuaveroPage { }
	public class NotePage : Quavero.Mobile.Pages.QuaveroPage { }
	public class PickClubsPage : Quavero.Mobile.Pages.QuaveroPage { }
}

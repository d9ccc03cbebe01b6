using System;
using Xamarin.Forms;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Quavero.Res;
namespace Quavero.Mobile.Pages
{
    public partial class GroupDateOfBirthPage : QuaveroPage
    {
        public GroupDateOfBirthPage()
        {
            InitializeComponent();
            // Needs InitializeComponent first, which creates datePicker; blocks picking any date
            // after today.
            datePicker.MaximumDate = DateTime.Today;
        }

        void HandleDateSelected(object sender, DateChangedEventArgs e)
        {
            // Selections are dropped unless the binding context is this view model.
            var vm = BindingContext as GroupDateOfBirthViewModel;
            if (vm != null)
            {
                vm.SelectedDate = e.NewDate;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            datePicker.Focus();
        }
    }
}

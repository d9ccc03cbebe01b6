using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Quavero.DTO.Requests;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    public partial class TablePricesView : ContentView
    {
        public static readonly BindableProperty SelectTablePriceCommandProperty =
            BindableProperty.Create("SelectTablePriceCommand", typeof(ICommand), typeof(TablePricesView),
                null, BindingMode.OneWay, null,
                OnSelectTablePriceCommandPropertyChanged);

        public ICommand SelectTablePriceCommand
        {
            get => (ICommand) GetValue(SelectTablePriceCommandProperty);
            private set
            {
                // Skipping equal values avoids a redundant store and change notification.
                if (Equals(SelectTablePriceCommand, value))
                {
                    return;
                }

                SetValue(SelectTablePriceCommandProperty, value);
                OnPropertyChanged();
            }
        }

        private static void OnSelectTablePriceCommandPropertyChanged(BindableObject bindable,
            object oldValue,
            object newValue)
        {
            var view = bindable as TablePricesView;
            // Passes the command to the list so tapping a row runs it.
            view.tablePricesList.ItemTappedCommand = view.SelectTablePriceCommand;
        }

        public static readonly BindableProperty TablePricesProperty =
            BindableProperty.Create("TablePrices", typeof(IList<TablePrice>), typeof(TablePricesView),
                null, BindingMode.OneWay, null,
                OnTablePricesPropertyChanged);

        /// <summary>
        /// With no app or city, the null name formats as empty text.
        /// </summary>
        public string NoTablePriceText => string.Format(QuaveroRes.NoTablePrice, App.CurrentApp?.CurrentCity?.Name);

        public IList<TablePrice> TablePrices
        {
            get => (IList<TablePrice>) GetValue(TablePricesProperty);
            private set
            {
                if (Equals(TablePrices, value))
                {
                    return;
                }

                SetValue(TablePricesProperty, value);
                OnPropertyChanged();
            }
        }

        private static void OnTablePricesPropertyChanged(BindableObject bindable,
            object oldValue,
            object newValue)
        {
            var view = bindable as TablePricesView;
            // ToList hands the list a fresh copy, so later edits to the bound list show only after
            // TablePrices is set again.
            view.tablePricesList.ItemsSource = view.TablePrices?.ToList() ?? new List<TablePrice>();
            // The city name is read now, when prices change, so a later city switch keeps the old
            // text until prices are reset.
            view.noTablePrice.Text = view.NoTablePriceText;
        }

        public TablePricesView()
        {
            InitializeComponent();
            this.tablePricesList.OnGetItemView = itemView =>
            {
                var priceItemView = itemView as TablePriceItemView;
                if (priceItemView != null)
                {
                    // The Book button appears only when a select command is set, checked as each
                    // item view is produced.
                    priceItemView.GridBookButton.IsVisible = this.SelectTablePriceCommand != null;
                }
            };
        }

        void TermsAndConditionsTapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.nightlife-venues.example/TermsAndConditions"));
        }
    }
}

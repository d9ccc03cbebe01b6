using Quavero.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
namespace Quavero.Mobile.Pages
{
    public class QuaveroPage : ContentPage, IQuaveroPage
    {
        public QuaveroPage()
        {
            this.BackgroundColor = ExportedColors.ThemeColor;
            // On iOS, content stays inside the safe area.
            this.On<iOS>().SetUseSafeArea(true);
        }
        public void SetBinding<TSource>(
            BindableProperty targetProperty,
            Expression<Func<TSource, object>> sourceProperty,
            BindingMode mode = BindingMode.Default,
            IValueConverter converter = null,
            string stringFormat = null)
        {
            BindableObjectExtensions.SetBinding<TSource>(
                this,
                targetProperty,
                sourceProperty,
                mode,
                converter,
                stringFormat);
        }
        public event PageClosedEventHandler PageClosing;
        public void OnPageClosing()
        {
            PageClosing?.Invoke(this, new EventArgs());
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var viewModel = this.BindingContext as IViewModel;
            // With no view model or a null list, the toolbar is left as it is.
            if (viewModel?.ToolbarItems == null) return;
            viewModel.ToolbarItems.CollectionChanged += ViewModel_ToolbarItems_CollectionChanged;
            foreach (var toolBarItem in viewModel.ToolbarItems)
            {
                // Duplicates are matched by Text, and the first item with a given text wins. A
                // page item already carrying that text is kept.
                if (this.ToolbarItems.All(x => x.Text != toolBarItem.Text))
                {
                    this.ToolbarItems.Add(toolBarItem);
                }
            }
        }
        void ViewModel_ToolbarItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The view model may change its list off the UI thread, so the toolbar is rebuilt on
            // the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The list is rebuilt from the view model's current items rather than patched from
                // the event's changes. After this clear, only the view model's items remain; items
                // the page added itself are dropped.
                this.ToolbarItems.Clear();
                var observableCollection = sender as ObservableCollection<ToolbarItem>;
                if (observableCollection == null) return;
                var toolBarItems = this.ToolbarItems;
                foreach (var item in observableCollection)
                {
                    if (toolBarItems.All(x => x.Text != item.Text))
                    {
                        this.ToolbarItems.Add(item);
                    }
                }
            });
        }
        #region Explicit Interface Implementation
        IList<ToolbarItem> IQuaveroPage.ToolbarItems => this.ToolbarItems;
        string IQuaveroPage.Title
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        FileImageSource IQuaveroPage.Icon
        {
            get { return this.Icon; }
            set { this.Icon = value; }
        }
        object IQuaveroPage.BindingContext 
        {
            get { return this.BindingContext; }
            set { this.BindingContext = value; } 
        }
        event EventHandler IQuaveroPage.Appearing
        {
            add { this.Appearing += value; }
            remove { this.Appearing -= value; }
        }
        event EventHandler IQuaveroPage.Disappearing
        {
            add { this.Disappearing += value; }
            remove { this.Disappearing -= value; }
        }
        void IQuaveroPage.SetBinding(BindableProperty targetProperty, string path)
        {
            Xamarin.Forms.BindableObjectExtensions.SetBinding(this, targetProperty, path);
        }
        #endregion
    }
}

using System;

using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

using Autofac;

using Quavero.Enum;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Pages;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

using Application = Xamarin.Forms.Application;
using IOnClickListener = Android.Views.View.IOnClickListener;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using NavigationPageRenderer = Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using View = Android.Views.View;

[assembly: ExportRenderer (typeof (NavigationPage), typeof (CustomNavigationRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    /// <summary>
    /// Renders every NavigationPage. It blanks the toolbar title, sends the toolbar navigation
    /// button to the drawer menu or a back step, and turns the drawer swipe off on media pages.
    /// </summary>
    public class CustomNavigationRenderer : NavigationPageRenderer
    {
        private Toolbar _toolbar;
        private ClickListener _clickListener;

        protected override void OnElementChanged (ElementChangedEventArgs<NavigationPage> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (e.NewElement != null)
                {
                    // Only the first Toolbar among the direct children is kept. If none is found
                    // here, _toolbar stays null and every later SetOnClickListener call returns
                    // early.
                    for (var i = 0; i < ChildCount; i++)
                    {
                        var toolbar = GetChildAt(i) as Toolbar;
                        if (toolbar == null)
                            continue;

                        _toolbar = toolbar.JavaCast<Toolbar>();
                        SetOnClickListener();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                (Application.Current as IApp)?.Container.Resolve<IInsightsService>().ReportException(ex, Severity.Error);
            }
        }

        /// <summary>
        /// Runs on every property change of the NavigationPage, including CurrentPage, so the
        /// drawer swipe follows whichever page is on top.
        /// </summary>
        protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);


            if (Element != null)
            {
                if (Element.CurrentPage is IMediaGalleryPage || Element.CurrentPage is PhotoDetailPage)
                {
                    SetGestureValue(false);
                }
                else
                {
                    SetGestureValue(true);
                }

                // The listener is also set on attach and on every layout. The same cached instance
                // is reused each time.
                SetOnClickListener();
            }
        }

        /// <summary>
        /// Walks up the parents to the nearest MasterDetailPage. With none in the chain, nothing
        /// changes.
        /// </summary>
        private void SetGestureValue(bool isGestureEnabled)
        {
            MasterDetailPage masterDetail = null;

            for (Xamarin.Forms.Element element = Element.Parent; element != null; element = element.Parent)
            {
                if (element is MasterDetailPage)
                {
                    masterDetail = element as MasterDetailPage;
                    break;
                }
            }

            if (masterDetail != null)
            {
                masterDetail.IsGestureEnabled = isGestureEnabled;
            }
        }

        protected override void OnAttachedToWindow ()
        {
            base.OnAttachedToWindow();

            SetOnClickListener();
        }

        protected override void OnLayout (bool changed, int l, int t, int r, int b)
        {
            try
            {
                base.OnLayout(changed, l, t, r, b);

                SetOnClickListener();

                if (_toolbar != null)
                {
                    // This runs on every layout pass, so any title put on the toolbar is blanked
                    // again after each layout.
                    _toolbar.Title = string.Empty;
                }
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.Container.Resolve<IInsightsService>().ReportException(ex, Severity.Error);
            }
        }

        private void SetOnClickListener ()
        {
            if (_toolbar == null)
            {
                return;
            }

            // The listener is built once and captures Element at that moment. A later element swap
            // keeps the old reference.
            if(_clickListener == null)
            {
                _clickListener = new ClickListener(Element);
            }

            _toolbar.SetNavigationOnClickListener(_clickListener);
        }

        private class ClickListener : Java.Lang.Object, IOnClickListener
        {
            private readonly NavigationPage _element;
            private readonly INavigationService _navigationService;

            public ClickListener (NavigationPage element)
            {
                _element = element;
                _navigationService = (Application.Current as IApp).Container.Resolve<INavigationService>();
            }

            public async void OnClick (View v)
            {
                if(_element == null || _element.CurrentPage == null)
                {
                    return;
                }

                // On a root page the button opens or closes the drawer instead of going back.
                if (_navigationService.IsRootPage)
                {
                    _navigationService.ToggleDrawerMenu();
                }
                else
                {
                    // A view model implementing ICanCancelClosing can stop the pop by returning
                    // false from CanClose.
                    if (_element.CurrentPage.BindingContext is ICanCancelClosing vm && !await vm.CanClose())
                    {
                        return;
                    }

                    await _element.PopAsync();
                }
            }
        }
    }
}

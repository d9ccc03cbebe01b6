using System.Runtime.CompilerServices;
using Quavero.Mobile.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlogHeaderDataTemplate : ContentView
    {
        /// <summary>
        /// Default Blog matches the XAML, where only ImageBlog starts visible; the default raises
        /// no change, so both must agree.
        /// </summary>
        public static readonly BindableProperty CategoryProperty =
            BindableProperty.Create(nameof(Category), typeof(BlogCategory), typeof(BlogHeaderDataTemplate), BlogCategory.Blog, BindingMode.TwoWay);

        public BlogHeaderDataTemplate()
        {
            InitializeComponent(); 
        }

        public BlogCategory Category
        {
            get { return (BlogCategory)GetValue(CategoryProperty); }
            set
            {
                if (Category == value) return;
                SetValue(CategoryProperty, value);
                OnPropertyChanged();
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Runs for changes made through SetValue, bindings included, and again for the
            // setter's own call, since both use the name "Category".
            if (propertyName == CategoryProperty.PropertyName)
            {
                switch (Category)
                {
                    // Fun, like unknown values, leaves the indicators as they were.
                    case BlogCategory.Fun:
                        break;
                    case BlogCategory.Blog:
                        ImageBlog.IsVisible = true;
                        ImageJobs.IsVisible = false;
                        ImagePromoter.IsVisible = false;
                        break;
                    case BlogCategory.Jobs:
                        ImageBlog.IsVisible = false;
                        ImageJobs.IsVisible = true;
                        ImagePromoter.IsVisible = false;
                        break;
                    // Seen only while its tab's StackLayout is visible, which follows
                    // IsUserPromoter.
                    case BlogCategory.PromoterNews:
                        ImageBlog.IsVisible = false;
                        ImageJobs.IsVisible = false;
                        ImagePromoter.IsVisible = true;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}

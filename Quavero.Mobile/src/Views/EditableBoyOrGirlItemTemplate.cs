using Quavero.Enum;
using Quavero.Res;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// An anonymous guest (a Selection of a Friendship) being added to a group: a girl or boy
    /// icon after the guest's gender, an entry for the guest's first name, and a cross that runs
    /// the selection's DeleteCommand with the selection.
    /// </summary>
    public class EditableBoyOrGirlItemTemplate : ContentView
    {
        public EditableBoyOrGirlItemTemplate()
        {
            Padding = new Thickness(10, 5);

            var genderImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            // Only Female and Male set a source, so any other gender leaves the image blank.
            genderImage.Triggers.Add(CreateGenderTrigger(Gender.Female, "Girl"));
            genderImage.Triggers.Add(CreateGenderTrigger(Gender.Male, "Boy"));

            var name = new Entry
            {
                Placeholder = QuaveroRes.FirstName,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Two-way, so typing writes straight into the guest's profile. The path is read from
            // the selection that is bound as this view's context.
            name.SetBinding(Entry.TextProperty, new Binding("Item.Friend.Profile.FirstName", BindingMode.TwoWay));

            var delete = new Label
            {
                FontFamily = FontAwesome.FontName,
                FontSize = 24,
                Text = "\uF00D",
                VerticalOptions = LayoutOptions.Center
            };
            // A dynamic resource, so the cross follows a change of the theme's DesignTextColor
            // while it is shown.
            delete.SetDynamicResource(Label.TextColorProperty, "DesignTextColor");
            var deleteTap = new TapGestureRecognizer();
            // DeleteCommand is looked up on the selection itself, and "." hands that same
            // selection over as the parameter.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteCommand");
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            delete.GestureRecognizers.Add(deleteTap);

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { genderImage, name, delete }
            };
        }

        private static DataTrigger CreateGenderTrigger(Gender gender, string image)
        {
            return new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Item.Friend.Profile.Gender"),
                Value = gender,
                Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(image) } }
            };
        }
    }
}

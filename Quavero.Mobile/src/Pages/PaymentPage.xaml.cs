using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class PaymentPage : QuaveroPage
    {
        public PaymentPage()
        {
            InitializeComponent();
        }

        void ExpiryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entryview = (Entry)sender;
            if (!string.IsNullOrEmpty(entryview.Text) && e.OldTextValue != null && e.NewTextValue != null)
            {
                //code to add / based on type of mm/yy
                if (e.OldTextValue.Length == 2 && e.OldTextValue.Length < e.NewTextValue.Length)
                {
                    // Typing a third digit after "12" gives "123", rewritten to "12/3"; the event
                    // raised by this assignment sees lengths 3 and 4 and changes nothing.
                    if (e.NewTextValue[2] != '/')
                        entryview.Text = e.NewTextValue.Insert(2, "/");
                }
                //drop the trailing / so only the month remains
                else if (e.NewTextValue.Length == 3)
                {
                    // Deleting back from "12/3" to "12/" leaves just "12".
                    entryview.Text = e.NewTextValue.Substring(0, 2);
                }

            }
        }
    }
}

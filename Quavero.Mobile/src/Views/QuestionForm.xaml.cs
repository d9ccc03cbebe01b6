using Xamarin.Forms;
using Quavero.DTO;
using Autofac;

namespace Quavero.Mobile.Views
{
    public partial class QuestionForm : Grid
    {
        public QuestionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the answer list is refreshed here; the question text updates through its own
        /// binding.
        /// </summary>
        public void Refresh()
        {

            AnswerList.SetContent();
        }
	}
}

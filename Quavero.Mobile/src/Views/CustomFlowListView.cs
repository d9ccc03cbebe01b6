using DLToolkit.Forms.Controls;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Adds no behaviour over FlowListView; the constructor only calls the base constructor.
    /// </summary>
    public class CustomFlowListView : FlowListView
    {
        public CustomFlowListView() : base()
        {
        }
    }
}

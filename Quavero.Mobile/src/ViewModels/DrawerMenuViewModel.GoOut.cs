using System.Windows.Input;
using Autofac;
using Quavero.Mobile.DataProcessors;

namespace Quavero.Mobile.ViewModels
{
    public partial class DrawerMenuViewModel
    {
        /// <summary>
        /// "Go out": starts the group wizard on a new group, as the "new group" buttons of the
        /// guest tabs do (a guest who is not signed in logs in first).
        /// </summary>
        public ICommand GoOut => new RelayCommandAsync(async () =>
        {
            await App.Container.Resolve<IGroupCreator>().CreateNewGroup();
        });
    }
}

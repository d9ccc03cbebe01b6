using System;
using System.Windows.Input;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Base of the relay commands: one execution at a time, errors go to the view model's
    /// ReportError with the given message.
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        protected readonly ViewModel vmodel;
        protected readonly string _message;
        protected bool successCommand;
        protected bool isExecuting;

        protected BaseCommand(IViewModel vModel, string message)
        {
            vmodel = vModel as ViewModel;
            _message = message;
        }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            return !isExecuting;
        }

        public virtual void Execute(object parameter)
        {
            isExecuting = true;
        }
    }
}

using Autofac;
using Quavero.Enum;
using Quavero.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// RelayCommand
    /// </summary>
    public class RelayCommand : BaseCommand
    {
        /// <summary>
        /// The command's execution method
        /// </summary>
        private Action executeAction;
        private readonly string _commandName;
        private IViewModel _viewModel;

        /// <summary>
        /// Instantiates a new command
        /// </summary>
        public RelayCommand(Action action, IViewModel vModel = null, string message = null, [CallerMemberName] string commandName = "Unnamed command")
            : base(vModel, message)
        {
            executeAction = action;
            _viewModel = vModel;
            // Filled by CallerMemberName with the member that built the command, e.g. "Done", and
            // sent with error reports.
            _commandName = commandName;
        }

        /// <summary>
        /// Executes a command if it can execute
        /// </summary>
        /// <param name="parameter">An object to use as parameter (not used)</param>
        public override void Execute(object parameter)
        {
            try
            {
                // Returning here still runs the finally block, so isExecuting is cleared even when
                // nothing ran.
                if (!CanExecute(parameter))
                {
                    return;
                }

                base.Execute(parameter);

                if (executeAction != null)
                {
                    executeAction.Invoke();
                }

                // Set only when the action returns without throwing.
                successCommand = true;
            }
            catch (Exception e)
            {
                // A view model handles the error through its own ReportError; without one, the
                // services are resolved from the app container and the message is shown in an
                // alert.
                if (vmodel != null)
                {
                    vmodel.ReportError(e, _message, true, "Execute");
                }
                else
                {
                    var app = Xamarin.Forms.Application.Current as IApp;
                    var insightsService = app.Container.Resolve<IInsightsService>();
                    var dialogsService = app.Container.Resolve<IDialogsService>();

                    // Only this command sends context parameters with the exception; the other
                    // commands report the exception alone.
                    var parameters = GetParamsDictionary(e.Message);
                    insightsService.ReportException(e, parameters);
                    dialogsService.Alert(e.Message);
                }

                successCommand = false;
            }
            finally
            {
                isExecuting = false;
            }
        }

        /// <summary>
        /// Get params to be sent to the insights provider
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetParamsDictionary(string message)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("Message", message != null ? message : "");
            parameters.Add("CommandType", this.GetType().Name != null ? this.GetType().Name : "");
            parameters.Add("CommandName", _commandName != null ? _commandName : "");
            // "Unknown" when the command was built without a view model.
            parameters.Add("ViewModel", _viewModel?.GetType().Name ?? "Unknown");

            return parameters;
        }
    }

    /// <summary>
    ///  A command whose sole purpose is to 
    ///  relay its functionality to other
    ///  objects by invoking delegates. The
    ///  default return value for the CanExecute
    ///  method is 'true'.
    /// </summary>
    public class RelayCommandAsync : BaseCommand
    {
        private Func<Task> executeActionAsync;

        public RelayCommandAsync(Func<Task> action, IViewModel vModel = null, string message = null)
            : base(vModel, message)
        {
            executeActionAsync = action;
        }

        /// <summary>
        /// Because the action is awaited inside the try, its failures are caught here, and the
        /// finally block clears isExecuting only after the task has finished.
        /// </summary>
        public override async void Execute(object parameter)
        {
            try
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                base.Execute(parameter);

                if (executeActionAsync != null)
                {
                    await executeActionAsync.Invoke();
                }

                successCommand = true;
            }
            catch (Exception e)
            {
                if (vmodel != null)
                {
                    vmodel.ReportError(e, _message, true, "Execute");
                }
                else
                {
                    var app = Xamarin.Forms.Application.Current as IApp;
                    var insightsService = app.Container.Resolve<IInsightsService>();
                    var dialogsService = app.Container.Resolve<IDialogsService>();

                    insightsService.ReportException(e);
                    dialogsService.Alert(e.Message);
                }

                successCommand = false;
            }
            finally
            {
                isExecuting = false;
            }
        }
    }

    /// <summary>
    /// With arguments
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RelayCommandWithArgs<T> : BaseCommand
    {
        private Action<T> actionExecute;

        public override void Execute(object parameter)
        {
            try
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                base.Execute(parameter);

                // A parameter that cannot be cast to T throws here and is reported like any other
                // failure.
                actionExecute.Invoke((T)parameter);

                successCommand = true;
            }
            catch (Exception e)
            {
                if (vmodel != null)
                {
                    vmodel.ReportError(e, _message, true, "Execute");
                }
                else
                {
                    var app = Xamarin.Forms.Application.Current as IApp;
                    var insightsService = app.Container.Resolve<IInsightsService>();
                    var dialogsService = app.Container.Resolve<IDialogsService>();

                    insightsService.ReportException(e);
                    dialogsService.Alert(e.Message);
                }

                successCommand = false;
            }
            finally
            {
                isExecuting = false;
            }
        }

        public RelayCommandWithArgs(Action<T> action, ViewModel vm = null, string message = null) : base(vm, message)
        {
            actionExecute = action;
        }
    }

    /// <summary>
    /// With arguments asynchronous
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RelayCommandWithArgsAsync<T> : BaseCommand
    {
        private readonly IInsightsService _insightsService;
        private readonly IApp _app;
        private Func<T, Task> actionExecute;
        private IDialogsService _dialogsService;

        public RelayCommandWithArgsAsync(Func<T, Task> action, ViewModel vm = null, string message = null) : base(vm, message)
        {
            actionExecute = action;
            // Services are resolved once, when the command is built; if there is no IApp or
            // container, they stay null and the fallback reporting below is skipped.
            _app = Application.Current as IApp;
            _insightsService = _app?.Container?.Resolve<IInsightsService>();
            _dialogsService = _app?.Container?.Resolve<IDialogsService>();
        }

        public override async void Execute(object parameter)
        {
            try
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                base.Execute(parameter);

                await actionExecute.Invoke((T)parameter);

                successCommand = true;
            }
            catch (Exception e)
            {
                if (vmodel != null)
                {
                    vmodel.ReportError(e, _message, true, "Execute");
                }
                else
                {
                    _insightsService?.ReportException(e);
                    _dialogsService?.Alert(e.Message);
                }
                // Runs on every failure, including those reported through the view model, so a
                // loading indicator does not stay on screen.
                _dialogsService?.HideLoading();
                successCommand = false;
            }
            finally
            {
                isExecuting = false;
            }
        }
    }

}

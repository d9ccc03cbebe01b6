using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Linq;

using Quavero.DTO.Responses;
using System.Windows.Input;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Base for add and edit screens. The outcome reaches the caller through ResultTask, which
    /// completes once with whichever result is set first.
    /// </summary>
    public abstract class AddEditViewModel<T> : DetailsViewModel<T>, ICanCancelClosing
        where T : class, IDTO
    {
        private bool _isSaving;
        protected T _originalModel;
        /// <summary>
        /// JSON snapshot of the model as loaded. CanClose compares against it to detect unsaved
        /// edits.
        /// </summary>
        protected string _originalModelJson;

        public virtual string SaveErrorMessage
        {
            get { return QuaveroRes.GeneralError; }
        }

        private bool _isEditMode;
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                if (_isEditMode == value)
                    return;
                _isEditMode = value;
                OnPropertyChanged();
            }
        }

        private bool _popAfterSave;
        public bool PopAfterSave
        {
            get { return _popAfterSave; }
            set
            {
                if (_popAfterSave == value)
                    return;
                _popAfterSave = value;
                OnPropertyChanged();
            }
        }

        private AddEditResult<T> _result;
        protected AddEditResult<T> Result
        {
            get { return _result; }
            set
            {
                if (Equals(_result, value))
                    return;
                _result = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set this task completion source to get back the result
        /// </summary>
        private TaskCompletionSource<AddEditResult<T>> _resultTask;
        public TaskCompletionSource<AddEditResult<T>> ResultTask
        {
            get { return _resultTask; }
            protected set
            {
                if (_resultTask == value)
                    return;
                _resultTask = value;
                OnPropertyChanged();
            }
        }

        protected AddEditViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService) : base(repository, app, dialogsService, navigationService, insightsService)
        {
            // Save returns a new command on each read, so the toolbar item keeps the instance
            // created here. The _isSaving guard is per view model and still applies to it.
            PopAfterSave = true;

            // Don't load data when the page is first opened
            RefreshOnStart = false;

            // Initialise result
            Result = new AddEditResult<T>();
            // and result task
            ResultTask = new TaskCompletionSource<AddEditResult<T>>();

            // Toolbar item to save
            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.Save, Command = Save });
        }


        /// <summary>
        /// Call this when the item should be saved
        /// This will validate the page then save the data if valid
        /// </summary>
        public virtual ICommand Save
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Validation runs before the busy check, so repeated taps may each validate.
                    // Only the first to reach the flag saves.
                    if (!await Validate())
                        return;

                    if (_isSaving)
                        return;
                    IsBusy = true;
                    _isSaving = true;
                    try
                    {
                        // Handle normal save
                        await SaveChangesAsync();
                    }
                    catch (Exception exc)
                    {
                        // Every exception is caught here, so the flags below are also cleared
                        // after a failed save.
                        ReportError(exc, SaveErrorMessage);
                    }

                    IsBusy = false;
                    _isSaving = false;
                }, this);
            }
        }

        public virtual string CancelTitle
        {
            get { return QuaveroRes.Cancel; }
        }

        /// <summary>
        /// Closing is questioned only while the status is Cancelled and the model's JSON differs
        /// from the snapshot. Reference loops are ignored so cyclic models can be serialized.
        /// </summary>
        public virtual async Task<bool> CanClose()
        {
            // If we are not marked as cancelling then that is fine
            if (Result.Status != AddEditResultStatus.Cancelled)
                return true;

            // If our edit model has not changed then that is fine too
            if (_originalModelJson == JsonConvert.SerializeObject(Model, new JsonSerializerSettings{ReferenceLoopHandling = ReferenceLoopHandling.Ignore}))
                return true;

            // Double check if they may to save
            return await Dialogs.QuestionAsync(QuaveroRes.AreYouSureCancelChanges, null, QuaveroRes.Yes, QuaveroRes.No);
        }

        /// <summary>
        /// Will save the data against the data store (Before the cloud save) 
        /// and then perform a pop to go back if PopAfterSave is set to true
        /// </summary>
        /// <returns></returns>
        public virtual async Task SaveChangesAsync()
        {
            // Local storage is written first. Result is marked Saved before leaving, so any later
            // TrySetResult, including the one in OnClosing, hands out the saved result.
            await SaveLocalChangesAsync();

            // That will have successfully saved the data at this point
            Result.Status = AddEditResultStatus.Saved;
            Result.Model = Model;

            if (PopAfterSave)
                await Navigation.PopAsync();
            else
                ResultTask.TrySetResult(Result);

            // The remote push runs after the caller already has the Saved result or the page has
            // been popped. A push failure is reported by Save's catch, but the local save stands.
            await Repository.PushAsync();
        }

        public override void OnClosing()
        {
            base.OnClosing();

            // TrySetResult ignores a second completion, so an earlier Saved result is not
            // overwritten here.
            ResultTask.TrySetResult(Result);
        }

        public virtual async Task SaveLocalChangesAsync()
        {
            // A null or empty Id means the item has never been stored, so it is inserted.
            // Otherwise the stored item is updated.
            if (String.IsNullOrEmpty(Model.Id))
            {
                // No id so insert for first time
                await Repository.InsertAsync(Model, true);
            }
            else
            {
                // Update existing item
                await Repository.UpdateAsync(Model, false);
            }
        }

        /// <summary>
        /// Load model from local storage
        /// </summary>
        /// <returns></returns>
        public override async Task GetLocalDataAsync()
        {
            await base.GetLocalDataAsync();
            // The snapshot is retaken after loading so that loaded values do not count as user
            // changes.
            if (Model != null)
                _originalModelJson = JsonConvert.SerializeObject(Model, new JsonSerializerSettings{ReferenceLoopHandling = ReferenceLoopHandling.Ignore});
        }

        public override Task RefreshCompleted()
        {
            // Taken before the base completion so the snapshot matches the refreshed model.
            if (Model != null)
                _originalModelJson = JsonConvert.SerializeObject(Model, new JsonSerializerSettings{ReferenceLoopHandling = ReferenceLoopHandling.Ignore});
            return base.RefreshCompleted();
        }

        public virtual Task<bool> Validate()
        {
            return Task.FromResult(true);
        }

        public override void Init(object args)
        {
            // Null args give a fresh T. Activator.CreateInstance<T> requires T to have a public
            // parameterless constructor.
            base.Init(args ?? Activator.CreateInstance<T>());

            if (CurrentUser == null)
            {
                // Not awaited. The method returns before edit mode and the snapshot are set.
                Navigation.NavigateToAsync<MainLoginViewModel>(new MainLoginViewModel.InitParam { LoginMessage = QuaveroRes.LoginToCreateGroup });
                return;
            }

            // Edit mode means the model already has an id.
            IsEditMode = !String.IsNullOrEmpty(Model.Id);
            if (Model != null)
                _originalModelJson = JsonConvert.SerializeObject(Model, new JsonSerializerSettings{ReferenceLoopHandling = ReferenceLoopHandling.Ignore});
        }

        /// <summary>
        /// Completes the result as Saved without storing, pushing or navigating.
        /// </summary>
        protected void FinishAsSaved()
        {
            Result.Status = AddEditResultStatus.Saved;
            Result.Model = Model;
            ResultTask.TrySetResult(Result);
        }
    }
}

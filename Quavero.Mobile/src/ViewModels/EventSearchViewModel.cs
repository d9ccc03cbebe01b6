using System;
using System.Runtime.CompilerServices;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Picks one event for a city and date. Any change to City or Date reloads the list.
    /// </summary>
    public class EventSearchViewModel : SingleSelectionViewModel<Event>
    {
        private City _city;
        private DateTime _date;

        public City City
        {
            get => _city;
            set
            {
                if (Equals(_city, value)) return;
                _city = value;
                OnPropertyChanged();
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                if (Equals(_date, value)) return;
                _date = value;
                OnPropertyChanged();
            }
        }

        public DateTime MinimumDate
        {
            // The earliest date offered is today in device local time, recomputed on each read.
            get => DateTime.Now.Date;
        }

        public EventSearchViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService)
            : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
        }

        public override void Init(object args)
        {
            // City and Date are set before base.Init. Each assignment that changes a value
            // triggers a refresh through the override below.
            if (args is EventSelectionOptions options)
            {
                City = options.City;
                // Converted to device local time, which can shift the day: 23:00+00:00 on a UTC+2
                // device becomes 01:00 the next day.
                Date = options.Date.LocalDateTime;
            }

            base.Init(args);
        }

        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(City) || propertyName == nameof(Date))
            {
                await RefreshAsync(true, false);
            }
        }
    }
}

/*
 * Lists the active clubs of one city, sorted by name, so several can be picked at once. Init works
 * out the city and Query filters on it, so Init must run before the query is read.
 */
using System.Linq;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Picks several active clubs of a city: the group's city when a group is passed as the
    /// options' AdditionalParam, else the current city.
    /// </summary>
    public class ClubMultiSelectionViewModel : MultiSelectionViewModel<Club>
    {
        private string _cityId;

        public ClubMultiSelectionViewModel(IClubRepository clubRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService)
            : base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            Title = QuaveroRes.SelectClubs;
            PageSize = 300;
        }

        public override void Init(object args)
        {
            base.Init(args);

            var group = (args as MultipleSelectionOptions<Club>)?.AdditionalParam as Group;
            // A group's city comes before the current city. With neither, _cityId stays null and
            // the filter compares CityId with null.
            _cityId = group?.CityId ?? CurrentCity?.Id;
        }

        /// <summary>
        /// Narrows the base query instead of replacing it, so any filter the base applies still
        /// holds.
        /// </summary>
        public override IMobileServiceTableQuery<Club> Query => base.Query
            .Where(x => x.CityId == _cityId && x.IsActive)
            .OrderBy(x => x.Name);
    }
}

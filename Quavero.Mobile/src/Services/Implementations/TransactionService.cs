using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories.Base;
using System;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Services.Implementations
{
    public class TransactionService : ITransactionService
    {
        private ITransactionRepository _transactionRepository;
        private IGroupRepository _groupRepository;
        private ICityRepository _cityRepository;
        private ICountryRepository _countryRepository;
        private IApp _app;


        public TransactionService(IApp app, ITransactionRepository transactionRepository, IGroupRepository groupRepository, ICityRepository cityRepository, ICountryRepository countryRepository)
        {
            _app = app;
            _transactionRepository = transactionRepository;
            _groupRepository = groupRepository;
            _cityRepository = cityRepository;
            _countryRepository = countryRepository;

        }

        public async Task<Country> GetTransactionCountry(string transactionId)
        {
            // Group, City and Country are fetched only when absent from the loaded graph. They are
            // then set on it, so the returned Country stays attached to the transaction.
            var transactiongraph = await _transactionRepository.Get(transactionId);
            if (transactiongraph.GroupId != null)
            {
                if (transactiongraph.Group == null)
                    transactiongraph.Group = await _groupRepository.Get(transactiongraph.GroupId);

                // Each lookup reads the previous result, so a GroupId has to lead to a stored
                // group, its city and that city's country.
                if (transactiongraph.Group.City == null)
                    transactiongraph.Group.City = await _cityRepository.Get(transactiongraph.Group.CityId);

                if (transactiongraph.Group.City.Country == null)
                    transactiongraph.Group.City.Country =
                        await _countryRepository.Get(transactiongraph.Group.City.CountryId);


                return transactiongraph.Group.City.Country;
            }
            // A transaction without a group falls back to the country of the current user's
            // profile city.
            return _app.CurrentUser.Profile.City.Country;

        }
    }
}

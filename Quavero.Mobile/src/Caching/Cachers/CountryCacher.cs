using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Caching.Cachers
{
    public class CountryCacher : IDataCacher
    {
        private readonly ICountryRepository countryRepository;

        public CountryCacher(ICountryRepository countryRepository)
        {
            this.countryRepository = countryRepository;
        }

        public async Task Cache()
        {
            await countryRepository.CacheCountries();
        }

        /// <summary>
        /// Higher than ChatMessageCacher's 1, so in CacheData countries are cached after chat
        /// messages.
        /// </summary>
        public int Order => 55;

    }
}

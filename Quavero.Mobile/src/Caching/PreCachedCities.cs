using System.Collections.Generic;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Caching
{
    /// <summary>
    /// Built-in city list compiled into the app, so it is available without a network call. Entries
    /// appear in no particular order, so callers needing alphabetical order must sort.
    /// </summary>
    public static class PreCachedCities
    {
        /// <summary>
        /// Each read builds a new list of 51 new City objects. Callers may add, remove or edit
        /// entries without affecting later reads, but a loop that reads this property pays for the
        /// whole list every time.
        /// </summary>
        public static List<City> Cities
        {
            get
            {
                // Ids and CountryIds mix long hex strings, short letter codes and small numbers.
                // Nothing here checks that Ids are unique or that each CountryId names a known
                // country. Many cities share a CountryId; ten use "US" and four share the same hex
                // value.
                return new List<City>
                {
                    new City
                    {
                        // London is the only entry with non-zero prices: 3.00 each for CostBoy,
                        // CostGirl and CostModel, and a TableFee of 5.00. Every other city has all
                        // four at 0. The M suffix keeps them exact decimal values.
                        Id = "e0b2cf28fd6b44dfb0a2acbc4beb6e65",
                        Name = "London",
                        CountryId = "c06eae61800e4168bf0ef6f977ef5109",
                        CostBoy = 3.00M,
                        CostGirl = 3.00M,
                        CostModel = 3.00M,
                        TableFee = 5.00M
                    },
                    new City
                    {
                        Id = "abf3ae7d4c6147308b20045446885d65",
                        Name = "Test City Edited",
                        CountryId = "c06eae61800e4168bf0ef6f977ef5109",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "dc4613903937451a8e755b04a326abf1",
                        Name = "Cannes",
                        CountryId = "e782c488123a4ecdbffed475397637d4",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                        new City
                    {
                        Id = "285a16f5021b460883f42943dc6f7bfa",
                        Name = "Stockholm",
                        CountryId = "5",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "27580347ae6947dba67f4bda50bc8bd5",
                        Name = "St Tropez",
                        CountryId = "e782c488123a4ecdbffed475397637d4",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "1",
                        Name = "Dubai",
                        CountryId = "1",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "NY",
                        Name = "New York",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "MI",
                        Name = "Miami",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "LV",
                        Name = "Las Vegas",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "HK",
                        Name = "Hong Kong",
                        CountryId = "4",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "LA",
                        Name = "Los Angeles",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "P",
                        Name = "Paris",
                        CountryId = "e782c488123a4ecdbffed475397637d4",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "S",
                        Name = "Singapore",
                        CountryId = "8",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "GN",
                        Name = "Geneva",
                        CountryId = "7",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "TA",
                        Name = "Tel Aviv",
                        CountryId = "9",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "BA",
                        Name = "Barcelona",
                        CountryId = "ESP",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "MB",
                        Name = "Marbella",
                        CountryId = "ESP",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "23",
                        Name = "Moscow",
                        CountryId = "11",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                                        new City
                    {
                        Id = "24",
                        Name = "Madrid",
                        CountryId = "ESP",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "25",
                        Name = "Milan",
                        CountryId = "12",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "26",
                        Name = "Amsterdam",
                        CountryId = "13",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "27",
                        Name = "Helsinki",
                        CountryId = "14",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "28",
                        Name = "Chicago",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "29",
                        Name = "Monaco",
                        CountryId = "e782c488123a4ecdbffed475397637d4",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "30",
                        Name = "Ibiza",
                        CountryId = "ESP",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "32",
                        Name = "Mykonos",
                        CountryId = "15",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "33",
                        Name = "Hamburg",
                        CountryId = "16",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "34",
                        Name = "Buenos Aires",
                        CountryId = "17",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "35",
                        Name = "Montreal",
                        CountryId = "18",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "37",
                        Name = "Toronto",
                        CountryId = "18",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "38",
                        Name = "Lisbon",
                        CountryId = "19",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "Tk",
                        Name = "Tokyo",
                        CountryId = "20",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "SF",
                        Name = "San Francisco",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "41",
                        Name = "Gothenburg",
                        CountryId = "5",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "PR",
                        Name = "Prague",
                        CountryId = "21",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "43",
                        Name = "Cape Town",
                        CountryId = "SA",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "OR",
                        Name = "Orlando",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "DS",
                        Name = "Dallas",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "AL",
                        Name = "Atlanta",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "SD",
                        Name = "Sydney",
                        CountryId = "23",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "ZU",
                        Name = "Zürich",
                        CountryId = "7",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "OS",
                        Name = "Oslo",
                        CountryId = "NOR",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "50",
                        Name = "Copenhagen",
                        CountryId = "DNK",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "51",
                        Name = "Bucharest",
                        CountryId = "ROU",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "52",
                        Name = "Warsaw",
                        CountryId = "POL",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "CAN",
                        Name = "Cancun",
                        CountryId = "MEX",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "NO",
                        Name = "New Orleans",
                        CountryId = "US",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "55",
                        Name = "Malmö",
                        CountryId = "5",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "StP",
                        Name = "St Petersburg",
                        CountryId = "11",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "DB",
                        Name = "Dublin",
                        CountryId = "IRL",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    },
                    new City
                    {
                        Id = "BGD",
                        Name = "Belgrade",
                        CountryId = "SRB",
                        CostBoy = 0M,
                        CostGirl = 0M,
                        CostModel = 0M,
                        TableFee = 0M
                    }
                };


            }
        }
    }
}

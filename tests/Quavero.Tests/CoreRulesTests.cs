using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile;
using Quavero.Mobile.Utils;
using Xunit;

namespace Quavero.Tests
{
	// Rules of 002's core helpers that the jobs rest on.
	public class CoreRulesTests
	{
		/// <summary>
		/// Answers only the CurrentCity getter; every other member of IApp returns null.
		/// </summary>
		public class AppWithCity : DispatchProxy
		{
			public City City;

			protected override object Invoke(MethodInfo method, object[] args) => method.Name == "get_CurrentCity" ? City : null;
		}

		static DateTimeResolver ResolverForCityClockAt(int hour)
		{
			// The city's clock is UTC plus its TimeZone hours: pick the zone that makes it read `hour`.
			var app = DispatchProxy.Create<IApp, AppWithCity>();
			((AppWithCity)(object)app).City = new City { TimeZone = hour - DateTime.UtcNow.Hour };
			return new DateTimeResolver(app);
		}

		[Fact]
		public void Tonight_lasts_until_four_in_the_morning_of_the_city()
		{
			var small = ResolverForCityClockAt(2);
			// At 2 a.m. going back four hours lands on yesterday, so the night still belongs to
			// yesterday's date, at midnight.
			Assert.Equal(small.GetToday().AddDays(-1), small.GetToday(-4));
			Assert.Equal(TimeSpan.Zero, small.GetToday(-4).TimeOfDay);

			var evening = ResolverForCityClockAt(21);
			// At 9 p.m. going back four hours stays on the same day.
			Assert.Equal(evening.GetToday(), evening.GetToday(-4));
		}

		class Prices : TablePriceHelper<string>
		{
			public Dictionary<string, List<string>> Lists = new Dictionary<string, List<string>>();

			/// <summary>
			/// A missing key gives an empty list, so that source counts as having no prices.
			/// </summary>
			Task<List<string>> Of(string key) => Task.FromResult(Lists.TryGetValue(key, out var list) ? list : new List<string>());
			protected override Task<List<string>> GetTablePriceByClubAndDate(string clubId, DateTime date) => Of("clubDate");
			protected override Task<List<string>> GetTablePriceByCityAndDate(string cityId, DateTime date) => Of("cityDate");
			protected override Task<List<string>> GetTablePriceByClubAndDayOrAny(string clubId, TablePriceDay day) => Of("clubDay");
			protected override Task<List<string>> GetTablePriceByCityAndDayOrAny(string cityId, TablePriceDay day) => Of("cityDay");
		}

		[Fact]
		public async Task Table_prices_come_from_the_most_specific_source_that_has_any()
		{
			var prices = new Prices();
			prices.Lists["cityDay"] = new List<string> { "city weekday" };
			prices.Lists["clubDay"] = new List<string> { "club weekday" };
			// With no date-specific prices, the club's weekday list beats the city's.
			Assert.Equal(new[] { "club weekday" }, await prices.GetTablePrices("club", "city", new DateTime(2026, 12, 12)));

			prices.Lists["cityDate"] = new List<string> { "city night" };
			// A city price for the date beats the club's weekday price: the date is checked before
			// the club.
			Assert.Equal(new[] { "city night" }, await prices.GetTablePrices("club", "city", new DateTime(2026, 12, 12)));
		}
	}
}

// Stand-in for CreditCardValidator.CreditCardDetector (CreditCardValidator): a card number is valid when its
// digits (spaces and dashes ignored) match a known brand's prefix and length and pass the Luhn check.
using System.Linq;

namespace CreditCardValidator
{
	public class CreditCardDetector
	{
		// Brand rules: the number's first digits fall in [low, high] (compared on as many digits as low has),
		// and its length is one of the brand's lengths.
		static readonly (string Brand, int Low, int High, int[] Lengths)[] Brands =
		{
			("Visa", 4, 4, new[] { 13, 16, 19 }),
			("MasterCard", 51, 55, new[] { 16 }),
			("MasterCard", 2221, 2720, new[] { 16 }),
			("AmericanExpress", 34, 34, new[] { 15 }),
			("AmericanExpress", 37, 37, new[] { 15 }),
			("Discover", 6011, 6011, new[] { 16, 19 }),
			("Discover", 644, 649, new[] { 16, 19 }),
			("Discover", 65, 65, new[] { 16, 19 }),
			("DinersClub", 300, 305, new[] { 14 }),
			("DinersClub", 36, 36, new[] { 14 }),
			("DinersClub", 38, 39, new[] { 14 }),
			("JCB", 3528, 3589, new[] { 16, 19 }),
		};

		readonly string number;

		public CreditCardDetector(string cardNumber)
		{
			number = (cardNumber ?? string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty);
		}

		public bool IsValid()
		{
			return number.Length > 0 && number.All(c => c >= '0' && c <= '9') && HasKnownBrand() && PassesLuhn();
		}

		bool HasKnownBrand()
		{
			return Brands.Any(b =>
			{
				var digits = b.Low.ToString().Length;
				return number.Length >= digits
					&& int.Parse(number.Substring(0, digits)) is var prefix && prefix >= b.Low && prefix <= b.High
					&& b.Lengths.Contains(number.Length);
			});
		}

		// From the rightmost digit, every second digit is doubled (minus 9 when over 9); the sum must end in 0.
		bool PassesLuhn()
		{
			var sum = 0;
			for (var i = 0; i < number.Length; i++)
			{
				var digit = number[number.Length - 1 - i] - '0';
				if (i % 2 == 1)
				{
					digit *= 2;
					if (digit > 9)
						digit -= 9;
				}
				sum += digit;
			}
			return sum % 10 == 0;
		}
	}
}

using System;
using System.IO;
using System.Runtime.Loader;
using System.Text;
using CreditCardValidator;
using PCLCrypto;
using Xamarin.Essentials;
using Xunit;

namespace Quavero.Tests
{
	// The rules the app rests on in the platform stand-ins: settings survive a restart, the card check, the MD5 hash.
	public class PlatformStandInRulesTests
	{
		[Fact]
		public void Preferences_survive_a_restart_of_the_host()
		{
			var folder = Path.Combine(Path.GetTempPath(), "quavero-prefs-" + Guid.NewGuid().ToString("N"));
			var previous = Environment.GetEnvironmentVariable("QUAVERO_DATA_DIR");
			Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", folder);
			var restarted = new AssemblyLoadContext("restarted host", isCollectible: true);
			try
			{
				Preferences.Set("CurrentCity", "\"Berlin\"");
				Preferences.Set("Gone", "1");
				Preferences.Remove("Gone");

				// A fresh copy of the assembly has none of this one's state: it can only read what was saved.
				var preferences = restarted.LoadFromAssemblyPath(typeof(Preferences).Assembly.Location)
					.GetType("Xamarin.Essentials.Preferences");
				var get = preferences.GetMethod("Get", new[] { typeof(string), typeof(string) });
				Assert.Equal("\"Berlin\"", get.Invoke(null, new object[] { "CurrentCity", null }));
				Assert.Null(get.Invoke(null, new object[] { "Gone", null }));
			}
			finally
			{
				restarted.Unload();
				Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", previous);
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void Card_number_needs_a_known_brand_and_the_Luhn_check()
		{
			Assert.True(new CreditCardDetector("4111 1111 1111 1111").IsValid());
			Assert.False(new CreditCardDetector("4111 1111 1111 1112").IsValid()); // Visa prefix, Luhn fails
			Assert.False(new CreditCardDetector("1234 5678 1234 5670").IsValid()); // Luhn passes, no brand
		}

		[Fact]
		public void Md5_as_EncryptionHelper_computes_it()
		{
			// The call shape of Quavero.Mobile.Helpers.EncryptionHelper.ComputeHash.
			var alg = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(HashAlgorithm.Md5);
			var base64 = Convert.ToBase64String(alg.HashData(Encoding.UTF8.GetBytes("abc")));

			Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", base64);
		}
	}
}

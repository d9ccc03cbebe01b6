// Stand-in for PCLCrypto.WinRTCrypto (PCLCrypto): the hash providers, on System.Security.Cryptography.
namespace PCLCrypto
{
	public static class WinRTCrypto
	{
		public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new HashAlgorithmProviderFactory();
	}
}

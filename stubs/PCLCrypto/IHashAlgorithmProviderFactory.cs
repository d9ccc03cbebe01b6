// Stand-in for PCLCrypto.IHashAlgorithmProviderFactory (PCLCrypto).
namespace PCLCrypto
{
	public interface IHashAlgorithmProviderFactory
	{
		IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm);
	}
}

// Stand-in for PCLCrypto.IHashAlgorithmProvider (PCLCrypto).
namespace PCLCrypto
{
	public interface IHashAlgorithmProvider
	{
		byte[] HashData(byte[] data);
	}
}

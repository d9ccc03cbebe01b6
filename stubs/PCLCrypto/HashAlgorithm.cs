// Stand-in for PCLCrypto.HashAlgorithm (PCLCrypto).
namespace PCLCrypto
{
	public enum HashAlgorithm
	{
		Md5
	}
}

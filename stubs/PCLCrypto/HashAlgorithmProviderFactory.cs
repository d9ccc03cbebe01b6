// Stand-in for PCLCrypto's hash provider factory: opens System.Security.Cryptography hashes.
using System;

namespace PCLCrypto
{
	internal sealed class HashAlgorithmProviderFactory : IHashAlgorithmProviderFactory
	{
		public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case HashAlgorithm.Md5:
					// Only Md5 here; PCLCrypto also opens the SHA hashes.
					return new HashAlgorithmProvider(System.Security.Cryptography.MD5.Create);
				default:
					throw new NotSupportedException(algorithm.ToString());
			}
		}
	}
}

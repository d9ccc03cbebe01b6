// Stand-in for PCLCrypto's hash provider: hashes with a System.Security.Cryptography algorithm.
using System;

namespace PCLCrypto
{
	internal sealed class HashAlgorithmProvider : IHashAlgorithmProvider
	{
		readonly Func<System.Security.Cryptography.HashAlgorithm> create;

		public HashAlgorithmProvider(Func<System.Security.Cryptography.HashAlgorithm> create)
		{
			this.create = create;
		}

		public byte[] HashData(byte[] data)
		{
			using (var algorithm = create())
				return algorithm.ComputeHash(data);
		}
	}
}

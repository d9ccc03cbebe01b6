// Stand-in for Xamarin.Essentials.DevicePlatform (Xamarin.Essentials): a platform, compared by name.
using System;

namespace Xamarin.Essentials
{
	public readonly struct DevicePlatform : IEquatable<DevicePlatform>
	{
		readonly string name;

		internal DevicePlatform(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Only Unknown here; Xamarin.Essentials also defines Android, iOS and other platforms.
		/// </summary>
		public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

		public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);

		public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

		public override int GetHashCode() => name == null ? 0 : name.GetHashCode();

		public override string ToString() => name ?? string.Empty;

		public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

		public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
	}
}

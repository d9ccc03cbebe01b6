using Quavero.Mobile.Models;

using System;

namespace Quavero.Mobile.Services
{
	/// <summary>
	/// Carries the picked file; it is set once in the constructor.
	/// </summary>
	public class MediaPickerArgs : EventArgs
	{
		public MediaPickerArgs(MediaFile mf)
		{
			MediaFile = mf;
		}

		public MediaFile MediaFile { get; private set; }
	}

	public class MediaPickerErrorArgs : EventArgs
	{
		public MediaPickerErrorArgs(Exception ex)
		{
			Error = ex;
		}

		public Exception Error { get; private set; }
	}	
}

using System;
using System.IO;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A picture or video taken or picked on the device: its file path and its content.
    /// Disposing it closes the content stream.
    /// </summary>
    public class MediaFile : IDisposable
    {
        public string Path { get; set; }

        public Stream Source { get; set; }

        public void Dispose()
        {
            Source?.Dispose();
        }
    }
}

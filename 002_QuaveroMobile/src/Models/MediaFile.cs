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

        /// <summary>
        /// A copy of the content, for a preview: an image view closes the stream it is given.
        /// </summary>
        public Stream CopySource()
        {
            var copy = new MemoryStream();
            Source.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }

        public void Dispose()
        {
            Source?.Dispose();
        }
    }
}

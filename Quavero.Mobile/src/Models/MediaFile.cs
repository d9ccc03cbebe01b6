using System;
using System.IO;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A picture or video taken or picked on the device: its file path and its content.
    /// </summary>
    public class MediaFile : IDisposable
    {
        public string Path { get; set; }

        /// <summary>
        /// Opens the content: each read of Source gets a stream of its own, as the media plugin's file gives it,
        /// so a reader that closes its stream (an image view) leaves the others theirs.
        /// </summary>
        public Func<Stream> OpenSource { get; set; }

        public Stream Source => (OpenSource ?? throw new ObjectDisposedException(nameof(MediaFile)))();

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
            // Each reader closes the stream it was given; the content is not opened again.
            OpenSource = null;
        }
    }
}

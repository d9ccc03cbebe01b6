using System.Text;

namespace Quavero.Mobile.Helpers
{
    public class DebugTextWriter : System.IO.TextWriter
    {
        StringBuilder buffer;
        string tag;

        public DebugTextWriter(string tag) : this()
        {
            this.tag = tag;
        }

        public DebugTextWriter()
        {
            buffer = new StringBuilder();
        }

        /// <summary>
        /// Characters collect in the buffer. A carriage return discards them, and a newline is
        /// ignored.
        /// </summary>
        public override void Write(char value)
        {
            switch (value)
            {
                case '\n':
                    return;
                case '\r':
                    buffer.Clear();
                    return;
                default:
                    buffer.Append(value);
                    return;
            }
        }

        public override void Write(string value)
        {
        }

        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}

namespace Quavero.Enum
{
    public enum ChatAttachmentType
    {
        /// <summary>
        /// Photo is one, so a default zero value names no member.
        /// </summary>
        Photo = 1
    }
}

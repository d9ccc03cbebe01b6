namespace Quavero.Mobile.Services
{
    public interface IFileService
    {
        /// <summary>
        /// Takes a file name, not a stream.
        /// </summary>
        void Delete(string fileName);
    }
}

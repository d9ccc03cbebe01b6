using System.Threading.Tasks;

namespace Quavero.Mobile.Services
{
    public interface ICropImage
    {
        /// <summary>
        /// Takes a file path and returns the cropped image as bytes.
        /// </summary>
        Task<byte[]> CropImageFromOriginalToBytes(string filePath);
    }
}

namespace Quavero.Mobile.Models
{
    public class CameraMediaStorageOptions
    {
        public bool CropImage { get; set; }
    }
}

// Stand-in for Xamarin.Mobile's media picker (Xamarin.Media): the gallery and the camera are device parts the host feeds nothing to, so every pick or shot ends canceled, with no file.
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Media
{
    public class MediaPicker
    {
        public MediaPicker(Context context)
        {
        }

        public bool PhotosSupported
        {
            get { return true; }
        }

        public bool VideosSupported
        {
            get { return true; }
        }

        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Canceled();
        }

        public Task<MediaFile> PickVideoAsync()
        {
            return Canceled();
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Canceled();
        }

        /// <summary>
        /// What the user gets on going back from the gallery or camera without choosing.
        /// </summary>
        private static Task<MediaFile> Canceled()
        {
            return Task.FromCanceled<MediaFile>(new CancellationToken(true));
        }
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public string Directory { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; private set; }
    }
}

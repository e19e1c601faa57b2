// Stand-in for Xamarin.Mobile's media picker (Xamarin.Media): the gallery and the camera hand over the file the host fed (Phone.Media, "photo PATH"), copied into the app's folder as they write their own; with none fed, the pick or shot ends canceled, with no file.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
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
            return Take(null);
        }

        public Task<MediaFile> PickVideoAsync()
        {
            return Take(null);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Take(options);
        }

        private static Task<MediaFile> Take(StoreCameraMediaOptions options)
        {
            string source = Phone.Media;
            Phone.Media = null;
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
            {
                return Canceled();
            }
            string folder = Path.Combine(Platform.DataDirectory, options == null ? "media" : options.Directory);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, options == null ? Path.GetFileName(source) : options.Name);
            File.Copy(source, path, true);
            return Task.FromResult(new MediaFile { Path = path });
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
        public string Path { get; internal set; }
    }
}

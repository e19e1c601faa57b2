/*
 * Edits one picture or video attachment with a text description and, when a subclass allows it, a
 * "set as default" switch. OnCreate reads the file name and description from the Intent and passes
 * them to GetData, which subclasses override to fill ImageFileName, Description and IsDefault.
 * OnResume then shows that file. The menu commands pick a photo, pick a video, take a photo or
 * delete. Picker results arrive on a background continuation and reach the view through ShowImage
 * or ShowVideo, which switch to the UI thread. A decoded image is kept in a field so Cleanup can
 * release it, and Cleanup(true) also empties the image cache folder.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Media;
using Android.Provider;
using Xamarin.Media;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Screens.Shared
{
	[Activity]
	public class EditPictureNote: BaseEditActivity
	{
		private ImageView pictureView;
		private EditText addEditText;
		private Switch chkSetDefault;
		/// <summary>
		/// Holds the last toast from ShowUnsupported so that the next call can cancel it.
		/// </summary>
		private Toast unsupportedToast;
		/// <summary>
		/// Holds the bitmap currently shown for a still image so that Cleanup can unbind and
		/// dispose it; video thumbnails are never stored here.
		/// </summary>
		private Bitmap bitmap;

		protected string ImageFileName { get; set; }
		protected string Description { get; set; }
		protected bool IsDefault { get; set; }
		protected bool IsDeleted { get; set; }

		public virtual bool ExistedDefaultPhoto { get { return false; } }

		public virtual bool DefaultPhotoVisible { get { return false; } }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (ServerSettings.DisableScreenShot)
			{
				Window.SetFlags(Android.Views.WindowManagerFlags.Secure, Android.Views.WindowManagerFlags.Secure);
			}

			SetContentView(Resource.Layout.EditPicture);

			chkSetDefault = FindViewById<Switch>(Resource.Id.chkSetDefault);
			pictureView = FindViewById<ImageView>(Resource.Id.pictureView);
			addEditText = FindViewById<EditText>(Resource.Id.addEditText);

			// Without the default-photo option, the switch is collapsed to zero height; otherwise
			// any toggle marks the note changed.
			if (!DefaultPhotoVisible)
			{
				chkSetDefault.Visibility = ViewStates.Gone;
				chkSetDefault.SetHeight(0);
			}
			else
			{
				chkSetDefault.Visibility = ViewStates.Visible;
				chkSetDefault.SetBackgroundColor(Android.Graphics.Color.LightGray);
				chkSetDefault.CheckedChange += (sender, args) => { IsChanged = true; };
				// The switch can be edited only when no other default photo exists, but the later
				// check re-enables it when this note is itself the default so it can be cleared.
				// For example, ExistedDefaultPhoto true and IsDefault true give an enabled,
				// checked switch.
				if (!ExistedDefaultPhoto)
				{
					chkSetDefault.Enabled = true;
				}
                else
				{
					chkSetDefault.Enabled = false;
				}
			}
			
			string fileName = Intent.GetStringExtra("ImageFileName");
			string description = Intent.GetStringExtra("Description");
			// GetData must run before the controls are filled, because the steps below read
			// Description, IsDefault and ImageFileName from it.
			GetData(fileName, description);

			addEditText.Text = Description;

			if (DefaultPhotoVisible)
			{
				chkSetDefault.Checked = IsDefault;
				if (IsDefault)
				{
					chkSetDefault.Enabled = true;
				}
			}

			// With no file there is nothing to save; ShowImage and ShowVideo enable the button
			// once a file is chosen.
			if (String.IsNullOrEmpty(ImageFileName))
			{
				EnableSaveButton(false);
			}

			Window.SetSoftInputMode(SoftInput.StateHidden); 

			// This handler is subscribed after the description has been loaded into the box, so
			// loading does not mark the note changed.
			addEditText.TextChanged += (sender, args) => { IsChanged = true; };
		}

		protected override void OnResume()
		{
			base.OnResume();
			// A name whose file no longer exists falls back to the upload placeholder, as does an
			// empty name.
			if (!String.IsNullOrEmpty(ImageFileName) && File.Exists(ImageFileName))
			{
				ShowMediaFile(ImageFileName);
			}
			else
			{
				pictureView.SetImageResource(Resource.Drawable.Ic_upload_image);
			}
		}

		protected override void OnPause()
		{
			base.OnPause();

			// Writes the current file and the typed text back onto the Intent under the same keys
			// OnCreate reads; a null file name is stored as an empty string.
			Intent.PutExtra("ImageFileName", ImageFileName ?? "");
			Intent.PutExtra("Description", addEditText.Text);
		}

		public override bool OnCreateOptionsMenu(IMenu menu) 
		{
			// Item ids 1 to 4 are the cases handled in OnOptionsItemSelected; the video item (id
			// 2) is added only when AllowVideo is true.
			menu.Add(0, 1, 1, Resource.String.CmdPickPicture).SetIcon(Resource.Drawable.ic_menu_gallery).SetShowAsAction(ShowAsAction.IfRoom);
			if (AllowVideo)
			{ 
				menu.Add(0, 2, 2, Resource.String.CmdPickVideo).SetIcon(Resource.Drawable.ic_menu_slideshow).SetShowAsAction(ShowAsAction.IfRoom);
			}
			menu.Add(0, 3, 3, Resource.String.CmdTakePicture).SetIcon(Resource.Drawable.ic_menu_camera).SetShowAsAction(ShowAsAction.IfRoom);
			menu.Add(0, 4, 4, Resource.String.CmdDeletePicture).SetIcon(Resource.Drawable.ic_menu_delete).SetShowAsAction(ShowAsAction.IfRoom);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case 1:
					PickPicture();
					break;
				case 2:
					PickVideo();
					break;
				case 3:
					TakePicture();
					break;
				case 4:
                    // Deletion needs OK in the confirm dialog and a true result from OnDelete;
                    // only then is the bitmap released, the image cache emptied and the screen
                    // closed.
                    ZALROBEX.AL.MessageBox.Confirm(this, this.Resources.GetString(Resource.String.ErrConfirmDelete), this.Resources.GetString(Resource.String.Delete), result =>
                    {
                        if (result == AL.DialogResult.OK)
                        {
                            if (OnDelete())
                            {
                                Cleanup(true);
                                Finish();
                            }
                        }
                    });
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

		public virtual void GetData(string imageFileName, string description)
		{
		}

		public override bool OnSave()
		{
			// Copies the control values into the properties before base.OnSave, so the save logic
			// sees the edited description and default flag.
			Description = addEditText.Text;
			IsDefault = chkSetDefault.Checked;
			return base.OnSave();
		}

		public override bool OnDelete()
		{
			// Set before base.OnDelete so that code running inside it can see the note is being
			// deleted.
			IsDeleted = true;
			return base.OnDelete();
		}

		public override void Cleanup(bool removeCache)
		{
			// The view is cleared before the bitmap is disposed so that it never holds a disposed
			// bitmap.
			if (bitmap != null)
			{
				pictureView.SetImageBitmap(null);
				bitmap.Dispose();
				bitmap = null;
			}
			if (removeCache) DeleteCacheFiles();
		}

		public virtual bool AllowVideo
		{
			get { return false; }
		}

		public override string HelpPage { get { return "PictureAttach"; } }

		public override View RootView
		{
			get { return pictureView.RootView; } 
		}

		private void DeleteCacheFiles()
		{
			// Deletes every file directly inside Global.ImageCachePath. Any exception is logged
			// and swallowed: files already deleted stay gone and the rest remain.
			try
			{
				string path = Global.ImageCachePath;
				if (!Directory.Exists(path)) return;
				LogDebug("Delete image cache");
				string[] files = Directory.GetFiles(path, "*.*");
				foreach (string file in files)
				{
					File.Delete(file);
				}
			}
			catch (Exception ex)
			{
				LogDebug(ex.ToString());
			}
		}

		private void PickPicture()
		{
			var picker = new MediaPicker(this);
			if (!picker.PhotosSupported)
			{
				ShowUnsupported();
				return;
			}
			// The continuation runs off the UI thread. A cancelled pick changes nothing; otherwise
			// the path is recorded on the Intent and ShowImage moves to the UI thread itself.
			picker.PickPhotoAsync().ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					return;
				}
				IsChanged = true;
				Intent.PutExtra("ImageFileName", t.Result.Path);
				ShowImage(t.Result.Path);
			});
		}

		private void PickVideo()
		{
			var picker = new MediaPicker(this);
			if (!picker.VideosSupported)
			{
				ShowUnsupported();
				return;
			}
			picker.PickVideoAsync().ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					return;
				}
				IsChanged = true;
				Intent.PutExtra("ImageFileName", t.Result.Path);
				ShowVideo(t.Result.Path);
			});
		}

		private void TakePicture()
		{
			var picker = new MediaPicker(this);
			// Needs both a camera and photo support; the photo is stored under a temporary name in
			// the "temp" directory.
			if (!picker.IsCameraAvailable || !picker.PhotosSupported)
			{
				ShowUnsupported();
				return;
			}
			picker.TakePhotoAsync(new StoreCameraMediaOptions
			{ 
				Name = AL.ImageHelper.GetTempFileName(),
				Directory = "temp"
			}).ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					return;
				}
				IsChanged = true;
				Intent.PutExtra("ImageFileName", t.Result.Path);
				ShowImage(t.Result.Path);
			});
		}

		public bool IsVideoFile(string path)
		{
			// Matches ".mp4" anywhere in the lower-cased path, so "Clip.MP4" counts as video and
			// every other path is treated as an image.
			return path.ToLower().Contains(".mp4");
		}

		private void ShowVideo(string path)
		{
			try
			{
				// Runs on the UI thread because picker continuations call this from a background
				// task. The thumbnail is created and disposed inside the using block and is not
				// kept in the bitmap field.
				RunOnUiThread(() =>
				{
					Cleanup(false);
					ImageFileName = path;
					EnableSaveButton(true);

					using (Bitmap bm = ThumbnailUtils.CreateVideoThumbnail(path, ThumbnailKind.MiniKind))
					{
						pictureView.SetImageBitmap(bm);
					}
				});
			}
			catch (Exception ex)
			{
                pictureView.SetImageResource(Resource.Drawable.Ic_upload_image);
				LogDebug("Error in EditPictureNote.ShowVideo: " + ex.ToString());
			}
		}

		private void ShowImage(string path)
		{
			AL.ImageHelper.DecodeBitmapAsync(path).ContinueWith(t =>
			{
				// A null decode result leaves the previous picture and file name unchanged. On
				// success, Cleanup(false) first releases the old bitmap, and the new one is stored
				// in the field so it can be disposed later.
				if (t.Result != null)
				{
					RunOnUiThread(() =>
					{
						Cleanup(false);
						ImageFileName = path;
						EnableSaveButton(true);
						pictureView.SetImageBitmap(bitmap = t.Result);
					});
				}
			});
		}

		private void ShowMediaFile(string path)
		{
			if (IsVideoFile(path))
			{
				ShowVideo(path);
			}
			else
			{
				ShowImage(path);
			}
		}

		public void CreateImageFile(byte[] bytes)
		{
			try
			{
				// Writes the bytes to a new temporary file in the image cache and points
				// ImageFileName at it. On failure the name is emptied, so OnResume shows the
				// placeholder; Cleanup(true) later removes these cache files.
				ImageFileName = System.IO.Path.Combine(Global.ImageCachePath, AL.ImageHelper.GetTempFileName());
				File.WriteAllBytes(ImageFileName, bytes);
			}
			catch (Exception ex)
			{
				ImageFileName = "";
				LogDebug("ERROR in EditPictureNote.CreateImageFile");
				LogDebug(ex.ToString());
			}
		}

		public void CreateVideoFile(byte[] bytes)
		{
			try
			{
				ImageFileName = System.IO.Path.Combine(Global.ImageCachePath, AL.ImageHelper.GetTempVideoFileName());
				File.WriteAllBytes(ImageFileName, bytes);
			}
			catch (Exception ex)
			{
				ImageFileName = "";
				LogDebug("ERROR in EditPictureNote.CreateVideoFile");
				LogDebug(ex.ToString());

			}
		}

		private void ShowUnsupported()
		{
			// Cancels the previous toast so that repeated taps replace the message instead of
			// queuing more.
			if (unsupportedToast != null)
			{
				unsupportedToast.Cancel();
				unsupportedToast.Dispose();
			}
			unsupportedToast = Toast.MakeText(this, Resource.String.MsgToastUnsupported, ToastLength.Short);
			unsupportedToast.Show();
		}
	}
}

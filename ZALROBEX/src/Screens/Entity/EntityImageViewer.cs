/*
 * Shows a full-screen copy of the picture stored in the static EntitySearchAdapter.CurrentPicture,
 * which must be set before this screen starts; when it is null the image view stays empty. Tapping
 * the image closes the screen.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.Adapters;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using ZALROBEX.Core;

namespace ZALROBEX.Screens.Entity
{
    /// <summary>
    /// Image viewer
    /// </summary>
    [Activity()]
	public class EntityImageViewer : BaseActivity
	{
		ImageView imageView;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// When the server setting asks for it, the secure window flag keeps this screen out of
			// screenshots.
			if (ServerSettings.DisableScreenShot)
			{
				this.Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView(Resource.Layout.EntityImageViewer);
			imageView = this.FindViewById<ImageView>(Resource.Id.imgView);
			
			if (EntitySearchAdapter.CurrentPicture != null)
			{
				ImageHelper.LoadImage(imageView, EntitySearchAdapter.CurrentPicture);
			}
			
			imageView.Click += (sender , e) => 
			{ 
				Finish();
			};
		}
	}
}

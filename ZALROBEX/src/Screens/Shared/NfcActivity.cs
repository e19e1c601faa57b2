/*
 * Activity that returns true for AllowNfcManager and otherwise passes creation and tag detection
 * straight to BaseActivity.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;

namespace ZALROBEX.Screens.Shared
{
	[Activity]
	public class NfcActivity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
		}

		public override void OnNfcDetect(string tagId)
		{
			base.OnNfcDetect(tagId);
		}

		public override bool AllowNfcManager
		{
			get { return true; }
		}
	}
}

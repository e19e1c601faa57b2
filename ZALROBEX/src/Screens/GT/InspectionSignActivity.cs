/*
 * Signature screen for a route check point that reads the existing signature and stores a new one
 * through Global.g_Activity.
 */
using Android.OS;
using Android.Content;
using Android.App;
using Android.Graphics;
using ZALROBEX.Core;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.DM;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.GT
{
    [Activity]
    public class InspectionSignActivity : SignActivity
    {
        long routeCheckPointID;

        protected override void OnCreate(Bundle bundle)
        {
            // The ID is read before base.OnCreate, so it is already set for anything the base
            // class calls during creation.
            routeCheckPointID = Intent.GetLongExtra("RouteCheckPointID", 0);
            base.OnCreate(bundle);
        }

		public override string GetSignature()
		{
			return Global.g_Activity.GetSignature(this, routeCheckPointID);
		}

		public override void SaveSignature(string signature, Bitmap bitmap)
		{
			byte[] bitmapBin = null;
			// With no bitmap, only the signature string is stored, along with null image bytes.
			if(bitmap != null)
				bitmapBin = ImageHelper.DecodeBytes(this, bitmap);
			Global.g_Activity.UpdateSignature(this, routeCheckPointID, signature, bitmapBin);
		}
	}
}

/*
 * Shows a full-screen list filled by AlertAdapter, built in code rather than from a layout, with
 * the save and help buttons hidden.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.Adapters;
using ZALROBEX.Core;

using ViewGroup = Android.Views.ViewGroup;

namespace ZALROBEX.Screens.Shared
{
	[Android.App.Activity]
	public class FAlert : BaseEditActivity
	{
		private ListView listView;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			listView = new ListView(this);
			listView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			// Converts ten density-independent pixels to pixels; at density 2.0 the padding is 20
			// pixels on every side.
			int padding = (int)(10f * this.Resources.DisplayMetrics.Density);
			listView.SetPadding(padding, padding, padding, padding);

			if (ServerSettings.DisableScreenShot)
			{
				Window.SetFlags(Android.Views.WindowManagerFlags.Secure, Android.Views.WindowManagerFlags.Secure);
			}

			SetContentView(listView);
			SetTitle(Resource.String.lbFAlert);
			listView.Adapter = new AlertAdapter(this);
		}

		public override bool ShowSaveButton
		{
			get { return false; }
		}

		public override bool ShowHelpButton
		{
			get { return false; }
		}
	}
}

/*
 * Declares the dialog mode and result enums (Cancel is 0, OK is 1) and a page indicator that binds
 * to a ViewPager, hears its page changes and can pass them on to another listener.
 */
using Android.Support.V4.View;

namespace ZALROBEX.AL
{
	public enum DialogMode
	{
		OKCancel = 0
	}

	public enum DialogResult
	{
		Cancel = 0,
		OK = 1
	}

	public interface PageIndicator : ViewPager.IOnPageChangeListener
	{
		void SetViewPager (ViewPager view);

		void SetViewPager(ViewPager view, int initialPosition);

		void SetCurrentItem (int item);

		void SetOnPageChangeListener (ViewPager.IOnPageChangeListener listener);

		void NotifyDataSetChanged ();
	}
}

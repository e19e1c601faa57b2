/*
 * Lists inspection data for one checkpoint, with a footer that says whether the inspection is
 * signed. Subclasses supply the rows by overriding GetDataSource. LoadData calls it on a
 * background task and binds an InspectionAdapter on the UI thread, both when the view is created
 * and on pull-to-refresh. Tapping the adapter's sign row of an unsigned inspection opens the
 * signing screen for the route checkpoint.
 */
using System.Data;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using ZALROBEX.Adapters;

namespace ZALROBEX.Screens.Shared
{
	public class InspectionFragment : BaseFragment
	{
		private ListView entityListView;
		private Android.Support.V4.Widget.SwipeRefreshLayout refreshControl;
		private long routeCheckPointID;
		private long checkPointID;
		private string type;
		private bool isSigned;

		InspectionAdapter adapter;

		public InspectionFragment() { }

		/// <summary>
		/// The arguments go into a Bundle rather than fields, so that when Android recreates the
		/// fragment through the empty constructor, OnCreate can still restore them.
		/// </summary>
		public InspectionFragment(long routeCheckPointID, long checkPointID, string type, bool isSigned)
		{
			Bundle bundle = new Bundle();
			bundle.PutLong("RouteCheckPointID", routeCheckPointID);
			bundle.PutLong("CheckPointID", checkPointID);
			bundle.PutString("Type", type);
			bundle.PutBoolean("IsSigned", isSigned);
			this.Arguments = bundle;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Without arguments, both IDs stay 0, type stays null and isSigned stays false.
			if (Arguments != null)
			{
				routeCheckPointID = Arguments.GetLong("RouteCheckPointID");
				checkPointID = Arguments.GetLong("CheckPointID");
				type = Arguments.GetString("Type");
				isSigned = Arguments.GetBoolean("IsSigned");
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.InspectionFragment, container, false);

			refreshControl = view.FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.refreshControl);
			entityListView = view.FindViewById<ListView>(Resource.Id.entityListView);

			View footerView = ((LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.InspectionFragmentFooter, null, false);
			TextView textViewFooter = footerView.FindViewById<TextView>(Resource.Id.textView1);
			// The type string fills the format placeholder of either the "signed" label or the
			// sign-prompt label.
			if (isSigned)
			{
				textViewFooter.Text = string.Format(Resources.GetString(Resource.String.lbInspectionSigned), type);
			}
			else
			{
				textViewFooter.Text = string.Format(Resources.GetString(Resource.String.lbInspectionSign), type);
			}
			entityListView.AddFooterView(footerView);

			LoadData();

			refreshControl.Refresh += (sender, e) =>
			{
				LoadData();
			};

			entityListView.ItemClick += (sender, e) =>
			{
				// Only the adapter's SignIndex position reacts, and only while unsigned; the
				// intent carries the route checkpoint ID, not the checkpoint ID.
				if ((e.Position == adapter.SignIndex) && !isSigned)
				{
					Intent intent = new Intent(this.Activity, typeof(GT.InspectionSignActivity));
					intent.PutExtra("RouteCheckPointID", routeCheckPointID);
					this.StartActivity(intent);
				}
			};

			// Sets the secure flag on the host activity's window every time the view is created,
			// without checking the server settings.
			this.Activity.Window.SetFlags(Android.Views.WindowManagerFlags.Secure, Android.Views.WindowManagerFlags.Secure);
			return view;
		}

		public virtual DataSet GetDataSource(long checkPointID)
		{
			return null;
		}

		private void LoadData()
		{
			Task.Run(() =>
			{
				DataSet ds = GetDataSource(checkPointID);
				// A null data set returns early and keeps the existing adapter.
				if (ds == null) return;
				this.Activity.RunOnUiThread(() =>
				{
					adapter = new InspectionAdapter(Activity, ds, isSigned);
					entityListView.Adapter = adapter;
					refreshControl.Refreshing = false;
				});
			});
		}
	}
}

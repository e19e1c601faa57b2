/*
 * Lists picture notes with an add button and leaves the adapter, adding and editing to subclass
 * overrides. The adapter is created in OnResume and disposed in OnPause, so Count reads 0 while
 * paused. OnEditNote with a delay schedules an edit on the UI thread after a one-shot timer.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.Adapters;
using TimerDomain = System.Timers;
using ZALROBEX.Core;
using System.Threading;

namespace ZALROBEX.Screens.Shared
{
	public class PictureFragment: BaseFragment
	{
		private ListView pictureListView;
		private Button addButton;

		private PictureNoteAdapter adapter;

		public virtual bool IsEnabled { get { return true; } }

		public virtual string ButtonText
		{
			get { return Resources.GetString(Resource.String.lbTakeOrPickPicture); }
		}

		public virtual bool ExistedDefaultPhoto { get { return false; } }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			// Replaces the process-wide VM policy with the result of an empty builder, clearing
			// any VM checks set elsewhere.
			Android.OS.StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.PictureFragment, container, false);

			pictureListView = view.FindViewById<ListView>(Resource.Id.pictureListView);
			addButton = view.FindViewById<Button>(Resource.Id.actionButton);

			addButton.Text = ButtonText;

			if (!IsEnabled)
			{
				addButton.Enabled = false; 
			}

			// Both handlers check IsEnabled again on each tap, so item taps are also ignored while
			// disabled.
			addButton.Click += (object sender, EventArgs args) => 
			{
				if (IsEnabled)
				{
					OnAddNote();
				}
			};

			pictureListView.ItemClick += (object sender, ListView.ItemClickEventArgs args) => 
			{
				if (IsEnabled)
				{
					OnEditNote(args.Position);
				}
			};
			
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			adapter = GetAdapter();
			pictureListView.Adapter = adapter;
		}

		public override void OnPause()
		{
			base.OnPause();
			if (adapter != null)
			{
				pictureListView.Adapter = null;
				adapter.Dispose();
				adapter = null;
			}
		}

		public int Count
		{
			get 
			{
				if (adapter != null) return adapter.Count;
				return 0;
			}
		}

		protected virtual PictureNoteAdapter GetAdapter()
		{
			return null;
		}

		protected virtual void OnAddNote ()
		{}

		protected virtual void OnEditNote (int position)
		{}

		public void OnEditNote(int position, int delay)
		{
			// The delay is in milliseconds, so 500 opens the editor after half a second, and
			// AutoReset false makes it fire once. The Elapsed handler runs on a pool thread, and
			// Activity?. skips the call if the fragment has been detached.
			TimerDomain.Timer timer = new TimerDomain.Timer(delay)
			{
				AutoReset = false
			};
			timer.Elapsed += (object sender, TimerDomain.ElapsedEventArgs e) =>
			{
				Activity?.RunOnUiThread(() =>
				{
					OnEditNote(position);
				});
			};
			timer.Start();
        }
	}
}

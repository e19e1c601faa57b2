/*
 * Lists the tasks that belong to one asset entity and opens the task screen when a row is tapped.
 * The ids arrive through the Arguments bundle and are read in OnCreate. A fresh adapter is built
 * in OnResume and disposed in OnPause, so the list, Count and the tap handlers only have data
 * while the fragment is resumed. A tap goes through OnEditTask to EditAsset, which checks the
 * configured count limits, caches the records and starts the FAM activity with the ids.
 */
using System;
using System.Timers;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using Location = ZALROBEX.Core.DM.Location;
using System.Data;
using Color = Android.Graphics.Color;

namespace ZALROBEX.Screens.Asset
{
    public class FAM_TaskList : BaseFragment
    {
        private ListView taskListView;
        private Button addButton;
        private TasklistAdapter adapter;
        private long AssetID;
        private long AssetEntityID;
        private long TaskID;
        private int AssetMode;

        /// <summary>
        /// Always true here; because it is virtual, a subclass can return false so that taps on
        /// rows are ignored.
        /// </summary>
        public virtual bool IsEnabled { get { return true; } }

        public FAM_TaskList() : base()
        {
        }

        /// <summary>
        /// The order of the parameters differs from the order of the keys in the bundle: asset,
        /// task, mode, then entity.
        /// </summary>
        public FAM_TaskList(long _assetId, long _taskId, int _assetMode, long _assetEntityId) : base()
        {
            Bundle args = new Bundle();
            args.PutLong("AssetID", _assetId);
            args.PutLong("AssetEntityID", _assetEntityId);
            args.PutLong("TaskID", _taskId);
            args.PutInt("AssetMode", _assetMode);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                AssetID = Arguments.GetLong("AssetID");
                AssetEntityID = Arguments.GetLong("AssetEntityID");
                TaskID = Arguments.GetLong("TaskID");
                AssetMode = Arguments.GetInt("AssetMode");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.AMTasklistSection, container, false);

            taskListView = view.FindViewById<ListView>(Resource.Id.AMTasklistListView);
            // The settings are read once, when the view is created, so if both are off the rows
            // never respond to taps.
            if (ServerSettings.EnableViewTask || ServerSettings.EnableEditTask)
            {
                taskListView.ItemClick += (sender, args) =>
                {
                    if (IsEnabled)
                        {
                        OnEditTask(args.Position);
                        }
                    };
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Rebuilding the adapter on every resume reloads the query, so changes made in the
            // task screen show when the user returns.
            adapter = GetAdapter();
            taskListView.Adapter = adapter;
        }

        public override void OnPause()
        {
            // not important, but call first
            base.OnPause();

            // listView::onDetachedFromWindow is called immediatelly after Fragment::onPause, so detach the 
            // adapter first to avoid exception when the adapter tries to redraw the list during cleanup
            if (adapter != null)
            {
                taskListView.Adapter = null;
                adapter.Dispose();
                adapter = null;
            }
        }

        /// <summary>
        /// Returns 0 before the first resume and after each pause, because the adapter is null
        /// then.
        /// </summary>
        public int Count
        {
            get
            {
                if (adapter != null)
                    return adapter.Count;
                else
                    return 0;
            }
        }

        protected TasklistAdapter GetAdapter()
        {
            DataView view = AssetData.GetTasklistInAsset(this, AssetEntityID).DefaultView;
            // Rows are grouped by task category and ordered within each category by SortOrder.
            view.Sort = "TSK_Cat asc, SortOrder asc";    // sort order follow task.cat    
            return new TasklistAdapter(Activity, view);
        }

        protected void OnEditTask(int position)
        {
                // This uses the live adapter, so it must run only while the fragment is resumed;
                // rows whose TSK_ID is "0" open nothing.
                string _taskId = adapter[position]["TSK_ID"].ToString();
                if (_taskId!="0")
                EditAsset("0", _taskId , (int)AssetSections.Task , AssetEntityID.ToString() );
            
            }
          
        /// <summary>
        /// Opens the task after a delay in milliseconds. The timer fires on a pool thread, so the
        /// call is sent back to the UI thread. If the fragment has been detached or paused by then,
        /// nothing is opened.
        /// </summary>
        public void OnEditTask(int position, int delay)
        {
            Timer timer = new Timer(delay);
            timer.AutoReset = false;
            timer.Elapsed += (sender, e) =>
            {
                // The one-shot timer disposes itself inside its own handler, so each delayed call
                // creates and cleans up its own timer.
                timer.Dispose();
                Activity?.RunOnUiThread(() => { if (adapter != null) OnEditTask(position); });
            };
            timer.Start();
        }

        private void EditAsset(string _assetId, string _taskId, int _assetMode, String _parentAssetId)
        {
            // A new id is fetched even when an existing record is opened, but it is only used for
            // the limit check and for new records.
            long newAssetID = AssetData.GetNewAMID(this, _assetMode);


            int assetLimit, taskLimit;
            assetLimit = ServerSettings.MaxAssetNumber;
            taskLimit = ServerSettings.MaxTaskNumber;

            if (_assetMode == (int)AssetSections.Asset)
            {
                // Limits apply only to new records (id "0"), and -1 disables them; because the
                // check uses Math.Abs, a new id of -6 with a limit of 5 gives 6 > 5 and shows the
                // warning.
                if ((_assetId == "0" && assetLimit != -1 && Math.Abs(newAssetID) > assetLimit))
                {
                    ShowWarning(Resources.GetString(Resource.String.AMW_AssetNumLimit));
                    return;
                }
            }
            else if (_assetMode == (int)AssetSections.Task)
            {
                if (_taskId == "0" && taskLimit != -1 && Math.Abs(newAssetID) > taskLimit)
                {
                    ShowWarning(Resources.GetString(Resource.String.AMW_TaskNumLimit));
                    return;
                }
            }

            bool isNew;
            // A call from OnEditTask always lands here: for a tapped TSK_ID of "42" and entity 7,
            // task 42 and asset 7 are cached, and FAM gets TaskID 42, AssetID 0 and IsNew false.
            if ((_assetMode == (int)AssetSections.Asset && _assetId != "0") || (_assetMode == (int)AssetSections.Task && _taskId != "0"))
            {
                isNew = false;
                if (_assetMode == (int)AssetSections.Asset)
                {
                    // In asset mode, the task given with the asset is cached as well.
                    AssetData.CacheAM(this, Convert.ToInt64(_assetId), _assetMode);
                    
                        if (_taskId != "0")
                            AssetData.CacheAM(this, Convert.ToInt64(_taskId), (int)AssetSections.Task);
                    
                }
                else
                {
                    AssetData.CacheAM(this, Convert.ToInt64(_taskId), (int)AssetSections.Task);
                    if (_parentAssetId != "0")
                        AssetData.CacheAM(this, Convert.ToInt64(_parentAssetId), (int)AssetSections.Asset);
                }
            }
            else
            {
                // For a new record, the freshly fetched id replaces the "0" of the record being
                // created, so FAM receives that id.
                isNew = true;
                if (_assetMode == (int)AssetSections.Asset)
                    _assetId = newAssetID.ToString();
                else if (_assetMode == (int)AssetSections.Task)
                    _taskId = newAssetID.ToString();
            }
            Intent intent = new Intent(Activity, typeof(FAM));

            intent.PutExtra("AssetMode", _assetMode);
            intent.PutExtra("IsNew", isNew);
            intent.PutExtra("TaskID", Convert.ToInt64(_taskId));
            intent.PutExtra("AssetID", Convert.ToInt64(_assetId));
            // Only new records get a GUID; existing ones pass an empty string.
            intent.PutExtra("AMGUID", isNew ? Guid.NewGuid().ToString() : "");
            // The parent id is passed as the original string, unlike the task and asset ids, which
            // are converted to long.
            intent.PutExtra("ParentAssetId", _parentAssetId);

            StartActivity(intent);
        }
    }
}

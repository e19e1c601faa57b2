/*
 * Shows the photo notes attached to an asset or task and opens an editor screen to add or change
 * one. The ids and mode given to the constructor are stored in the fragment's Arguments bundle,
 * and OnCreate reads them back into fields. The list content comes from
 * AssetData.GetAssetImageMemo through GetAdapter. Adding and editing both start EditAMPictureNote
 * with the same ids plus a list position.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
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
using DataRow = System.Data.DataRow;
using CharSequence = Java.Lang.ICharSequence;
using Color = Android.Graphics.Color;
using File = Java.IO.File;
using Bitmap = Android.Graphics.Bitmap;
using ISurfaceHolderCallback = Android.Views.ISurfaceHolderCallback;

namespace ZALROBEX.Screens.Asset
{
    public class FAM_ImageSection : PictureFragment
    {
        private long AssetID;
        private long AssetEntityID;
        private long TaskID;
        private int AssetMode;

        public override string ButtonText { get { return "Add Photo Attachment"; } }
        /// <summary>
        /// Only asset mode reports a default photo; task mode and any other mode value report none.
        /// </summary>
        public override bool ExistedDefaultPhoto
        {
            get
            {
                if (AssetMode == (int)AssetSections.Asset)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Android recreates fragments through the parameterless constructor, so the ids have to
        /// arrive through Arguments rather than through constructor fields.
        /// </summary>
        public FAM_ImageSection() : base() { }

        public FAM_ImageSection(long AssetID, long TaskID, int AssetMode, long AssetEntityID) : base()
        {
            Bundle args = new Bundle();

            args.PutLong("AssetID", AssetID);
            args.PutLong("AssetEntityID", AssetEntityID);
            args.PutLong("TaskID", TaskID);
            args.PutInt("AssetMode", AssetMode);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without Arguments, all four fields keep their default of 0, and the data query runs
            // with entity id 0 and task id 0.
            if (Arguments != null)
            {
                AssetID = Arguments.GetLong("AssetID");
                AssetEntityID = Arguments.GetLong("AssetEntityID");
                TaskID = Arguments.GetLong("TaskID");
                AssetMode = Arguments.GetInt("AssetMode");
            }
        }

        protected override PictureNoteAdapter GetAdapter()
        {
            // The query uses the entity id, task id and mode; AssetID is only passed on to the
            // editor screen.
            DataView view = AssetData.GetAssetImageMemo(this, AssetEntityID, TaskID, AssetMode);
            return new PictureNoteAdapter(Activity, view);
        }

        protected override void OnAddNote()
        {
            Intent intent = new Intent(Activity, typeof(EditAMPictureNote));
            intent.PutExtra("AssetID", AssetID);
            intent.PutExtra("AssetEntityID", AssetEntityID);
            intent.PutExtra("TaskID", TaskID);
            intent.PutExtra("AssetMode", AssetMode);
            // Position -1 asks the editor for a new note, because no list row has that index;
            // OnEditNote passes the index of the tapped row instead.
            intent.PutExtra("Position", -1);

            StartActivity(intent);
        }

        protected override void OnEditNote(int position)
        {
            Intent intent = new Intent(Activity, typeof(EditAMPictureNote));
            intent.PutExtra("AssetID", AssetID);
            intent.PutExtra("AssetEntityID", AssetEntityID);
            intent.PutExtra("TaskID", TaskID);
            intent.PutExtra("AssetMode", AssetMode);
            intent.PutExtra("Position", position);

            StartActivity(intent);
        }
    }
}

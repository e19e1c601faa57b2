/*
 * Shows an asset, or the asset attached to a task, as scrolling sections, and reads every
 * identifier and mode from the launching intent's extras each time one is accessed. OnCreate sets
 * the title, and OnCreateFragmentAdapter passes all the extras to AMAdapter. NFC tags are
 * forwarded to a section fragment. A scan started from the menu returns through OnScan to
 * SearchData, which looks the barcode up and compares it with the stored "Asset Tag Number". It
 * then shows a message, saves the tag, or attaches the found asset to the task, and the saving
 * paths end with a Refresh.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;
using ZALROBEX.AL.Scanner;
using System.Data;

namespace ZALROBEX.Screens.Asset
{

    [Activity]
    public class FAM : ScrollSectionActivity, IScanListener
    {
     
        /// <summary>
        /// When the caller did not set them, the extras default to -1 for identifiers, Asset for
        /// AssetMode, true for IsNew and null for the string values.
        /// </summary>
        private long AssetId
        {
            get { return Intent.GetLongExtra("AssetID", -1); }
        }
        private long AssetEntityId
        {
            get { return Intent.GetLongExtra("AssetEntityID", -1); }
        }
        private long TSK_ID
        {
            get { return Intent.GetLongExtra("TaskID", -1); }
        }

        /// <summary>
        /// Holds the int value of Core.AssetSections and is compared with Asset and Task
        /// throughout. Any other value makes SearchData stop after the lookup, the saved search
        /// term and the parent id conversion.
        /// </summary>
        private int AssetMode
        {
            get { return Intent.GetIntExtra("AssetMode", (int)Core.AssetSections.Asset); }
        }

        private string AMGuid
        {
            get { return Intent.GetStringExtra("AMGUID"); }
        }

        /// <summary>
        /// A missing "IsNew" extra counts as new, so the title then carries no id.
        /// </summary>
        private bool IsNew
        {
            get { return Intent.GetBooleanExtra("IsNew", true); }
        }

        private string ParentAssetId
        {
            get { return Intent.GetStringExtra("ParentAssetId"); }
        }
        /// <summary>
        /// Null or empty scan results are ignored.
        /// </summary>
        public void OnScan(string code)
        {
            if (!string.IsNullOrEmpty(code))
                SearchData(code, true);
        }
        /// <summary>
        /// The scan result comes back through OnScan because this activity is passed as the
        /// listener. The base call still runs for every item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_scan)
                ZALROBEX.AL.Scanner.ScanManager.ScanBarcode(this, this);

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Traced title rules: when not new in Asset mode, an AssetId of 42 gives "&lt;asset
        /// label&gt; (42)". In Task mode, a TaskID of 0 or a missing one (-1) gives the task label
        /// alone.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (IsNew)
            {
                if(AssetMode == (int)Core.AssetSections.Asset)
                    SetTitle(Resource.String.lbl_fsm_asset_mode);              
                else
                    SetTitle(Resource.String.lbl_new_fsm_task_asset);
            }
            else
            {
                // Read once into locals, since each property access reads the intent again.
                long assetId = AssetId;
                long taskId = TSK_ID;

                if (AssetMode == (int)Core.AssetSections.Asset)
                {
                    if (assetId > 0)
                        this.Title = string.Format("{0} ({1})", this.Resources.GetString(Resource.String.lbl_fsm_asset_mode), assetId);
                    else
                        this.Title = string.Format("{0}", this.Resources.GetString(Resource.String.lbl_fsm_asset_mode));
                }
                else
                {
                    if (taskId > 0)
                        this.Title = string.Format("{0} ({1})", this.Resources.GetString(Resource.String.lbl_new_fsm_task_asset), taskId);
                    else
                        this.Title = string.Format("{0}", this.Resources.GetString(Resource.String.lbl_new_fsm_task_asset));
                }
            }
        }

      

        /// <summary>
        /// The adapter receives every extra, so the sections see the same ids and mode that
        /// SearchData uses.
        /// </summary>
        protected override SectionFragmentAdapter OnCreateFragmentAdapter(FragmentManager fm)
        {
            return new AMAdapter(this, fm, AssetId, TSK_ID, AssetMode, IsNew, ParentAssetId, AMGuid, AssetEntityId);
        }
        /// <summary>
        /// Forwards the tag id to whatever fragment GetFragmentBySection(-1) returns. Nothing
        /// happens when it returns null.
        /// </summary>
        public override void OnNfcDetect(string tagId)
        {
            BaseFragment fragment = (BaseFragment)(this.GetFragmentBySection(-1));
            if (fragment != null)
                fragment.OnNfcDetect(tagId);
        }

        /// <summary>
        /// Chooses between confirming, rejecting, saving the scanned tag and attaching the found
        /// asset. The choice depends on the mode, on whether the parent or current asset already
        /// has a tag, and on whether the barcode matched a row in "Dt_Asset".
        /// </summary>
        private void SearchData(string barcode,bool bl)
        {

            // ds may be null or have no rows, so the checks below guard each read of a row.
            DataSet ds = AssetManager.GetAssetDetailDSByBarcode(this, AssetMode, barcode);
            // The search term is stored for every scan, before any outcome is known.
            AssetData.SetAssetSearchTerm(this, AssetMode, barcode, 0, 0, barcode);
            long assetEntityID = 0;

            // Without a matching row assetEntityID stays 0, and the Task branch uses that as its
            // not-found test.
            if (ds != null && ds.Tables["Dt_Asset"] != null && ds.Tables["Dt_Asset"].Rows.Count > 0)
            {
                int assetID = Convert.ToInt32(ds.Tables["Dt_Asset"].Rows[0]["AssetId"]);
                assetEntityID = Convert.ToInt32(ds.Tables["Dt_Asset"].Rows[0]["AssetEntityId"]);
            }


            // Convert.ToInt64 turns a missing (null) ParentAssetId into 0, which selects the
            // no-parent path below. A non-numeric string would throw FormatException.
            long parentAssetID = Convert.ToInt64(ParentAssetId);


            if (AssetMode == (int)Core.AssetSections.Task)
            {
                if (parentAssetID != 0)
                {

                    // The parent asset's type id is needed both to read its tag item and, in the
                    // untagged case, to find the item id to write.
                    int typeId = Convert.ToInt32(AssetData.GetTypeValue(this, parentAssetID, 0, (int)Core.AssetSections.Asset,false));
                    string barCode = AssetData.GetItemValue(this, "Asset Tag Number", typeId, parentAssetID, (int)Core.AssetSections.Asset);



                    // An existing tag is only compared, with exact case-sensitive string equality.
                    // A match or a mismatch shows a message and nothing is saved.
                    if (barCode != "")
                    {
                        if (barCode == barcode)
                        {
                            ShowMessage("The scanned asset is matched with the task. It is confirmed.");
                        }
                        else
                        {

                            ShowMessage("The scanned asset is not matched with the task. This scan will be cancelled.");
                        }

                    }
                    else if ((barCode == "" && barcode != ""))
                    {
                        // A positive entity id means the barcode found a stored asset, which then
                        // becomes the task's asset. Otherwise the barcode becomes the parent's
                        // tag.
                        if (assetEntityID > 0)
                        {
                            ShowMessage("The scanned asset will update the current task as associated asset.");


                            long entityOriginId = Convert.ToInt64(ds.Tables[0].Rows[0]["EntityOriginId"]);
                            long resumeAssetId = Convert.ToInt64(ds.Tables[0].Rows[0]["AssetId"]);
                            long resumeAssetEntityId = Convert.ToInt64(ds.Tables[0].Rows[0]["AssetEntityId"]);


                            // The found asset's rows are written with UpdateMobileAMData.
                            // ResetAssetForTask then links that asset to TSK_ID by its id, entity
                            // id and origin id.
                            AssetData.UpdateMobileAMData(this, ds, (int)Core.AssetSections.Asset, true);
                            AssetData.ResetAssetForTask(this, resumeAssetId, resumeAssetEntityId, entityOriginId, TSK_ID);
                            parentAssetID = resumeAssetEntityId;
                            // The new entity id is written back into the intent under
                            // "AMCurrentAssetId", a key that none of the properties above read.
                            Intent.PutExtra("AMCurrentAssetId", resumeAssetEntityId);

                        }
                        else
                        {
                            // Stores the barcode as the value of the "Asset Tag Number" item for
                            // the parent asset's type, then reloads the sections.
                            int itemId = AssetData.GetItemIdByName(this, "Asset Tag Number", typeId, (int)Core.AssetSections.Asset);
                            AssetData.UpdateItemValue(this, typeId, itemId, barcode, 1, true, parentAssetID, (int)Core.AssetSections.Asset, false);

                            ResumeAssetSectionInTask(typeId);
                        }


                    }

                }
                else
                {
                    int taskCategoryId = Convert.ToInt32(AssetData.GetTypeValue(this, 0, TSK_ID, (int)Core.AssetSections.Task));
                    int statusId = AssetData.GetTaskTypeIdByName(this, "Maintenance - New Installation");
                    var statuse = AssetData.GetTaskStatus(this, TSK_ID);

                    bool isVisible = false;


                    if (ds != null && ds.Tables["Dt_Asset"] != null && ds.Tables["Dt_Asset"].Rows.Count > 0)
                    {

                        isVisible = true;

                    }



                    // isVisible is true exactly when the lookup returned rows. In that case the
                    // same save-and-link steps as in the parent case run.
                    if (isVisible)
                    {
                        ShowMessage("The asset will be added into the task");


                        long entityOriginId = Convert.ToInt64(ds.Tables[0].Rows[0]["EntityOriginId"]);
                        long resumeAssetId = Convert.ToInt64(ds.Tables[0].Rows[0]["AssetId"]);
                        long resumeAssetEntityId = Convert.ToInt64(ds.Tables[0].Rows[0]["AssetEntityId"]);
                        AssetData.UpdateMobileAMData(this, ds, (int)Core.AssetSections.Asset, true);
                        AssetData.ResetAssetForTask(this, resumeAssetId, resumeAssetEntityId, entityOriginId, TSK_ID);
                        parentAssetID = resumeAssetEntityId;
                        Intent.PutExtra("AMCurrentAssetId", resumeAssetEntityId);

                    }
                    else
                    {
                        ShowMessage("You can't find an asset. Please use wildcard search to find the corresponding asset. ");
                    }



                }

            }
            else if (AssetMode == (int)Core.AssetSections.Asset)
            {

                // Asset mode works on AssetEntityId, the current asset, rather than on the parent.
                int typeId = AssetData.GetTypeValue(this, AssetEntityId, TSK_ID, (int)Core.AssetSections.Asset);
                string barCode = AssetData.GetItemValue(this, "Asset Tag Number", typeId, AssetEntityId, (int)Core.AssetSections.Asset);




                // With a tag that equals the scan, the code confirms if the barcode exists and
                // otherwise rewrites the tag. With a different tag, it rejects if the barcode
                // belongs to a stored asset and otherwise overwrites the tag with the scan.
                if (barCode != "")
                {
                    if (barCode == barcode)
                    {
                        if (ds != null && ds.Tables["Dt_Asset"] != null && ds.Tables["Dt_Asset"].Rows.Count > 0)
                        {

                            ShowMessage("The scanned asset is matched with the Asset. It is confirmed.");
                        }
                        else
                        {
                            // Stores the barcode as the tag item and reloads the sections, as in
                            // the two branches below.
                            int itemId = AssetData.GetItemIdByName(this, "Asset Tag Number", typeId, (int)Core.AssetSections.Asset);
                            AssetData.UpdateItemValue(this, typeId, itemId, barcode, 1, true, AssetEntityId, (int)Core.AssetSections.Asset, false);

                            ResumeAssetSectionInTask(typeId);
                        }

                    }
                    else
                    {
                        if (ds != null && ds.Tables["Dt_Asset"] != null && ds.Tables["Dt_Asset"].Rows.Count > 0)
                        {
                            ShowMessage("The scanned asset is not matched with the Asset. This scan will be cancelled.");
                        }
                        else
                        {
                            int itemId = AssetData.GetItemIdByName(this, "Asset Tag Number", typeId, (int)Core.AssetSections.Asset);
                            AssetData.UpdateItemValue(this, typeId, itemId, barcode, 1, true, AssetEntityId, (int)Core.AssetSections.Asset, false);

                            ResumeAssetSectionInTask(typeId);
                        }

                    }

                }
                else
                {
                    // An untagged asset cannot take a barcode that a stored asset already uses, so
                    // only a message is shown.
                    if (ds != null && ds.Tables["Dt_Asset"] != null && ds.Tables["Dt_Asset"].Rows.Count > 0)
                    {
                        ShowMessage("The scanned Tag Number is existed in our system. Please confirm the asset Tag Number. ");
                    }
                    else
                    {
                        int itemId = AssetData.GetItemIdByName(this, "Asset Tag Number", typeId, (int)Core.AssetSections.Asset);
                        AssetData.UpdateItemValue(this, typeId, itemId, barcode, 1, true, AssetEntityId, (int)Core.AssetSections.Asset, false);

                        ResumeAssetSectionInTask(typeId);
                    }
                }


            }

        }

        /// <summary>
        /// Fixed at true, so this screen always reports that the NFC manager is allowed.
        /// </summary>
        public override bool AllowNfcManager
        {
            get { return true; }
        }

        /// <summary>
        /// Reloads the sections through Refresh so a newly saved tag value is shown. The typeId
        /// argument does not change what is reloaded.
        /// </summary>
        private void ResumeAssetSectionInTask(int typeId)
        {
            Refresh();
        }
    }
}

/*
 * Shows and edits one picture note attached to an activity checkpoint. GetData reads the activity,
 * checkpoint and row position from the intent. When an existing note is opened without a new image
 * file, it loads that note's description, row ID and stored image bytes. OnSave runs the base save
 * first and then writes the decoded image back through UpdatePictureNote. OnDelete removes the
 * stored note before handing over to the base delete.
 */
using System;
using System.Data;
using System.IO;

using Android.App;
using Android.Content;
using Android.OS;

using ZALROBEX.Core;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.GT
{
    [Activity(UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow)]
    public class EditActivityPictureNote : ZALROBEX.Screens.Shared.EditPictureNote
    {
        private int Activity_ID { get; set; }
        private long RouteCheckPointID { get; set; }
        private int Position { get; set; }
        private int ImgID { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetTitle(Resource.String.CPPictureTitle);
        }

        public override void GetData(string imageFileName, string description)
        {
            base.GetData(imageFileName, description);

            // Missing extras fall back to -1, 0 and -1; a Position of -1 marks a note that has no
            // stored row yet.
            Activity_ID = Intent.GetIntExtra("Activity_ID", -1);
            RouteCheckPointID = Intent.GetLongExtra("RouteCheckPointID", 0);
            Position = Intent.GetIntExtra("Position", -1);

            // Coalescing to empty keeps both properties non-null for the IsNullOrEmpty checks in
            // OnSave and SaveImageFile.
            ImageFileName = imageFileName ?? "";
            Description = description ?? "";

            // Stored data is read only for an existing row when no image file was passed in; a
            // passed file name already holds the picture to show.
            if (Position != -1 && imageFileName == null)
            {
                DataView data = Global.g_Activity.GetPictureNoteView(this, Activity_ID, RouteCheckPointID, Position);
                // Position indexes the rows of the view, so Position 3 with only 2 rows returns
                // here and leaves Description empty and ImgID at 0.
                if (data == null || Position >= data.Count)
                {
                    return;
                }

                Description = data[Position]["Description"].ToString();
                ImgID = Convert.ToInt32(data[Position]["ID"]);

                // The DBNull check comes first because casting DBNull to byte[] would throw.
                if (data[Position]["ImageData"] != DBNull.Value)
                {
                    CreateImageFile((byte[])data[Position]["ImageData"]);
                }
            }
        }

        public override bool OnSave()
        {
            // With no edits the save succeeds without calling the base save or touching the store.
            if (!IsChanged)
            {
                return true;
            }

            if (!base.OnSave())
            {
                return false;
            }

            // With no image file on disk, UpdatePictureNote is never called, and the save still
            // reports success.
            if (string.IsNullOrEmpty(ImageFileName) || !File.Exists(ImageFileName))
            {
                return true;
            }

            byte[] data = ImageHelper.DecodeBytes(this, ImageFileName); ;
            if (data == null) { return true; }

            // ImgID stays 0 unless GetData loaded an existing row; the literal 1 matches the
            // ImageType that SaveImageFile writes when image bytes are present.
            Global.g_Activity.UpdatePictureNote(this, ImgID, Activity_ID, RouteCheckPointID, Description, ImageFileName, 1, data);


            return true;
        }

        public override bool OnDelete()
        {
            // The stored note is deleted before base.OnDelete runs, so it is gone whatever the
            // base call returns.
            Global.g_Activity.DeletePictureNote(this, Activity_ID, RouteCheckPointID, ImgID);

            return base.OnDelete();
        }

        public override bool AllowEventManager => true;

        /// <summary>
        /// Copies the decoded image file into the row with ImageType 1. If the file is missing or
        /// cannot be decoded, only ImageType is set, to 0.
        /// </summary>
        private void SaveImageFile(DataRow row)
        {
            if (!string.IsNullOrEmpty(ImageFileName) && File.Exists(ImageFileName))
            {
                byte[] data = ImageHelper.DecodeBytes(this, ImageFileName);
                if (data != null)
                {
                    row["ImageFileName"] = ImageFileName;
                    row["ImageType"] = 1;
                    row["ImageLen"] = data.Length;
                    row["ImageData"] = data;
                }
                else
                {
                    row["ImageType"] = 0;
                }
            }
            else
            {
                row["ImageType"] = 0;
            }
        }
    }
}

/*
 * Edits one picture or video note attached to a dispatch event. GetData reads the event id, list
 * position and PP_GUID from the launching intent, and merges the image rows and video rows from
 * DSPData into one view. When a position is given, it loads that row's id and description and
 * passes the stored bytes to CreateVideoFile or CreateImageFile. OnSave reads the chosen file back
 * into bytes and writes them through DSPData.UpdateDSPImage under the same id. OnDelete clears
 * that id from both stores. The video count taken in GetData decides AllowVideo.
 */
using System;
using System.IO;
using System.Data;
using Android.App;
using Android.Content.PM;
using Android.Provider;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using System.Linq;

namespace ZALROBEX.Screens.DSP
{
    [Activity(UiOptions = UiOptions.SplitActionBarWhenNarrow)]
    public class EditDSPPictureNote : EditPictureNote
    {
        string pp_Guid = "";
        /// <summary>
        /// Stays -1 when no existing row was loaded; otherwise holds the row's ID, which OnSave and
        /// OnDelete pass to DSPData.
        /// </summary>
        int imgID;
        int EventID;
        int activityId;
        int position;
        /// <summary>
        /// Number of attachments for this event and PP_GUID whose file name IsVideoFile accepts,
        /// counted over images and videos together.
        /// </summary>
        int videoCount;
        /// <summary>
        /// Set only when the loaded row holds video data; it keeps AllowVideo true for this note
        /// even when the video limit is already reached.
        /// </summary>
        bool isVideo;
        
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetTitle(Resource.String.PicVideoNote);
        }

        public override void GetData(string imageFileName, string description)
        {
            base.GetData(imageFileName, description);

            EventID = Intent.GetIntExtra("Event_ID", -1);
            position = Intent.GetIntExtra("Position", -1);
            pp_Guid = Intent.GetStringExtra("PP_GUID");

            ImageFileName = imageFileName ?? "";
            Description = description ?? "";
            // -1 remains when no position was passed or the position lies past the end of the
            // merged list.
            imgID = -1;

            DataView dspImgMemo = DSPData.GetDSPImgMemo(this, EventID, pp_Guid, -1, false);
            DataView dspImgVideo = DSPData.GetDSPImgMemo(this, EventID, pp_Guid, -1, true);
            
            // The image table is copied so the video rows can be appended without altering the
            // table behind dspImgMemo. Adding by ItemArray relies on both queries returning the
            // same column order. Video rows follow all image rows, so positions count images
            // first.
            DataTable dt = dspImgMemo.Table.Copy();
            foreach (DataRow row in dspImgVideo.Table.Rows)
            {
                dt.Rows.Add(row.ItemArray);
            }

            DataView attaDataView = dt.DefaultView;

            videoCount = GetVideoCount(attaDataView);

            if (position != -1)
            {
                // A position beyond the merged list returns with imgID still -1, so saving then
                // passes -1 as the id.
                if (attaDataView == null || position >= attaDataView.Count)
                    return;

                // Bind data to fields
                imgID = Convert.ToInt32(attaDataView[position]["ID"]);
                // A description handed in by the caller takes precedence over the stored one.
                if (description == null)
                    Description = attaDataView[position]["Description"].ToString();
                // This reassigns the parameter, which below only decides between the video and the
                // image path.
                imageFileName = attaDataView[position]["ImageFileName"].ToString();

                // Rows whose ImageData is null or DBNull get no file created.
                if (attaDataView[position]["ImageData"] != null && attaDataView[position]["ImageData"] != DBNull.Value)
                {
                    if (IsVideoFile(imageFileName))
                    {
                        CreateVideoFile((Byte[])attaDataView[position]["ImageData"]);
                        isVideo = true;
                    }
                    else
                    {
                        CreateImageFile((Byte[])attaDataView[position]["ImageData"]);
                    }
                }
            }
        }

        public override bool OnSave()
        {
            if (!IsChanged)
                return true;

            if (!base.OnSave())
                return false;

            Byte[] imgData = null;

            // Videos are read as raw bytes, while images go through ImageHelper.DecodeBytes.
            if (!string.IsNullOrEmpty(ImageFileName))
            {
                if (File.Exists(ImageFileName))
                {
                    if (IsVideoFile(ImageFileName))
                    {
                        imgData = File.ReadAllBytes(ImageFileName);
                    }
                    else
                    {
                        imgData = ImageHelper.DecodeBytes(this, ImageFileName);
                    }
                }
            }

            // A missing path or file gives an empty array, so UpdateDSPImage never receives null
            // bytes.
            if (imgData == null)
                imgData = new byte[]{};

            DSPData.UpdateDSPImage(this, imgID, EventID, pp_Guid, Description, ImageFileName, 1, imgData);

            return true;
        }
        
        public override bool OnDelete()
        {
            // The false and true flags match the image and video lookups in GetData, so the id is
            // removed from both.
            DSPData.DeleteDSPImage(this, imgID, false);
            DSPData.DeleteDSPImage(this, imgID, true);

            return base.OnDelete();
        }

        public override bool AllowEventManager
        {
            get
            {
                return true;
            }
        }

        public override bool AllowVideo
        {
            get
            {
                // With MaxVideoNumPerIR = 2 and two videos already stored, only a note that is
                // itself a video allows video. A limit of 0 or less never allows it.
                return ServerSettings.MaxVideoNumPerIR > 0 && (videoCount < ServerSettings.MaxVideoNumPerIR || isVideo);
            }
        }

        private int GetVideoCount(DataView view)
        {
            if (view == null)
                return 0;

            int count = 0;
            // Convert.ToString turns a DBNull file name into an empty string rather than throwing.
            foreach (DataRowView row in view)
            {
                if (IsVideoFile(Convert.ToString(row["ImageFileName"])))
                    ++count;
            }

            return count;
        }
    }
}

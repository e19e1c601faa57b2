/*
 * Edits a picture or video note attached to an IR record, loading the existing entry from the IR
 * image memo view by its list position and writing it back on save. GetData reads IR_ID and
 * Position from the intent, takes the row at that position, keeps its ID in imgID and turns its
 * stored bytes back into a video or image file through the base class helpers. OnSave reads that
 * file back to bytes and passes imgID, IR_ID, the file name and the description to
 * IRData.UpdateIRImageMemo. Video is allowed depending on how many stored rows already hold video
 * files.
 */
using System;
using System.Data;
using Android.App;
using Android.OS;
using Android.Content;
using System.IO;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;


namespace ZALROBEX.Screens.IR
{
	[Activity(UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow)]
	public class EditIRPictureNote : Shared.EditPictureNote
	{
		private int imgID;
		private long IR_ID;
		private int position;
        private int videoCount;
        private bool isVideo;

        protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetTitle(Resource.String.IR_EditPictureNote);
		}

		public override void GetData(string imageFileName, string description)
		{
			base.GetData(imageFileName, description);

			IR_ID = this.Intent.GetLongExtra("IR_ID", -1);
			position = this.Intent.GetIntExtra("Position", -1);
			ImageFileName = imageFileName ?? "";
			Description = description ?? "";
			// imgID stays -1 when Position is missing or out of range, and that -1 is what OnSave
			// then hands to UpdateIRImageMemo.
			imgID = -1;

			DataView dv = IRData.GetIRImageMemo(this, IR_ID);
			videoCount = GetVideoCount(dv);
			if(position != -1)
			{
				// A position past the end of the view returns early, leaving imgID at -1 and the
				// passed-in file name and description in place.
				if (dv == null || position >= dv.Count)
					return;

				imgID = Convert.ToInt32(dv[position]["ID"]);
				// A description passed in wins over the stored one; only a null description falls
				// back to the row's value.
				if(description == null)
					Description = dv[position]["Description"].ToString();

				imageFileName = dv[position]["ImageFileName"].ToString();
				if (dv[position]["ImageData"] != null && dv[position]["ImageData"] != DBNull.Value)
				{
                    if(IsVideoFile(imageFileName))
					{
                        CreateVideoFile((Byte[])dv[position]["ImageData"]);
                        // isVideo marks this note itself as a video, which keeps AllowVideo true
                        // even when the video limit is already reached.
                        isVideo = true;
					}
					else
						CreateImageFile((Byte[])dv[position]["ImageData"]);
				}
            }
        }

        public override bool OnSave()
		{
			// Nothing is written when the note is unchanged; returning true still lets the caller
			// carry on.
			if (!IsChanged)
				return true;

			if (base.OnSave() == false)
				return false;

            Byte[] bytes = null;
            if (!string.IsNullOrEmpty(ImageFileName) && File.Exists(ImageFileName))
			{
                if(IsVideoFile(ImageFileName))
				{
                    bytes = System.IO.File.ReadAllBytes(ImageFileName);
				}
				else
					bytes = ImageHelper.DecodeBytes(this, ImageFileName);
            }

            // A missing or unreadable file is stored as an empty byte array rather than null.
            if (bytes == null)
                bytes = new byte[0];

			IRData.UpdateIRImageMemo(this, imgID, IR_ID, ImageFileName, bytes, Description);
			return true;
		}

		public override bool OnDelete()
		{
			IRData.DeleteIRImageMemo(this, imgID);
			return base.OnDelete();
		}

		public override bool AllowEventManager { get { return true; } }
        public override bool AllowVideo
        {
            get
            {
                // Example: with a limit of 2 and two video rows stored, a new note gets false but
                // editing one of those videos gets true. A limit of 0 or less turns video off.
                return ServerSettings.MaxVideoNumPerIR > 0 && (videoCount < ServerSettings.MaxVideoNumPerIR || isVideo);
            }
        }

        private int GetVideoCount(DataView view)
        {
            if (view == null)
                return 0;

            int count = 0;

            foreach(DataRowView drv in view)
            {
                if (IsVideoFile(drv["ImageFileName"].ToString()))
                    count++;
            }
            return count;
        }
    }
}

/*
 * Edits one picture or video note attached to an asset entity or a task, on top of the shared
 * picture-note screen, and stores it through AssetData. OnCreate reads the intent extras, and
 * GetData reads them again. A position of -1 marks a new note, which gets its ID from
 * GetNewItemID; any other position loads that row's ID, description, default flag and media bytes
 * from the memo view. OnSave writes the note back, with video files read raw and images decoded.
 * OnDelete removes the row straight away, and the count of stored videos decides AllowVideo.
 */
using System;
using System.Data;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.AL;
using AndroidApp = Android.App.Application;
using AndroidNet = Android.Net;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Asset
{
	[Activity (UiOptions=Android.Content.PM.UiOptions.SplitActionBarWhenNarrow)]				
	public class EditAMPictureNote:EditPictureNote
	{		
		long AssetID;
		long AssetEntityId;
		long TSK_ID;
		int AssetMode;
		//since ImgID = -1 is a special value, a separate paramter is needed for position value
		int position ;
		int imgID = -1;

		/// <summary>
		/// Number of memo rows whose file name is a video, counted in GetData; AllowVideo compares
		/// it with the server limit.
		/// </summary>
		int videoCount;
		bool isVideo;

		public override bool ExistedDefaultPhoto 
		{
			get 
			{
				// Only Asset mode can have a default photo; in other modes this is false and
				// AssetData is not queried.
				return AssetMode == (int)AssetSections.Asset && AssetData.ExistedDefaultPhoto (
					this, AssetEntityId, AssetMode, true);
			}
		}

		public override bool DefaultPhotoVisible
		{
			get
			{
				if (AssetMode == (int)AssetSections.Asset)
				{
					return true;
				};

				return false;
			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			// GetData reads the same extras again, so the values it uses do not depend on these
			// assignments having run.
			AssetID = Intent.GetLongExtra ("AssetID", -1);
			AssetEntityId = Intent.GetLongExtra ("AssetEntityID", -1);
			TSK_ID = Intent.GetLongExtra ("TaskID", -1);
			AssetMode = Intent.GetIntExtra ("AssetMode", (int)AssetSections.Asset);
			position = Intent.GetIntExtra ("Position", -1);
			base.OnCreate (bundle);

			SetTitle (Resource.String.edit_image);

			//even in read only mode, it is possible to delete some newly added contents
			if ( position == -1)
			{
				imgID = GetNewItemID ();
			}
		}

		public override void GetData(string imageFileName, string description)
		{
			base.GetData (imageFileName, description);

			AssetID = Intent.GetLongExtra ("AssetID", -1);
			AssetEntityId = Intent.GetLongExtra ("AssetEntityID", -1);
			TSK_ID = Intent.GetLongExtra ("TaskID", -1);
			AssetMode = Intent.GetIntExtra ("AssetMode", (int)AssetSections.Asset);
			position = Intent.GetIntExtra ("Position", -1);

			ImageFileName = imageFileName ?? "";
			Description = description ?? "";

			DataView dv = AssetData.GetAssetImageMemo (this, AssetEntityId, TSK_ID, AssetMode);
			videoCount = GetVideoCount(dv);

			if (position != -1)
			{
				// An out-of-range position loads nothing and leaves imgID unchanged.
				if (dv == null || position >= dv.Count )
					return ;
				imgID = Convert.ToInt32 (dv [position] ["ID"]);
				// A description passed in by the caller takes precedence over the stored one.
				if (description == null)
				{
					Description = dv [position] ["Description"].ToString ();
				}
				if(dv[position]["IsDefault"] != DBNull.Value && dv[position]["IsDefault"] != System.DBNull.Value)
					IsDefault = Convert.ToBoolean (dv [position] ["IsDefault"]);
				// The row's stored file name, not ImageFileName, decides whether the bytes are
				// written out as a video or as an image.
				imageFileName = dv [position] ["ImageFileName"].ToString ();
				if (dv [position] ["ImageData"] != null && dv [position] ["ImageData"] != DBNull.Value)
				{
					if (IsVideoFile (imageFileName)) 
					{
						CreateVideoFile ((byte[])dv [position] ["ImageData"]);
						isVideo = true;
					}
					else
						CreateImageFile ((byte[])dv [position] ["ImageData"]);
				}
			}
		}

		public override bool OnSave ()
		{
			// Nothing is written when nothing changed, and a failed base save stops here without
			// writing.
			if (!IsChanged)
				return true;

			if (!base.OnSave ())
			{
				return false;
			}

			byte[] buffer = null;
			if (!string.IsNullOrEmpty (ImageFileName) && File.Exists (ImageFileName)) 
			{
				buffer = IsVideoFile (ImageFileName) ? File.ReadAllBytes (ImageFileName) : ImageHelper.DecodeBytes (this, ImageFileName);
			}
			// A missing file, or a decode that returns null, is saved as an empty byte array
			// rather than null.
			if (buffer == null) {
				buffer = new byte[0];
			
			}
			AssetData.UpdateAssetImageMemo (this, imgID, AssetEntityId, TSK_ID, AssetMode, 
				ImageFileName, buffer, Description, IsDefault, IsDeleted);
			return true;
		}

		public override bool OnDelete()
		{			
			// The row is deleted before base.OnDelete runs, and IsChanged is set so that the
			// deletion counts as a change.
			AssetData.DeleteAssetImageMemo (this, imgID, AssetMode);
			IsChanged = true;
			return base.OnDelete ();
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
				if (AssetMode == (int)AssetSections.Asset) 
				{
					// Example: with a limit of 3 and 3 videos already stored, a new video is
					// refused unless the note being edited is itself a video (isVideo). A limit of
					// 0 refuses videos entirely.
					return ServerSettings.MaxVideoNumPerAsset > 0 && (videoCount < ServerSettings.MaxVideoNumPerAsset || isVideo);
				}

				return ServerSettings.MaxVideoNumPerTask > 0 && (videoCount < ServerSettings.MaxVideoNumPerTask || isVideo); 
			}
		}

		private int GetVideoCount(DataView view)
		{
			if (view == null) 
			{
				return 0;
			}

			int count = 0;
			foreach (DataRowView drv in view) 
			{
				if (IsVideoFile (drv ["ImageFileName"].ToString ()))
					count++;
			}

			return count;
		}

		private int GetNewItemID()
		{
			return AssetData.GetNewAMImageID (this, AssetMode, true) - 1; 
		}
	}
}

/*
 * Lists the picture notes of one incident report, using IRData.GetIRImageMemo for the report id
 * kept in Arguments. Adding or editing a note opens EditIRPictureNote with that id and a position.
 */
using System.Data;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Provider;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.IR
{
	public class FIR_ImageSection: PictureFragment
	{
		long IR_ID;

		public FIR_ImageSection()
		{
		}

		/// <summary>
		/// The id goes into Arguments so it survives when Android recreates the fragment.
		/// </summary>
		public FIR_ImageSection(long IR_ID)
		{
			var bundle = new Bundle();
			bundle.PutLong("IR_ID", IR_ID);
			Arguments = bundle;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
			if (Arguments != null)
			{
				IR_ID = Arguments.GetLong("IR_ID");
			}
		}

		protected override PictureNoteAdapter GetAdapter()
		{
			DataView dataView = IRData.GetIRImageMemo(this, IR_ID);
			return new PictureNoteAdapter(this.Activity, dataView);
		}
		
		protected override void OnAddNote()
		{
			var intent = new Intent(Activity, typeof (EditIRPictureNote));
			intent.PutExtra("IR_ID", IR_ID);
			// A position of -1 tells the editor to create a new note instead of opening an
			// existing row.
			intent.PutExtra("Position", -1);  
			
			StartActivity(intent);
		}
		
		protected override void OnEditNote(int position)
		{
			var intent = new Intent(Activity, typeof (EditIRPictureNote));
			intent.PutExtra("IR_ID", IR_ID);
			intent.PutExtra("Position", position);
			
			StartActivity(intent);
		}

		
	}
}

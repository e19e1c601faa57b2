/*
 * Edits the narrative text of one incident report. The text is loaded into an EditText, any edit
 * flags the section as changed, and UpdateData on pause writes it through
 * IRData.UpdateIRNarrative.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.IR
{
	public class FIR_Narrative: BaseFragment
	{
		EditText narrativeText;
		long IR_ID;

		public FIR_Narrative()
		{
		}

		public FIR_Narrative(long irId)
		{
			var bundle = new Bundle();
			bundle.PutLong("IR_ID", irId);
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

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var v = inflater.Inflate (Resource.Layout.D3DetailNotesDetail, null);
			narrativeText = v.FindViewById<EditText>(Resource.Id.NotesDetailNotesText);

			BindData();

			narrativeText.TextChanged += (sender, args) => {
				IsChanged = true;
			};

			return v;
		}

		public override void OnPause()
		{
			base.OnPause();
			UpdateData();
		}

		public override bool OnUpdateData()
		{
			IRData.UpdateIRNarrative (this, IR_ID, narrativeText.Text);

			return true;
		}

		void BindData()
		{
			// Setting Text raises TextChanged, which sets IsChanged to true. The reset after it
			// keeps a freshly loaded narrative from counting as edited.
			narrativeText.Text = IRData.GetIRNarrative (this, IR_ID);

			IsChanged = false;
		}
	}
}

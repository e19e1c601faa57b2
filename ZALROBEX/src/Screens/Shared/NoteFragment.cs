/*
 * Shows a note's text with an input line and a button for appending more, handing each addition to
 * the overridable AddText. The Text property works both before and after the view exists, keeping
 * the value in a field until the TextView is created.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;

namespace ZALROBEX.Screens.Shared
{
	[Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden)]
	public class NoteFragment: BaseFragment
	{
		private TextView textView;
		private string text;

		public NoteFragment()
		{
			text = "";
		}

		public virtual bool IsEnabled { get { return true; } }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.NoteFragment, container, false);

			textView = view.FindViewById<TextView>(Resource.Id.textView1);
			View divid = view.FindViewById<View>(Resource.Id.divid);
			RelativeLayout moreLayout = view.FindViewById<RelativeLayout>(Resource.Id.moreLayout);
			EditText addEditText = view.FindViewById<EditText>(Resource.Id.addEditText);
			Button addButton = view.FindViewById<Button>(Resource.Id.actionButton);

			// When disabled, the divider and the input area are hidden, which leaves the text
			// read-only.
			if (!IsEnabled)
			{
				divid.Visibility = ViewStates.Gone;
				moreLayout.Visibility = ViewStates.Gone;
			}

			textView.Text = this.text;

			textView.Clickable = true;
			addButton.Enabled= false;
			//Event handlers;
			textView.Click += (object sender, EventArgs args) =>
			{
				ShowKeyboard(addEditText, false);
			};

			// The add button is enabled only while the input holds text; clearing the input after
			// AddText fires this handler and disables the button again.
			addEditText.TextChanged += (sender, args) =>
			{
				if (!string.IsNullOrEmpty(addEditText.Text))
				{
					addButton.Enabled = true;
				}
				else
				{
					addButton.Enabled = false;
				}
			};

			addButton.Click += (sender, args) =>
                {
                    AddText(addEditText.Text);
                    addEditText.Text = "";
                };
                
			return view;
		}

		public virtual void AddText(string text)
		{
		}

		public string Text
		{
			get 
			{ 
				// Before the view exists, this returns the stored text; afterwards it returns the
				// TextView's current contents. Setting updates both, so a value set early appears
				// once the view is built.
				return textView != null? textView.Text: text; 
			}
			set {
				if (textView != null)
				{
					textView.Text = value;
				}
				this.text = value;
			}
		}
	}
}

/*
 * Pager adapter over an ordered list of Section entries. Subclasses create the fragment for each
 * section through GetItemBySection. Live fragments are tracked in a sparse array keyed by
 * position, filled in InstantiateItem and cleared in DestroyItem. The same array serves focus,
 * validation, save, cancel and change checks, which therefore see only fragments that currently
 * exist. The Section.Loaded flag drives reloading: GetItem sets it, RefreshSection clears it and
 * notifies the pager, and GetItemPosition then reports PositionNone so the pager rebuilds that
 * page.
 */
using System.Collections.Generic;
using Android.App;
using Android.Support.V13.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using Java.Lang;

namespace ZALROBEX.Adapters
{
	public class SectionFragmentAdapter: FragmentStatePagerAdapter
	{
		private List<Section> sections;
		private SparseArray<BaseFragment> fragments;
		public FragmentManager FragmentManager{ get; set;}

		public SectionFragmentAdapter(FragmentManager fm): base (fm)
		{
			this.sections = new List<Section> ();

			this.FragmentManager = fm;
			this.fragments = new SparseArray<BaseFragment> ();
		}

		/*
		 * @Param pasition 0 ... Count - 1
		 */
		public override Fragment GetItem (int position)
		{
			// Loaded is set before the fragment is built, so the rebuilt fragment no longer
			// answers PositionNone in GetItemPosition.
			Section si = this.GetSection (position);

			si.Loaded = true;

			return this.GetItemBySection (si);
		}

        public virtual Fragment GetItemBySection (Section section)
		{
			return null;
		}

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			// The base may return an existing or restored fragment, and every page must be a
			// BaseFragment for this cast.
			BaseFragment fragment = (BaseFragment)base.InstantiateItem (container, position);

			this.SetFragment (position, fragment);

			return fragment;
		}

		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			base.DestroyItem (container, position, @object);

			this.RemoveFragment (position);
		}

        //default return POSITION_UNCHANGED
        public override int GetItemPosition (Java.Lang.Object @object)
        {
            BaseFragment fragment = (BaseFragment) @object;

            // Matching by the fragment's SectionId rather than by position keeps the lookup
            // correct after InsertSection shifts positions.
            var section = this.GetSectionById(fragment.SectionId);

            if (section != null && !section.Loaded)
            {
                return PagerAdapter.PositionNone;
            }

            return base.GetItemPosition(@object);
        }

		public override int Count {
			get { return this.sections.Count; }
		}
			
		/// <summary>
		/// Only the section list is cleared; the position-keyed fragment array is left as it is.
		/// </summary>
		public void ClearSections()
		{
			this.sections.Clear ();
		}
			
		public void AddSection(IContext context, int id, int resId, string bookmark)
		{
			this.AddSection (context, id, resId, bookmark, false);
		}

		public void AddSection(IContext context, int id, int resId, string bookmark, bool required)
		{
			this.AddSection (context, id, resId, bookmark, required, -1, false);
		}

		/// <summary>
		/// The IContext must be an Android Context for the string lookup. A required section named
		/// "Details" becomes "* Details".
		/// </summary>
		public void AddSection(IContext context, int id, int resId, string bookmark, bool required, int FormID, bool instruction)
		{
			string name = ((Android.Content.Context)context).Resources.GetString (resId);
			if (required) {
				name = "* " + name;
			}

			this.AddSection (id, name, bookmark);
		}

		public void AddSection(int id, string name, string bookmark)
		{
			// New sections start unloaded with AddNum 1; AddSection(Section) below adds its
			// argument unchanged.
			Section section = new Section ();
			section.Id = id;
			section.Name = name;
			section.Loaded = false;
			section.AddNum = 1;
			section.Bookmark = bookmark;

			this.sections.Add (section);
		}

		public void AddSection(Section section)
		{
			this.sections.Add (section);
		}

		public void InsertSection(int index, Section section)
		{
			this.sections.Insert (index, section);
		}

		public int GetSectionId(int position)
		{
			return this.sections [position].Id;
		}

		public string GetBookmark(int position)
		{
			return this.sections [position].Bookmark;
		}

		public Section GetSectionById(int id)
		{
			foreach (Section section in this.sections) {
				if (section.Id == id) {
					return section;
				}
			}

			return null;
		}

        public List<Section> GetSections()
        {
            return this.sections;
        }

		public Section GetSection(int position)
		{
			return this.sections [position];
		}

		public void FocusSection(int position)
		{
			BaseFragment fragment = this.GetFragment (position);

			if (fragment != null) {
				fragment.OnFocus ();
			}
		}

		public int GetPosition(int sectionId)
		{
			for (int i = 0; i < sections.Count; i ++)
			{
				if (this.sections[i].Id == sectionId) {

					return i;
				}
			}

			return -1;
		}

		public Fragment GetFragmentBySection(int sectionId)
		{
			int position = this.GetPosition (sectionId);

			if (position != -1) {
				return this.GetFragment (position);
			}

			return null;
		}

		/// <summary>
		/// The fragment first writes its fields back through UpdateData, and a false result stops
		/// there. A position with no live fragment goes straight to ValidateSection.
		/// </summary>
		public bool Validate (IContext context, int position)
		{
			BaseFragment fragment = this.GetFragment (position);

			if (fragment != null) {
				if (!fragment.UpdateData ()) {
					return false;
				}
			}

			return ValidateSection (context, GetSectionId (position));
		}

		public virtual bool ValidateSection (IContext context, int sectionId)
		{
			return true;
		}

		/// <summary>
		/// The base version ignores UpdateData results, leaves position at -1 and always reports
		/// success.
		/// </summary>
		public virtual bool OnSave(IContext context, out int position)
		{
			position = -1;

			for (int i = 0; i < this.Count; i ++) {
				BaseFragment fragment = this.GetFragment (i);

				if (fragment != null) {
					fragment.UpdateData ();
				}
			}

			return true;
		}

		public virtual bool OnCancel(IContext context)
		{
			for (int i = 0; i < this.Count; i ++) {
				BaseFragment fragment = this.GetFragment (i);

				if (fragment != null) {
					fragment.IsCancelled = true;
				}
			}

			return true;
		}

		/// <summary>
		/// Only fragments still in the array are asked, so a page already destroyed is not counted.
		/// </summary>
		public virtual bool IsChanged(IContext context)
		{
			for (int i = 0; i < this.Count; i ++) {
				BaseFragment fragment = this.GetFragment (i);

				if (fragment != null && fragment.IsChanged) {
					return true;
				}
			}

			return false;
		}

		public virtual void Refresh (IContext context)
		{
		}

		/// <summary>
		/// Clearing Loaded and notifying makes GetItemPosition return PositionNone for this
		/// section's fragment, so the pager drops it and calls GetItem again.
		/// </summary>
		public virtual void RefreshSection (IContext context, int position, int addNum)
		{
			Section section = this.GetSection (position);

			section.Loaded = false;
            section.AddNum = addNum;

            NotifyDataSetChanged();
		}

		/// <summary>
		/// Returns null when no fragment is live at that position.
		/// </summary>
		public BaseFragment GetFragment(int position)
		{
            return this.fragments.Get (position);
		}

		public void SetFragment(int position, BaseFragment fragment)
		{
			this.fragments.Put (position, fragment);
		}

		public void RemoveFragment(int position)
		{
			BaseFragment fragment = this.GetFragment (position);
			if (fragment != null) {
				fragment.OnRemove ();
			}

			this.fragments.Remove (position);
		}
	}
}

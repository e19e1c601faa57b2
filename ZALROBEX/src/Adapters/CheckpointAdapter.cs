/*
 * Presents a checkpoint as three fixed tabs, General, Location and Map, each backed by a fragment
 * for the same checkpoint id. When editing ends, it saves or discards the checkpoint cache.
 */
using System;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.CPM;
using ZALROBEX.Screens.Shared;
using Android.App;

namespace ZALROBEX.Adapters
{
    /// <summary>
    /// CheckpointAdapter
    /// </summary>
    public class CheckpointAdapter : SectionFragmentAdapter
    {
        private long checkpointId;
        bool isNew;

        public CheckpointAdapter(IContext context, FragmentManager fm, long checkpointId, bool isNew)
            : base(fm)
        {
            this.checkpointId = checkpointId;
            this.isNew = isNew;

            // Refresh builds the tabs, so it runs only after the id is stored.
            this.Refresh(context);
        }

        #region SectionFragmentAdapter Members
        /// <summary>
        /// Any id other than the three fixed sections returns null.
        /// </summary>
        public override Fragment GetItemBySection(Section section)
        {
            switch (section.Id)
            {
                case (int)CPSectionType.General:
                    return new FCP_General(checkpointId);
                case (int)CPSectionType.Location:
                    return new FCP_Location(checkpointId);
                case (int)CPSectionType.MapSection:
                    return new FCP_MapSection(checkpointId);
                default:
                    return null;
            }

        }

        #endregion

        #region IFragmentViewPagerAdapter Members

        /// <summary>
        /// When CPManager.ValidateCheckpoint fails, false is returned with the position set by the
        /// base call, and the cache and the editing flag are left untouched. On success the cache
        /// is flushed for this checkpoint and the flag is cleared.
        /// </summary>
        public override bool OnSave(IContext context, out int position)
        {
            base.OnSave(context, out position);

            if (!CPManager.ValidateCheckpoint(context, checkpointId))
            {
                return false;
            }
            else
            {
                CPData.FlushCPCache(context, checkpointId);
                GTManager.IsActivityEditting = false;

                return true;
            }
        }

        /// <summary>
        /// Drops the checkpoint cache without saving it and clears the editing flag.
        /// </summary>
        public override bool OnCancel(IContext context)
        {
            base.OnCancel(context);
            CPData.RemoveCPCache(context);
            GTManager.IsActivityEditting = false;

            return true;
        }

        /// <summary>
        /// Always reports a change.
        /// </summary>
        public override bool IsChanged(IContext context)
        {
            return true;
        }

        #endregion

        public override void Refresh(IContext context)
        {
            // Cleared first so that a repeated Refresh does not duplicate the three tabs.
            ClearSections();

            AddSection(context, (int)CPSectionType.General, Resource.String.ActivitySection_General, "General");
            AddSection(context, (int)CPSectionType.Location, Resource.String.CP_Section_Location, "Location");
            AddSection(context, (int)CPSectionType.MapSection, Resource.String.WorkMapSection, "MapSection");
        }
    }
}

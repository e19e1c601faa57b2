/*
 * Edits a checkpoint's location as a chain of up to ten dependent combo boxes, each listing the
 * options under the choice made in the level above. BindData rebuilds the chain from the stored
 * LocationStr. LoadItem fills one level and hides the ones below it, and the ItemChanged handler
 * reloads the deeper levels when a choice changes. The itemOptions field holds one (ItemId,
 * OptionId) pair per shown level, and on pause it is saved together with a text built from it by
 * GetLocationStr.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.AL.Scanner;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using Resco.Controls.DetailView;

namespace ZALROBEX.Screens.CPM
{
    public class FCP_Location : Shared.BaseFragment
    {
        DetailView detailView;

        List<Shared.DetailItemLabel> labels;
        List<DetailItemComboBox> itemList;
        /// <summary>
        /// One pair per shown level, in the same order as itemList; an OptionId of -1 means nothing
        /// is chosen at that level.
        /// </summary>
        List<Core.DM.ItemOption> itemOptions;

        long checkpointId;

        public FCP_Location() : base()
        {
        }

        public FCP_Location(long checkpointId) : base()
        {
            Bundle bundle = new Bundle();
            bundle.PutLong("CheckPointID", checkpointId);
            Arguments = bundle;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                checkpointId = Arguments.GetLong("CheckPointID");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            labels = new List<Shared.DetailItemLabel>();
            itemList = new List<DetailItemComboBox>();
            itemOptions = new List<Core.DM.ItemOption>();
            detailView = RescoHelper.CreateDetailView(Activity);
            // Ten label/combo pairs are created up front and shown as levels load, so the chain
            // has at most ten levels.
            for (int i = 0; i < 10; i++)
            {
                Shared.DetailItemLabel label = RescoHelper.AddLabel(Activity, detailView, "");
                label.Visible = false;
                labels.Add(label);

                DetailItemComboBox spinner = RescoHelper.AddComboBox(Activity, detailView, "", "", "OptionName", "OptionId");
                spinner.Visible = false;
                itemList.Add(spinner);
            }
            BindData();

            // Groups each label with its combo; because items alternate label, combo, the
            // ItemChanged handler divides the item index by 2.
            detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
            detailView.DataSource = itemOptions;
            // Cleared after BindData, so the initial fill does not count as a change.
            IsChanged = false;
            InitEvents();

            LinearLayout layout = new LinearLayout(Activity);
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // 10 dp of padding converted to pixels, e.g. 20 px at density 2.0.
            int p = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            layout.SetPadding(p, p, p, p);
            layout.AddView(detailView);
            return layout;
        }

        public override void OnPause()
        {
            base.OnPause();
            UpdateData();
        }

        public override void BeforeUpdateData()
        {
            if (detailView != null)
            {
                detailView.FinishEditing();
            }
        }

        public override bool OnUpdateData()
        {
            CPData.UpdateCheckpointLocation(this, checkpointId, Global.g_InitialInfo.GetLocationSectionID(), GetLocationStr(), itemOptions);
            return true;
        }

        public override bool IsChanged
        {
            get
            {
                if (detailView != null)
                    return detailView.IsDirty;
                return base.IsChanged;
            }
            set
            {
                if (detailView != null)
                    detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        #region Private methods

        /// <summary>
        /// Joins each fully chosen level as "ItemId : OptionId" with " : " between levels; for
        /// example (3,7) and (5,12) give "3 : 7 : 5 : 12". Levels with -1 are skipped, and with no
        /// chosen level the result is empty without calling DBData.
        /// </summary>
        private string GetLocationStr()
        {
            StringBuilder strBld = new StringBuilder();
            foreach (var item in itemOptions)
            {
                if (item.ItemId != -1 && item.OptionId != -1)
                {
                    if (strBld.Length != 0)
                        strBld.Append(" : ");
                    strBld.Append(item.ItemId).Append(" : ").Append(item.OptionId);
                }
            }
            if (strBld.Length != 0)
                return DBData.GetLocationStr(this, strBld.ToString());
            return string.Empty;
        }

        private void InitEvents()
        {
            detailView.ItemChanged += (object sender, DetailViewItemChangedArgs args) =>
            {
                // Items alternate label and combo, so dividing by 2 gives the level; e.g. item 5
                // is the combo of level 2.
                int index = detailView.Items.IndexOf(args.Item) / 2;
                int parentItemId = itemOptions[index].ItemId;
                int parentOptionId = Convert.ToInt32(itemList[index].Value);
                itemOptions[index].OptionId = parentOptionId;
                // Reloads the next level with no preset choice, which also hides and drops every
                // deeper level.
                LoadItem(index + 1, -1, -1, parentItemId, parentOptionId);
            };
        }

        private void detailView_ItemChanged(object sender, DetailViewItemChangedArgs e)
        {
            int index = detailView.Items.IndexOf(e.Item) / 2;
            int parentItemId = itemOptions[index].ItemId;
            int parentOptionId = Convert.ToInt32(itemList[index].Value);
            itemOptions[index].OptionId = parentOptionId;
            LoadItem(index + 1, -1, -1, parentItemId, parentOptionId);
        }

        /// <summary>
        /// Replays the saved path one level at a time, and each level's choice becomes the parent
        /// of the next. When a saved pair is not among a level's options, the replay stops and that
        /// level keeps its empty choice. If every saved level matched, one more level is loaded
        /// below the last one so the user can go deeper.
        /// </summary>
        private void BindData()
        {
            DataRow checkpointRow = CPData.GetCachedCP(this, checkpointId);
            if (checkpointRow == null)
            {
                // With no row, or with no saved path, the top level is loaded with parent -1.
                LoadItem(0, -1, -1, -1, -1);
                return;
            }
            var options = CPManager.GetItemOptionList(checkpointRow["LocationStr"].ToString());
            if (options.Count == 0)
            {
                LoadItem(0, -1, -1, -1, -1);
                return;
            }
            int parentItemId = -1;
            int parentOptionId = -1;
            int index = -1;
            for (int i = 0; i < options.Count; i++)
            {
                if (!LoadItem(i, options[i].ItemId, options[i].OptionId, parentItemId, parentOptionId))
                {
                    parentItemId = -1;
                    parentOptionId = -1;
                    break;
                }
                parentItemId = options[i].ItemId;
                parentOptionId = options[i].OptionId;
                index = i + 1;
            }
            if (parentItemId != -1)
            {
                LoadItem(index, -1, -1, parentItemId, parentOptionId);
            }
        }

        /// <summary>
        /// Return true if selected
        /// </summary>
        private bool LoadItem(int index, int itemId, int optionId, int parentItemId, int parentOptionId)
        {
            // Hides this level and every deeper one first; only this level is shown again further
            // down.
            for (int i = index; i < labels.Count; i++)
            {
                labels[i].Visible = false;
                itemList[i].Visible = false;
            }
            // This local list, not the field, becomes the combo's data source; its first element
            // supplies the level's name and item id.
            var itemOptions = DBData.GetLocationOptionsByParent(this, parentItemId, parentOptionId);
            if (itemOptions.Count == 0)
            {
                // No options ends the chain here: the field is trimmed to the levels above and
                // false is returned.
                ClearItem(index);
                return false;
            }

            string itemName = itemOptions[0].ItemName;
            int realItemId = itemOptions[0].ItemId;
            labels[index].Label = itemName;
            labels[index].Visible = true;
            // An empty first entry with OptionId -1 lets a level stay unchosen; it also shifts
            // every real option's position up by one.
            itemOptions.Insert(0, new Core.DM.ItemOption() { LocationId = -1, ItemId = realItemId, OptionId = -1, ItemName = "", OptionName = "" });
            itemList[index].DataSource = itemOptions;
            itemList[index].Label = itemName;
            itemList[index].Visible = true;
            // When the preset pair is in the list, it is selected and recorded, and true lets
            // BindData continue.
            if (itemId != -1 && optionId != -1)
            {
                int pos = itemOptions.FindIndex(m => (m.ItemId == itemId && m.OptionId == optionId));
                if (pos != -1)
                {
                    itemList[index].SelectedIndex = pos;
                    SetItem(index, itemId, optionId);
                    return true;
                }
            }
            // Otherwise the level is recorded with no option, deeper pairs are dropped and the
            // empty entry is selected.
            SetItem(index, realItemId, -1);
            ClearItem(index + 1);
            itemList[index].SelectedIndex = 0;
            return false;
        }

        /// <summary>
        /// Overwrites the pair of an existing level, or appends a new pair for a level beyond the
        /// end of the list.
        /// </summary>
        private void SetItem(int index, int itemId, int optionId)
        {
            if (index < itemOptions.Count)
            {
                itemOptions[index].ItemId = itemId;
                itemOptions[index].OptionId = optionId;
            }
            else
            {
                itemOptions.Add(new Core.DM.ItemOption() { ItemId = itemId, OptionId = optionId });
            }
        }

        private void ClearItem(int index)
        {
            // Removes pairs from the end back down to index; an index at or past Count removes
            // nothing.
            for (int i = itemOptions.Count - 1; i >= index; i--)
            {
                itemOptions.RemoveAt(i);
            }
        }

        #endregion
    }
}

/*
 * Builds an interactive questionnaire in a Resco DetailView from DataTables describing sections,
 * elements, options and which option reveals which item, then loads saved answers into it and
 * writes them back. BuildForm adds controls per element and records each in m_Components, tying a
 * view index to its type, element, option and item IDs; later steps find controls through that
 * table. Callers set the tables through the properties, then call BuildForm before LoadData or
 * SaveData. User changes reach ItemChanged, which hides and shows dependent items, and a Button
 * Control switches between numbered answer instances when the answer tables carry Add_Num.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.Graphics;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using Resco.Controls.DetailView;
using Resco.Controls.DateTimePicker;
using System.Globalization;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using System.Threading.Tasks;
using AndroidX.Fragment.App;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Keeps no answers of its own beyond m_Components: the schema and answer tables come from the
    /// caller, SaveData and RemoveData edit them in place, and Dispose disposes them as well.
    /// </summary>
    public class DynamicForm
    {
        /// <summary>
        /// The view that receives the controls. Items at indexes below m_StartIndex are left alone
        /// by ClearItems and have no row in m_Components.
        /// </summary>
        private Resco.Controls.DetailView.DetailView m_Dtv;

        /// <summary>
        /// Schema tables. s_Section supplies Sctn_ID, FormID and IsInstruction from its first row;
        /// s_Element has one row per question with Element_ID, Item_ID, Element_Type, Name,
        /// Initial_Load, Attribute and Access; s_Option lists each element's choices under
        /// Parent_Element_ID.
        /// </summary>
        private DataTable s_Section;
        private DataTable s_Element;
        private DataTable s_Option;
        /// <summary>
        /// Maps an (Item_ID, Option_ID) pair to Show_Item_ID: choosing that option of that item
        /// reveals the item named in Show_Item_ID. Its default view must be sorted on both keys,
        /// which the SOptionElement setter does.
        /// </summary>
        private DataTable s_Option_Element;
        /// <summary>
        /// Saved answers: d_Option holds one row per chosen option and d_Text one row per text,
        /// number or date answer, both keyed by ID or Owner_ID and, when an Add_Num column exists,
        /// by instance number. d_Text_Form holds instruction text per For_Item.
        /// </summary>
        private DataTable d_Option;
        private DataTable d_Text;
        private DataTable d_Text_Form;
        /// <summary>
        /// One row per control added by the Insert methods, in insertion order. Order matters:
        /// ItemChanged maps a view index to a row by position, and SaveData and SetupGroups rely on
        /// the rows of one question being consecutive.
        /// </summary>
        private DataTable m_Components;

        private int m_PageIndex;
        /// <summary>
        /// Index in m_Dtv.Items where this form's controls begin; fixed by the constructor.
        /// </summary>
        private int m_StartIndex;
        /// <summary>
        /// Next free index in m_Dtv.Items. Each Insert method passes it to AddElement and then
        /// advances it once per item added, so after BuildForm it is one past this form's last
        /// control.
        /// </summary>
        private int m_PageItemIndex;
        /// <summary>
        /// Stays -1 in the code shown, so in both ItemChanged overloads the terms "-
        /// m_PrePageItemIndex - 1" cancel and the component row is simply the view index minus
        /// m_StartIndex.
        /// </summary>
        private int m_PrePageItemIndex = -1;

        /// <summary>
        /// Comma-separated summary of the visible answers, rebuilt by each SaveData run and read
        /// through LocationStr.
        /// </summary>
        private string m_LocationStr;

        /// <summary>
        /// Turned on by BuildForm when d_Option has an Add_Num column; from then on LoadData,
        /// RemoveData and GetMaxAddNum restrict rows to one instance and SaveData stamps Add_Num on
        /// every new row.
        /// </summary>
        private bool allowMultiInst = false;

        private long m_PageID = -1;
        /// <summary>
        /// Text color given to every control when Editable is set to false.
        /// </summary>
        private Color m_DColor = Color.Gray;
        private bool m_Editable = true;

        /// <summary>
        /// Record key used as ID='&lt;value&gt;' in filters when ByOwnerID is false; SaveData also
        /// writes it into new rows when it is above -1 and the table has an ID column.
        /// </summary>
        public int ID;

        private long owner_ID;

        /// <summary>
        /// Chooses the filter in LoadData and RemoveData: Owner_ID=&lt;value&gt; when true,
        /// ID='&lt;value&gt;' when false. Assigning Owner_ID turns it on.
        /// </summary>
        private bool ByOwnerID = false;
        /// <summary>
        /// Set by RadioBoxChanged while it checks and unchecks sibling radio items, so
        /// m_Dtv_ItemChanged ignores the change events those writes raise instead of re-entering
        /// ItemChanged.
        /// </summary>
        private bool disableItemChangeEvent;

        /// <summary>
        /// Hosting fragment, used for the Activity behind styles and string resources, for logging,
        /// warnings and Refresh. Clear and Dispose set it to null, so the form cannot be used again
        /// after either.
        /// </summary>
        private BaseFragment parent;

        private int labelheight
        {
            get
            {
                return (int)(20f * parent.Activity.Resources.DisplayMetrics.Density);
            }
        }

		private int m_ItemHeight
		{
			get
			{
				return (int)(40f * parent.Activity.Resources.DisplayMetrics.Density);
			}
		}

		private int m_TextAreaHeight
		{
			get
			{
				return (int)(100f * parent.Activity.Resources.DisplayMetrics.Density);
			}
		}
		/// <summary>
		/// Default view of m_Components sorted on Item_ID, so FindRows(itemID) returns every
		/// control of one question: its caption label plus its control, or one row per option for
		/// check and radio boxes.
		/// </summary>
		private DataView componentView;

		/// <summary>
		/// 1-based number of the instance currently shown; add_NumMax is how many instances exist.
		/// For single-instance data both stay 1.
		/// </summary>
		private int add_Num = 1;
		private int add_NumMax = 1;
		public int AddNum { get { return add_Num; } }
		/// <summary>
		/// First positive typeId passed to BuildForm; later builds with a typeId of 0 or less fall
		/// back to it for forms with FormID above 0 that are not instructions.
		/// </summary>
		private long irTypeId;
        private bool _onOffSite;
        private bool _isDSPSelfCreated;

        /// <summary>
        /// Together with typeId -999, makes BuildForm put a synthetic on-site/off-site radio
        /// question at the top.
        /// </summary>
        public bool OnOffSite
        {
            get { return _onOffSite; }
            set { _onOffSite = value; }
        }

        /// <summary>
        /// Sctn_ID of the first section row, or -1 when the section table is empty; passed to the
        /// delegates and used in the access lookups of BuildForm.
        /// </summary>
        public int SectionId
        {
            get
            {
                if (SSection.Rows.Count != 0)
                    return Convert.ToInt32(SSection.Rows[0]["Sctn_ID"]);
                return -1;
            }
        }

        /// <summary>
        /// -1 when there are no section rows or no FormID column. Values above 0 switch on
        /// form-specific rules in BuildForm, InsertButtonControl and LoadData.
        /// </summary>
        public int FormID
        {
            get
            {
                if (SSection.Rows.Count != 0 && SSection.Columns["FormID"] != null)
                    return Convert.ToInt32(SSection.Rows[0]["FormID"]);
                return -1;
            }
        }

        /// <summary>
        /// False unless the section table has an IsInstruction column whose first value converts to
        /// true.
        /// </summary>
        public bool IsInstruction
        {
            get
            {
                return SSection.Rows.Count != 0 && SSection.Columns["IsInstruction"] != null && Convert.ToBoolean(SSection.Rows[0]["IsInstruction"]);
            }
        }

        /// <summary>
        /// Compared with Constants.Cat_DSP to pick the footer text and to make SaveData report
        /// success even when required fields are empty.
        /// </summary>
        public int Cat { get; set; }

        /// <summary>
        /// When true, an Access value of 2 on an element or option no longer disables most
        /// controls, and the Button Control always gets its Add and Remove entries.
        /// </summary>
        public bool IsDSPSelfCreated
        {
            get { return _isDSPSelfCreated; }
            set { _isDSPSelfCreated = value; }
        }

        #region Constructor
        /// <summary>
        /// Starts this form's controls at index 0 of the view.
        /// </summary>
        public DynamicForm(BaseFragment parent, Resco.Controls.DetailView.DetailView dtv)
            : this(parent, dtv, 0)
        {
        }
        #endregion

        /// <summary>
        /// Only prepares the empty component table and its sorted view; no controls exist and the
        /// change handler is not attached until BuildForm runs. startIndex lets the view hold other
        /// items before this form's own.
        /// </summary>
        public DynamicForm(BaseFragment parent, Resco.Controls.DetailView.DetailView dtv, int startIndex)
        {
			this.parent = parent;

			m_Dtv = dtv;

            m_Components = new DataTable();
            m_Components.Columns.Add("ItemIndex", System.Type.GetType("System.Int32"));
            m_Components.Columns.Add("Type", System.Type.GetType("System.String"));
            m_Components.Columns.Add("ElementID", System.Type.GetType("System.Int64"));
            m_Components.Columns.Add("OptionID", System.Type.GetType("System.Int64"));
            m_Components.Columns.Add("Item_ID", System.Type.GetType("System.Int64"));
			componentView = m_Components.DefaultView;
			// Every lookup through componentView calls FindRows with an item ID, so the sort must
			// be on Item_ID.
			componentView.Sort = "Item_ID";

			m_StartIndex = startIndex;
            m_PageItemIndex = startIndex;
        }

        #region Clear
        /// <summary>
        /// Detaches the change handler and drops the view and parent references without removing
        /// items or touching the tables; Dispose does the same and also disposes the tables.
        /// </summary>
        public void Clear()
        {
            if (m_Dtv != null)
            {
                m_Dtv.ItemChanged -= new System.EventHandler<DetailViewItemChangedArgs>(m_Dtv_ItemChanged);
                m_Dtv = null;
            }
			parent = null;
        }

        /// <summary>
        /// Removes only this form's items, walking down from the end so each RemoveAt leaves the
        /// lower indexes unchanged; with start index 2 and five items it removes indexes 4, 3 and
        /// 2. Clearing the component rows too lets BuildForm add controls again from m_StartIndex.
        /// </summary>
        public void ClearItems()
        {
            m_PageItemIndex = m_StartIndex;
            for (int i = m_Dtv.Items.Count - 1; i >= m_StartIndex; i--)
            {
                m_Dtv.Items.RemoveAt(i);
            }

            m_Components.Clear();
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Runs the visibility rules for each user change. The refresh is posted through Task.Run
        /// and RunOnUiThread instead of being called inline, so it runs on the UI thread after this
        /// handler has returned; ButtonControlChanged sets PendingReset when the shown instance
        /// changed.
        /// </summary>
        private void m_Dtv_ItemChanged(object sender, DetailViewItemChangedArgs e)
        {
            if (disableItemChangeEvent)
                return;
            ItemChanged(e.Item);

            if (PendingReset)
            {
                Task.Run(() => {
                    parent.Activity.RunOnUiThread(() => {
                        parent.Refresh();
                    });
                });
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Assigning any value also sets ByOwnerID to true, so later loads and removals filter on
        /// Owner_ID; the three-argument LoadData overwrites that flag right after assigning it.
        /// </summary>
        public long Owner_ID
        {
            set
            {
                owner_ID = value;

                ByOwnerID = true;
            }
            get
            {
                return owner_ID;
            }
        }

        /// <summary>
        /// Replacing the view here does not move the change handler; BuildForm detaches from and
        /// reattaches to whichever view is set when it runs.
        /// </summary>
        public Resco.Controls.DetailView.DetailView DTV
        {
            set
            {
                m_Dtv = value;
            }
            get
            {
                return m_Dtv;
            }
        }

        public int PageIndex
        {
            get
            {
                return m_PageIndex;
            }
            set
            {
                m_PageIndex = value;
            }
        }

        /// <summary>
        /// Returns the fixed text "PageName" when a view is set, otherwise an empty string;
        /// assignments are ignored.
        /// </summary>
        public string PageName
        {
            get
            {
				if(m_Dtv != null)
				{
					return "PageName";
				}
				return "";
			}
            set
            {
            }
        }

        /// <summary>
        /// Exposes the live component table, not a copy; SetupGroups reads it through this
        /// property.
        /// </summary>
        public DataTable M_Components
        {
            get
            {
                return m_Components;
            }
        }

        public long PageID
        {
            set
            {
                m_PageID = value;
            }
            get
            {
                return m_PageID;
            }
        }

        /// <summary>
        /// Receives DeleteEntity when an instance is removed.
        /// </summary>
        public IFormDelegate Delegate { get; set; }
        /// <summary>
        /// Receives Update after LoadData and after an instance is added or switched, and Delete
        /// when an instance is removed.
        /// </summary>
        public IFormInstDelegate InstDelegate { get; set; }

        /// <summary>
        /// Must be set before SectionId, FormID, IsInstruction or SaveData are used, since they
        /// read its rows directly.
        /// </summary>
        public DataTable SSection
        {
            set
            {
                s_Section = value;
            }
            get
            {
                return s_Section;
            }
        }

        public DataTable SElement
        {
            set
            {
                s_Element = value;
            }
            get
            {
                return s_Element;
            }
        }

        /// <summary>
        /// Its DefaultView is shared: every method that searches it sets Sort to Parent_Element_ID
        /// first, because DataView.FindRows searches on the current sort key.
        /// </summary>
        public DataTable SOption
        {
            set
            {
                s_Option = value;
            }
            get
            {
                return s_Option;
            }
        }

        /// <summary>
        /// Sorting the default view on both keys here lets ShowItem and IsParentVisible-related
        /// lookups pass an {itemID, optionID} pair to FindRows; assigning the field directly would
        /// skip that sort.
        /// </summary>
        public DataTable SOptionElement
        {
            set
            {
                s_Option_Element = value;
                s_Option_Element.DefaultView.Sort = "Item_ID, Option_ID";
            }
            get
            {
                return s_Option_Element;
            }
        }

        /// <summary>
        /// An Add_Num column on this table switches the form into multi-instance mode during
        /// BuildForm.
        /// </summary>
        public DataTable DOption
        {
            set
            {
                d_Option = value;
            }
            get
            {
                return d_Option;
            }
        }

        public DataTable DText
        {
            set
            {
                d_Text = value;
            }
            get
            {
                return d_Text;
            }
        }

        /// <summary>
        /// Read through For_Item and For_Text only for forms with FormID above 0 and IsInstruction
        /// true.
        /// </summary>
        public DataTable DTextForm
        {
            set
            {
                d_Text_Form = value;
            }
            get
            {
                return d_Text_Form;
            }
        }

        /// <summary>
        /// Example: after SaveData appends "Red, " and "12, " the stored text is "Red, 12, ", which
        /// trims to "Red, 12," and is returned as "Red, 12".
        /// </summary>
        public string LocationStr
        {
            get
            {
                // m_LocationStr is null until SaveData has run once, and Trim would then throw.
                // The Substring drops the trailing comma left by the ", " separators.
                m_LocationStr = m_LocationStr.Trim();
                if (m_LocationStr.Length > 0)
                    return m_LocationStr.Substring(0, m_LocationStr.Length - 1);
                else
                    return "";
            }
        }

        /// <summary>
        /// Setting false disables and greys every recorded control at once; setting true only
        /// stores the flag. The flag also gates check and radio boxes built later, hides unanswered
        /// controls in LoadData and keeps LoadData from re-running the show rules.
        /// </summary>
        public bool Editable
        {
            get { return m_Editable; }
            set
            {
                m_Editable = value;

                if (!value)
                {
                    foreach (DataRow dr in m_Components.Rows)
                    {
                        m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])].IsEnabled = value;
                        m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])].TextForeColor = m_DColor;
                    }
                }

            }
        }

        public void SetAllItemVisibility(bool Visible)
        {
        }
        #endregion

        #region Private methods to generate dynamic controls
        /// <summary>
        /// Builds a fresh style on each read: bold text with black as the disabled color. Used for
        /// the plain message label.
        /// </summary>
        private DetailViewItemStyle LabelStyle1
        {
            get
            {
                DetailViewItemStyle itemstyle1 = new DetailViewItemStyle();
                itemstyle1.SetDefaults(parent.Activity);
                itemstyle1.DisabledColor = Color.Black;
                itemstyle1.TextFontStyle = Resco.Controls.FontStyle.Bold;

                return itemstyle1;
            }
        }

        private DetailViewItemStyle LabelStyle2
        {
            get
            {
                DetailViewItemStyle itemstyle1 = new DetailViewItemStyle();
                itemstyle1.SetDefaults(parent.Activity);
                itemstyle1.DisabledColor = Color.Red;
                itemstyle1.TextFontStyle = Resco.Controls.FontStyle.Bold;

                return itemstyle1;
            }
        }

        private DetailViewItemStyle TextStyle1
        {
            get
            {
                DetailViewItemStyle itemstyle1 = new DetailViewItemStyle();
                itemstyle1.SetDefaults(parent.Activity);
                itemstyle1.Height = (int)(40f * parent.Activity.Resources.DisplayMetrics.Density);
                itemstyle1.DisabledColor = Color.Black;
                itemstyle1.LabelFontStyle = Resco.Controls.FontStyle.Bold;

                return itemstyle1;
            }
        }

        private DetailViewItemStyle TextAreaStyle1
        {
            get
            {
                DetailViewItemStyle itemstyle1 = new DetailViewItemStyle();
                itemstyle1.SetDefaults(parent.Activity);
                itemstyle1.Height = (int)(100f * parent.Activity.Resources.DisplayMetrics.Density);
                itemstyle1.DisabledColor = Color.Black;
                itemstyle1.LabelFontStyle = Resco.Controls.FontStyle.Bold;

                return itemstyle1;
            }
        }

        #endregion

        #region ItemChanged
        /// <summary>
        /// Maps the changed item to its component row, which assumes one row per view item from
        /// m_StartIndex on, in the same order. Radio boxes first enforce a single choice; Button
        /// Control changes switch instances and skip the visibility rules. Otherwise dependents of
        /// the other options are hidden and those of the selected option shown. Exceptions are
        /// logged and swallowed, so a failing rule can leave visibility partly updated.
        /// </summary>
        public void ItemChanged(DetailItem dvi)
        {
			try
			{
				if (dvi == null)
					return;
				long selectOptionID = 0;
				int itemIndex = 0;

				// Counts over all view items, including those before m_StartIndex, so the result
				// matches the ItemIndex that AddElement stored.
				foreach (DetailItem item in m_Dtv.Items)
				{
					if (item == dvi)
						break;
					itemIndex++;
				}

				if (dvi != null)
				{
					// Example: with start index 2 and the changed item at view index 5, the row is
					// 5 - 2 - (-1) - 1 = 3, the fourth control this form added.
					DataRow dr = m_Components.Rows[itemIndex - m_StartIndex - m_PrePageItemIndex - 1];
					string itemType = dr["Type"].ToString();

					if (itemType == "RadioBox")
					{
						RadioBoxChanged(dr);
					}
					else if (itemType == "Country DropDown")
					{
						// A Country DropDown records OptionID 0, so its current value is taken as
						// the option; an empty selection leaves 0 here and falls back to the row's
						// 0.
						selectOptionID = dvi.Value != null ? Convert.ToInt64(dvi.Value) : 0;
					}
					else if (itemType == "Button Control")
					{
						DetailItemComboBox itItem = (DetailItemComboBox)m_Dtv.Items[itemIndex];
						int selectValue = Convert.ToInt32(itItem.Value);

						ButtonControlChanged(itItem, selectValue);
						return;
					}

					// For the other types selectOptionID is still 0 and takes the component's
					// OptionID: the option a check or radio box stands for, or 0 for combo boxes
					// and text controls.
					long itemID = Convert.ToInt64(dr["Item_ID"]);
					long elementID = Convert.ToInt64(dr["ElementID"]);
					if (selectOptionID == 0)
					{
						selectOptionID = Convert.ToInt64(dr["OptionID"]);
					}

					// value is the selected option, or -1 when nothing is selected or the control
					// carries no option. HideItem runs first so dependents of the other options
					// are hidden before the chosen option's dependents are shown.
					long value = GetItemOptionValue(dvi, itemType, selectOptionID);
					HideItem(itemType, elementID, itemID, selectOptionID, value);
					if (value >= -1) // selected visible - this handled non mapped items
					{
						ShowItem(itemID, value, true);
						// Asks the view to re-measure after items changed visibility.
						m_Dtv.RequestLayout();
					}
				}
            }
            catch (Exception ex)
            {
				parent.LogDebug(ex.ToString());
				parent.LogException(ex, "DynamicForm.ItemChanged");
			}
		}

		/// <summary>
		/// Index-based variant for callers that know the view index. Indexes outside this form's
		/// range, below m_StartIndex or at or past m_PageItemIndex, are ignored. Unlike the
		/// DetailItem overload it reads the control through the row's stored ItemIndex, calls
		/// ShowItem only when value is not -1 and requests no layout.
		/// </summary>
		public void ItemChanged(int ItemIndex)
		{
			try
			{
				long selectOptionID = 0;

				if (ItemIndex - m_StartIndex > m_PrePageItemIndex && ItemIndex < m_PageItemIndex)
				{
					// Like the DetailItem overload, this one subtracts m_StartIndex.
					// With m_PrePageItemIndex = -1 and start 0, item index 3 reads component row 3.
					DataRow dr = m_Components.Rows[ItemIndex - m_StartIndex - m_PrePageItemIndex - 1];
					string type = dr["Type"].ToString();

					if (type == "RadioBox")
					{
						RadioBoxChanged(dr);
					}
					else if (type == "Country DropDown")
					{
						// Convert.ToInt64 turns a null Value into 0, which then falls back to the
						// component's OptionID.
						selectOptionID = Convert.ToInt64(((DetailItemComboBox)m_Dtv.Items[ItemIndex]).Value);
					}
					else if (type == "Button Control")
					{
						DetailItemComboBox itItem = (DetailItemComboBox)m_Dtv.Items[ItemIndex];
						int selectValue = Convert.ToInt32(itItem.Value);

						ButtonControlChanged(itItem, selectValue);
						return;
					}

					long itemID = Convert.ToInt64(dr["Item_ID"]);
					long elementID = Convert.ToInt64(dr["ElementID"]);
					if (selectOptionID == 0)
					{
						selectOptionID = Convert.ToInt64(dr["OptionID"]);
					}

					DetailItem item = m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])];
					long value = GetItemOptionValue(item, type, selectOptionID);
					HideItem(type, elementID, itemID, selectOptionID, value);
					if (value != -1) // selected visible - this handled non mapped items
					{
						ShowItem(itemID, value, true);
					}
				}
			}
			catch (Exception ex)
			{
				parent.LogDebug(ex.ToString());
				parent.LogException(ex, "DynamicForm.ItemChanged");
			}
		}

        /// <summary>
        /// Makes the check boxes of one radio question act as a group: every RadioBox row sharing
        /// the Item_ID is unchecked except the changed one, which is forced checked, so clicking a
        /// checked option cannot clear it. Change events are suppressed meanwhile so these writes
        /// do not recurse into ItemChanged.
        /// </summary>
        private void RadioBoxChanged(DataRow dr)
        {
            disableItemChangeEvent = true;
            long itemID = Convert.ToInt64(dr["Item_ID"]);
			int itemindex = Convert.ToInt32(dr["ItemIndex"]);
			foreach (DataRowView foundDR in componentView.FindRows(itemID))
			{
				if(foundDR["Type"].ToString() == "RadioBox")
				{
					int value = Convert.ToInt32(foundDR["ItemIndex"]);

					if (value == itemindex)
					{
						((DetailItemCheckBox)m_Dtv.Items[value]).Checked = true;
					}
					else
					{
						((DetailItemCheckBox)m_Dtv.Items[value]).Checked = false;
					}
				}
			}
			disableItemChangeEvent = false;
		}

        /// <summary>
        /// Puts the instance selector back on the current instance after a refused Add, Remove or
        /// switch. Entries 1 to add_NumMax come first, so instance n sits at index n - 1. Errors
        /// from the control are ignored.
        /// </summary>
        private void RestoreButton(DetailItemComboBox button)
        {
            try
            {
                if (button.SelectedIndex != add_Num - 1)
                    button.SelectedIndex = add_Num - 1;
            }
            catch { }
        }

        /// <summary>
        /// The parameter add_Num is the selected entry's Option_ID: 1 to add_NumMax picks an
        /// instance, -1 is Add and -2 is Remove; the field of the same name is reached through
        /// this. Each accepted action sets PendingReset so the change handler asks the parent to
        /// refresh.
        /// </summary>
        private void ButtonControlChanged(DetailItemComboBox button, int add_Num)
        {
            // Not changed
            if (add_Num == this.add_Num)
                return;

            // Remove
            if (add_Num == -2)
            {
                // The last remaining instance cannot be removed. Example: with three instances and
                // instance 3 shown, the count drops to 2 and the current number is clamped to 2;
                // with instance 2 shown it stays 2, which now holds the former third instance's
                // answers.
                if (add_NumMax > 1)
                {
                    RemoveData();
                    add_NumMax--;
                    if (this.add_Num > add_NumMax)
                        this.add_Num = add_NumMax;

                    this.PendingReset = true;
                }
                else
                {
                    RestoreButton(button);
                    return;
                }
            }
            // Add
            else if (add_Num == -1)
            {
                // The current answers are saved with required-field alerts on, and a refused save
                // keeps the user on the current instance. On success the new instance is numbered
                // add_NumMax + 1, for example 3 after 2, and becomes the one shown.
                if (SaveData(true))
                {
                    add_NumMax++;
                    this.add_Num = add_NumMax;

					this.PendingReset = true;


                    if (InstDelegate != null)
                        InstDelegate.Update(parent, Owner_ID, SectionId, this.add_Num);

                }
                else
                {
                    RestoreButton(button);
                    return;
                }
            }
            // Change item
            else
            {
                // Switching saves without required-field alerts, so only a numeric or currency
                // warning can stop it, and for Cat_DSP forms not even that.
                if (SaveData())
                {
                    this.add_Num = add_Num;

					this.PendingReset = true;


                    if (InstDelegate != null)
                        InstDelegate.Update(parent, Owner_ID, SectionId, this.add_Num);

                }
                else
                {
                    RestoreButton(button);
                    return;
                }
            }
        }

		/// <summary>
		/// Reduces a control to the option it currently selects. Example: a RadioBox row with
		/// OptionID 12 gives 12 when checked and -1 when not; a combo gives its Value, so its blank
		/// entry gives -1. Text, date, label and currency controls always give -1 and never reveal
		/// other items.
		/// </summary>
		private long GetItemOptionValue(DetailItem item, string type, long optionID)
        {
            switch (type)
            {
                case "Dropdown Control":
                case "Country DropDown":
                case "ComboBox":
                    return item.Value == null ? -1 : Convert.ToInt64(((DetailItemComboBox)item).Value);
                case "Check Box":
                case "ListBox":
                case "Radio Box":
                case "RadioBox":
                case "CheckBox":
                    return ((DetailItemCheckBox)item).Checked ? optionID : -1;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Re-applies show rules from every visible control that has a selection. LoadData uses it
        /// after filling in saved answers, so follow-up questions appear.
        /// </summary>
        private void ShowItem()
        {
            foreach (DataRow dr in m_Components.Rows)
            {
                DetailItem item = m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])];

                if (item.Visible)
                {
                    long value = GetItemOptionValue(item, dr["Type"].ToString(), Convert.ToInt64(dr["OptionID"]));
                    if (value != -1)
                    {
                        ShowItem(Convert.ToInt64(dr["Item_ID"]), value, true);
                    }
                }
            }
        }

		/// <summary>
		/// Hides what the options not chosen would reveal. For single-choice types every other
		/// option of the element is looked up and its dependents hidden: with options 5, 6 and 7
		/// and 6 chosen, the dependents of 5 and 7 are hidden. For check boxes each box is one
		/// option, so only an unchecked box hides its own dependents.
		/// </summary>
		private void HideItem(string type, long elementID, long itemID, long optionID, long optionValue)
        {
            switch (type)
            {
                case "Dropdown Control":
                case "Country DropDown":
                case "Radio Box":
                case "ComboBox":
                case "RadioBox":
                    // The shared s_Option view is re-sorted before FindRows, since another method
                    // may have left a different sort.
                    DataView dv = s_Option.DefaultView;
                    dv.Sort = "Parent_Element_ID";
					foreach(DataRowView drv in dv.FindRows(elementID))
					{
						long projectOptionID = Convert.ToInt64(drv["Option_ID"]);
						if (projectOptionID != optionID)
							ShowItem(itemID, projectOptionID, false);
					}
                    break;
                // Check Box
                case "Check Box":
                case "ListBox":
                case "CheckBox":
                    if (optionValue == -1)
                        ShowItem(itemID, optionID, false);
                    break;
            }
        }
        /// <summary>
        /// Starts a cascade at depth 0.
        /// </summary>
        private void ShowItem(long itemID, long optionID, bool visible)
        {
            ShowItem(itemID, optionID, visible, 0);
        }

        /// <summary>
        /// Applies the option-to-item mapping: every control of each Show_Item_ID mapped from
        /// (itemID, optionID) is set to visible. When hiding, a target that another visible parent
        /// still selects is left shown. A control whose visibility really changed and that holds a
        /// selection passes the change on to its own dependents, so hiding a parent also hides the
        /// chain below it. The required-fields footer is re-evaluated at the end.
        /// </summary>
        private void ShowItem(long itemID, long optionID, bool visible, int depth)
        {
			bool allHidden = false;
			foreach (DataRowView drv in s_Option_Element.DefaultView.FindRows(new object[] { itemID, optionID }))
			{
				long showitem_id = Convert.ToInt64(drv["Show_Item_ID"]);

				// Showing always applies; hiding applies only when IsParentVisible finds no other
				// visible parent selecting an option that maps to this item.
				if(visible || !IsParentVisible(showitem_id))
				{
					foreach (DataRowView dr in componentView.FindRows(showitem_id))
					{
						DetailItem item = m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])];
						long value = GetItemOptionValue(item, dr["Type"].ToString(), Convert.ToInt64(dr["OptionID"]));

						// Only real changes cascade, which stops the walk where items are already
						// in the target state, including items that reveal each other.
						if (item.Visible != visible)
						{
							item.Visible = visible;
							if (value != -1)
							{
								// depth grows on every cascade from this call, not only per level,
								// so a frame entered at depth d starts at most 20 - d further
								// cascades, which bounds cyclic mappings.
								if (depth++ < 20)
								ShowItem(showitem_id, value, visible, depth);
							}
						}
					}
				}
			}

			// allHidden ends true, and the footer is then made visible, when any required element
			// (Attribute 1) has Initial_Load set or has a visible control. The Initial_Load test
			// ignores current visibility, so such an element keeps the footer shown even after it
			// is hidden.
			foreach (DataRow dr in s_Element.Select("Attribute = 1"))
			{
				if (Convert.ToBoolean(dr["Initial_Load"]))
					allHidden = true;
				else
				{
					foreach(DataRowView drv in componentView.FindRows(dr["Item_ID"]))
					{
						if (m_Dtv.Items[Convert.ToInt32(drv["ItemIndex"])].Visible)
							allHidden = true;
					}
				}
			}

            foreach (DataRowView dr in componentView.FindRows(-999))
            {
                m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])].Visible = allHidden;
            }
        }

        /// <summary>
        /// Checks whether any parent still wants itemID shown: each mapping row whose Show_Item_ID
        /// is itemID names a parent item and option, and the result is true once a visible control
        /// of that parent selects that option. Example: item 40 is shown by option 3 of item 10 or
        /// option 8 of item 20; hiding it from item 10 keeps it while item 20 is visible with
        /// option 8 chosen.
        /// </summary>
        private bool IsParentVisible(long itemID)
        {
            foreach (DataRow dr in s_Option_Element.Select("Show_Item_ID = " + itemID))
            {
                long parentItemID = Convert.ToInt64(dr["Item_ID"]);
                long optID = Convert.ToInt64(dr["Option_ID"]);

				foreach (DataRowView drv in componentView.FindRows(parentItemID))
				{
					DetailItem item = m_Dtv.Items[Convert.ToInt32(drv["ItemIndex"])];

					long value = GetItemOptionValue(item, drv["Type"].ToString(), Convert.ToInt64(drv["OptionID"]));

					if (optID == value && item.Visible)
					{
						return true;
					}
				}
            }

            return false;
        }

        private void MakeInvisible(long pElementID, long pItemID)
        {
            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";

			foreach (DataRowView row in dv.FindRows(pElementID))
			{
				long optID = Convert.ToInt64(row["Option_ID"]);
				foreach (DataRowView rows2 in s_Option_Element.DefaultView.FindRows(new object[] { pItemID, optID }))
				{
					long showItemID = Convert.ToInt64(rows2["Show_Item_ID"]);

					foreach (DataRowView dr in componentView.FindRows(showItemID))
					{
						int dtvindex = Convert.ToInt32(dr["ItemIndex"]);
						if (dr["Type"].ToString().ToLower().IndexOf("combobox") >= 0 ||
							dr["Type"].ToString().ToLower().IndexOf("checkbox") >= 0 ||
							dr["Type"].ToString().ToLower().IndexOf("radiobox") >= 0)
						{
							m_Dtv.Items[dtvindex].Visible = false;
							MakeInvisible(Convert.ToInt64(dr["ElementID"]), Convert.ToInt64(dr["Item_ID"]));
						}
						else
						{
							m_Dtv.Items[dtvindex].Visible = false;
						}
					}
				}
			}
		}
        private void MakeVisible()
        {
            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";
            foreach (DataRow dr in s_Element.Select("Initial_Load = 1"))
            {
                long elementID = Convert.ToInt64(dr["Element_ID"]);
                long itemID = Convert.ToInt64(dr["Item_ID"]);
                DataRowView[] rows = dv.FindRows(elementID);
                if (rows.Length != 0)
                {
                    long optID = Convert.ToInt64(rows[0]["Option_ID"]);
                    MakeVisible(elementID, itemID, optID);
                }
            }
        }

        private void MakeVisible(long pElementID, long pItemID, long pOptionID)
        {
            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";

			foreach (DataRowView row in dv.FindRows(pElementID))
			{
				long optID = Convert.ToInt64(row["Option_ID"]);
				foreach (DataRowView rows2 in s_Option_Element.DefaultView.FindRows(new object[] { pItemID, optID }))
				{
					long showItemID = Convert.ToInt64(rows2["Show_Item_ID"]);

					foreach (DataRowView dr in componentView.FindRows(showItemID))
					{
						int dtvindex = Convert.ToInt32(dr["ItemIndex"]);
						long elementId = Convert.ToInt64(dr["ElementID"]);
						if (optID == pOptionID && !m_Dtv.Items[dtvindex].Visible)
						{
							DataRowView[] rows = s_Option_Element.DefaultView.FindRows(new object[] { showItemID, optID });
							m_Dtv.Items[dtvindex].Visible = true;
							if (rows.Length != 0)
							{
								MakeVisible(elementId, showItemID, Convert.ToInt64(rows[0]["Option_ID"]));
							}
						}
					}
				}
			}
		}
		#endregion


		#region BuildForm
		/// <summary>
		/// Overloads taking addNum set the instance to build and forward with isCheckPoint false;
		/// the rest fill in typeId -1, sctnAccessType 1 and docCat 0.
		/// </summary>
		public bool BuildForm(int addNum, bool allowEmpty)
        {
			add_Num = addNum;
			return BuildForm(false, allowEmpty);
        }

        public bool BuildForm(int typeId, int addNum, bool allowEmpty)
        {
            add_Num = addNum;
            return BuildForm(typeId, false, allowEmpty);
        }

        public bool BuildForm(int typeId, int addNum, bool allowEmpty, int sctnAccessType)
        {
            add_Num = addNum;
            return BuildForm(typeId, false, allowEmpty, sctnAccessType);
        }

        public bool BuildForm(int typeId, int addNum, bool allowEmpty, int sctnAccessType, int docCat)
        {
            add_Num = addNum;
            return BuildForm(typeId, false, allowEmpty, sctnAccessType, docCat);
        }

        /// <summary>
        /// typeId -1 skips GetAccessList, so every element is built at access 1 and no option is
        /// denied.
        /// </summary>
        public bool BuildForm(bool isCheckPoint, bool allowEmpty)
        {
            return BuildForm(-1, isCheckPoint, allowEmpty);
        }

        public bool BuildForm(int typeId, bool isCheckPoint, bool allowEmpty)
        {
            return BuildForm(typeId, isCheckPoint, allowEmpty, 1);
        }

        public bool BuildForm(int typeId, bool isCheckPoint, bool allowEmpty, int sctnAccessType)
        {
            return BuildForm(typeId, isCheckPoint, allowEmpty, sctnAccessType, 0);
        }

        /// <summary>
        /// Adds controls for every element row in table order after working out access levels: 2
        /// disables a control and 4 leaves an element or option out. Section access is the higher
        /// of its stored level and sctnAccessType, and item access the higher of its own and the
        /// section's, so the higher value always wins. Returns false when the view or a schema
        /// table is missing or an exception was logged.
        /// </summary>
        public bool BuildForm(int typeId, bool isCheckPoint, bool allowEmpty, int sctnAccessType, int docCat)
        {
            //remove listener to avoid re-drawn when added new items to array
            if (m_Dtv != null)
                m_Dtv.ItemChanged -= new EventHandler<DetailViewItemChangedArgs>(m_Dtv_ItemChanged);

            // This return and the checkpoint return come before the try, so the change handler
            // stays detached after them.
            if (m_Dtv == null || s_Element == null || s_Option == null || s_Option_Element == null)
                return false;
            // A checkpoint with no initially shown question gets a single message label and no
            // component rows.
            if(isCheckPoint && s_Element.Select("Initial_Load = 1").Length == 0)
            {
                InsertLabel("Scan completed. No questions available.");
                return true;
            }

            int accessType = 1;
            int sctnAccess = sctnAccessType;
            int itemAccess = 1;
            int accessTypeCeiling = 1;

            int sectionId = SectionId;
            DataTable accessList = null;
            DataRow[] rows = null;

            if (irTypeId == 0 && typeId > 0)
            {
                irTypeId = typeId; // for allow typeid to be -999
            }

            if (typeId <= 0 && irTypeId > 0 && FormID > 0 && !IsInstruction)
            {
                typeId = (int)irTypeId;  // for IR from
            }

            if (typeId != -1)
            {
                // Access rows are picked by which key columns are -1: all three gives the
                // type-wide level, Item_ID and Option_ID the section level, Option_ID alone the
                // item level, and any other Option_ID an option level.
                accessList = ZALROBEX.Core.DAL.DBData.GetAccessList(parent, typeId.ToString(), docCat);
                rows = accessList.Select("Item_ID=-1 and Option_ID=-1 and Sctn_ID=-1 and IR_Typ_ID=" + typeId);
                if (rows.Length > 0) 
                    accessType = Convert.ToInt32(rows[0]["Access_Type"]);

                if (accessType > accessTypeCeiling)
                    accessTypeCeiling = accessType;
                // Example: sctnAccessType 1 and a section row with Access_Type 2 give sctnAccess
                // 2; a stored 1 with sctnAccessType 2 is raised to 2.
                rows = accessList.Select("Item_ID=-1 and Option_ID=-1 and Sctn_ID=" + sectionId + "and IR_Typ_ID=" + typeId);
                if (rows.Length > 0)
                {
                    sctnAccess = Convert.ToInt32(rows[0]["Access_Type"]);
                    if (sctnAccess < sctnAccessType) // When total logic for the template set editable for section, after that, if there are more setting for case, it would setting all question no edit.
                        sctnAccess = sctnAccessType;
                }
                // Forms with FormID above 0 that are not instructions are raised to at least level
                // 2, which disables their controls unless a higher level applies.
                if(FormID >0 && !IsInstruction)
                {
                    if (sctnAccess < 2)
                        sctnAccess = 2;
                }

                if (sctnAccess > accessTypeCeiling)
                    accessTypeCeiling = sctnAccess;
            }

            try
            {
                // The instance count is read from the saved rows only while it is still 1, so a
                // count raised by Add survives a later BuildForm on the same object.
                if (d_Option.Columns.Contains("Add_Num"))
                {
                    allowMultiInst = true;
                    if (add_NumMax == 1)
                    {
						add_NumMax = GetMaxAddNum();
                    }
                }

                bool allAttributeHidden = false;
                bool hasAttribute = false;
                
                bool useDropDownForRadioBox = ZALROBEX.Core.ServerSettings.UseDropDownForRadioBox;

                // Adds a synthetic radio question at the top with element and item ID -1 and two
                // options, -3 and -2, named from string resources. The rows go into the held
                // tables themselves, so SaveData's element lookup by Item_ID also finds this
                // question.
                if (typeId == -999 && OnOffSite)
                {
                    DataRow row = s_Element.NewRow();

                    row["Element_ID"] = "-1";
                    row["Name"] = this.parent.Resources.GetString(Resource.String.onOffSiteElementName);
                    row["Element_Type"] = "Radio Box";
                    row["Click"] = true;
                    row["Initial_Load"] = true;
                    row["Item_ID"] = "-1";
                    row["Attribute"] = "0";

                    s_Element.Rows.InsertAt(row, 0);

                    DataRow row2 = s_Option.NewRow();
                    row2["Option_ID"] = "-3";
                    row2["Name"] = this.parent.Resources.GetString(Resource.String.lblOnSite);
                    row2["Parent_Element_ID"] = "-1";
                    s_Option.Rows.Add(row2);

                    DataRow row3 = s_Option.NewRow();
                    row3["Option_ID"] = "-2";
                    row3["Name"] = this.parent.Resources.GetString(Resource.String.lblOffSite);
                    row3["Parent_Element_ID"] = "-1";
                    s_Option.Rows.Add(row3);
                }

                // itemAccess is reset for each element and stays 1 when typeId is -1.
                foreach (DataRow dr in s_Element.Rows)
                {
                    itemAccess = 1;

                    if (typeId != -1)
                    {
                        rows = accessList.Select("Option_ID=-1 and Item_ID=" + dr["Item_ID"] + "  and Sctn_ID=" + sectionId + "and IR_Typ_ID=" + typeId);
                        if (rows.Length > 0)
                            itemAccess = Convert.ToInt32(rows[0]["Access_Type"]);

                        // Example: section level 2 and item level 1 give 2, so the control is
                        // disabled; item level 4 stays 4 and the element is skipped.
                        if (sctnAccess > itemAccess)
                            itemAccess = sctnAccess;
                    }

                    // Level 4 skips the element entirely: no caption, no control and no component
                    // row.
                    if (itemAccess != 4)
                    {
                        DataRow[] drs_Access = null;
                        if (typeId != -1)
                        {
                            // Option-level rows for this item, handed on so OptionDenied can drop
                            // single options.
                            drs_Access = accessList.Select("Option_ID<>-1 and Item_ID=" + dr["Item_ID"] + "  and Sctn_ID=" + sectionId + "and IR_Typ_ID=" + typeId);
                        }

                        // Attribute 1 marks a required element. hasAttribute adds the footer after
                        // the loop, and allAttributeHidden, set by a required element with
                        // Initial_Load, makes that footer start visible.
                        if (dr["Attribute"] != DBNull.Value && Convert.ToInt32(dr["Attribute"]) == 1)
                        {
                            hasAttribute = true;
                            if (Convert.ToBoolean(dr["Initial_Load"]))
                                allAttributeHidden = true;
                        }

                        // Element types without a case get no control. The component Type recorded
                        // by each Insert method is what ItemChanged, LoadData and SaveData later
                        // switch on; every text box variant, for instance, is recorded as
                        // "TextBox".
                        switch (dr["Element_Type"].ToString())
                        {
                            case "DropDownList":
                            case "Dropdown Control":
                                InsertDropDownList(dr, allowEmpty, itemAccess, drs_Access);
                                break;
                            case "RadioBox":
                            case "Radio Box":
                                // The server setting turns radio questions into drop-downs
                                // recorded as "ComboBox", so their single choice then runs through
                                // the combo's value.
                                if (useDropDownForRadioBox)
                                    InsertDropDownList(dr, allowEmpty, itemAccess, drs_Access);
                                else
                                    InsertRadioBox(dr, allowEmpty, itemAccess, drs_Access);
                                break;
                            case "Country DropDown":
                                InsertCountryDropDown(dr, itemAccess);
                                break;
                            case "Check Box":
                            case "CheckBox":
                            case "ListBox":
                                InsertCheckBox(dr, itemAccess, drs_Access);
                                break;
                            case "Label":
                            case "Label Control":
                            case "Text Box readonly":
                                InsertLabel(dr);
                                break;
                            case "TextBox":
                            case "Text Box":
                            case "SearchableTextBox":
                            case "PostCode TextBox":
                            case "PhoneNumber TextBox":
                            case "Email TextBox":
                            case "JavaScript TextBox":
                            case "JavaScript Readonly TextBox":
                            case "Email TextBox with Format":
                            case "Phone Number TextBox with Format":
                            case "Postcode TextBox with Format":
                                InsertTextBox(dr, itemAccess);
                                break;
                            case "TextArea":
                            case "Text Area":
                                InsertTextArea(dr, itemAccess);
                                break;
                            case "TextAreaReadOnly":
                            case "Text Area ReadOnly":
                                InsertTextAreaReadOnly(dr, itemAccess);
                                break;
                            case "Currency TextBox":
                                InsertCurrencyControl(dr, itemAccess);
                                break;
                            case "Numeric TextBox":
                                InsertNumericTextBox(dr, itemAccess);
                                break;
                            case "Calendar User Control":
                                InsertCalendarUserControl(dr, 2, itemAccess);
                                break;
                            case "Calendar Time User Control":
                            case "CalendarTime User Control":
                                InsertCalendarUserControl(dr, 1, itemAccess);
                                break;
                            case "Time User Control":
                                InsertCalendarUserControl(dr, 3, itemAccess);
                                break;
                            case "Button Control":
                                InsertButtonControl(dr, itemAccess);
                                break;
                        }
                    }
                }

                // The footer goes after every question; ShowItem later toggles it through its
                // Item_ID.
                if (hasAttribute)
                {
					if (Cat == Constants.Cat_DSP)
						InsertLabel(this.parent.Resources.GetString(Resource.String.labHighlightedField2), allAttributeHidden);
					else
						InsertLabel(this.parent.Resources.GetString(Resource.String.labHighlightedField), allAttributeHidden);
				}
                    
                return true;
            }
            catch (Exception ex)
            {
				parent.LogDebug(ex.ToString());
				parent.LogException(ex, "DynamicForm.BuildForm");
				return false;
            }
            finally
            {
                // Reattaches the handler even after an exception; since it was removed at the
                // start, repeated builds on the same view leave one subscription.
                m_Dtv.ItemChanged += new EventHandler<DetailViewItemChangedArgs>(m_Dtv_ItemChanged);
            }
        }
        #endregion


        #region InsertControl
        /// <summary>
        /// Adds a caption plus a combo filled from the global country name list with CountryID as
        /// option, first entry preselected. OptionID is recorded as 0; ItemChanged and SaveData
        /// read the chosen country from the combo's value.
        /// </summary>
        private void InsertCountryDropDown(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
            DetailItemComboBox comboBox0 = RescoHelper.AddComboBox(parent.Activity, m_Dtv, null, null, "Name", "Option_ID");
            comboBox0.Label = dr_Element["Name"].ToString();
            comboBox0.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            if (Convert.ToInt32(dr_Element["Attribute"]) == 1)
                comboBox0.LabelForeColor = Color.Red;
            // Access 2 on the element row or at item level disables the control unless
            // IsDSPSelfCreated; the same test recurs in the other Insert methods.
            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    comboBox0.IsEnabled = false;
            }

            List<ZALROBEX.Core.DM.Option> datasource_List_0 = new List<ZALROBEX.Core.DM.Option>();
            foreach (DataRow dr in ZALROBEX.Core.Global.g_InitialInfo.TCountryNameList.Rows)
            {
                datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = dr["Country"].ToString(), Option_ID = Convert.ToInt32(dr["CountryID"]) });
            }
            comboBox0.DataSource = datasource_List_0;
            comboBox0.SelectedIndex = 0;

            AddElement(m_PageItemIndex, "Country DropDown", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// Adds a caption plus a combo of the element's options that OptionDenied lets through,
        /// recorded as "ComboBox" whatever the element type.
        /// </summary>
        private void InsertDropDownList(DataRow dr_Element, bool allowEmpty, int itemAccess, DataRow[] drs_Access)
        {
            InsertLabel(dr_Element);
            DetailItemComboBox comboBox0 = RescoHelper.AddComboBox(parent.Activity, m_Dtv, null, null, "Name", "Option_ID");
            comboBox0.Label = dr_Element["Name"].ToString();
            comboBox0.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            if (Convert.ToInt32(dr_Element["Attribute"]) == 1)
                comboBox0.LabelForeColor = Color.Red;
            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    comboBox0.IsEnabled = false;
            }

            List<ZALROBEX.Core.DM.Option> datasource_List_0 = new List<ZALROBEX.Core.DM.Option>();
            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";
            // A blank entry with Option_ID -1 is offered when empty answers are allowed, when the
            // combo is already disabled, or for synthetic elements with a negative ID; picking it
            // makes GetItemOptionValue return -1, as for no answer.
            if (allowEmpty || !comboBox0.IsEnabled || Convert.ToInt64(dr_Element["Element_ID"]) < 0)
            {
                datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = "", Option_ID = -1 });
            }
            foreach (DataRowView drv in dv.FindRows(Convert.ToInt64(dr_Element["Element_ID"])))
            {
                long optId = Convert.ToInt64(drv["Option_ID"]);

                if (!OptionDenied(optId.ToString(), drs_Access))
                {
                    datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = drv["Name"].ToString(), Option_ID = optId });
                }
            }

            // With every option denied and no blank entry the combo has nothing to offer, so it is
            // disabled.
            if (datasource_List_0.Count == 0)
            {
                comboBox0.IsEnabled = false;
            }

            comboBox0.DataSource = datasource_List_0;

            // Radio-derived combos start with nothing selected so no answer is implied; the others
            // select their first entry, which is the blank one when it was added.
            if (dr_Element["Element_Type"].ToString().IndexOf("Radio") >= 0 || datasource_List_0.Count == 0)
                comboBox0.SelectedIndex = -1;
            else comboBox0.SelectedIndex = 0;

            AddElement(m_PageItemIndex, "ComboBox", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));

            m_PageItemIndex++;
        }

		/// <summary>
		/// Adds the instance selector: entries 1 to add_NumMax with matching Option_IDs, so
		/// SelectedIndex add_Num - 1 shows the current instance and the selected Value is the
		/// instance number ButtonControlChanged receives.
		/// </summary>
		private void InsertButtonControl(DataRow dr_Element, int itemAccess)
		{
			InsertLabel(dr_Element);
			DetailItemComboBox comboBox0 = RescoHelper.AddComboBox(parent.Activity, m_Dtv, null, null, "Name", "Option_ID");
			comboBox0.Label = dr_Element["Name"].ToString();
			comboBox0.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
			if (Convert.ToInt32(dr_Element["Attribute"]) == 1)
				comboBox0.LabelForeColor = Color.Red;
			// For IR instruction
			if (FormID > 0 && !IsInstruction)
				comboBox0.IsEnabled = true;

			List<ZALROBEX.Core.DM.Option> datasource_List_0 = new List<ZALROBEX.Core.DM.Option>();
			for (int i = 1; i <= add_NumMax; i++)
			{
				datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = i.ToString(), Option_ID = i });
			}

			// For IR instruction and new IR
			if (IsInstruction || 
				(FormID <= 0 && dr_Element["Access"] != null && dr_Element["Access"].ToString() == "1" && itemAccess == 1) ||
				IsDSPSelfCreated)
			{
				// Add (-1) and Remove (-2) are offered for instructions, for new forms (FormID 0
				// or below) whose element Access is 1 at item access 1, and for DSP-self-created
				// forms.
				datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = "Add", Option_ID = -1 });
				datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = "Remove", Option_ID = -2 });
			}

			comboBox0.DataSource = datasource_List_0;
			comboBox0.SelectedIndex = add_Num - 1;

			AddElement(m_PageItemIndex, "Button Control", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));

			m_PageItemIndex++;
		}

		/// <summary>
		/// Adds a caption plus one check box per allowed option, each recorded with that option's
		/// ID and the element's Item_ID, so one question spans several rows. Item access 2 disables
		/// a box even when IsDSPSelfCreated, because the first assignment already does it; Access 2
		/// on the element or option row disables it only when IsDSPSelfCreated is false.
		/// </summary>
		private void InsertCheckBox(DataRow dr_Element, int itemAccess, DataRow[] drs_Access)
        {
            InsertLabel(dr_Element);

            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";
            foreach (DataRowView drv in dv.FindRows(Convert.ToInt64(dr_Element["Element_ID"])))
            {
                long optionID = Convert.ToInt64(drv["Option_ID"]);
                if (!OptionDenied(optionID.ToString(), drs_Access))
                {
                    DetailItemCheckBox item1 = RescoHelper.AddCheckBox(parent.Activity, m_Dtv, null,
                        drv["Name"].ToString());
                    item1.IsEnabled = Editable && !(itemAccess == 2);
                    item1.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
                    if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") ||
                        (drv["Access"] != null && drv["Access"].ToString() == "2") || itemAccess == 2)
                    {
                        if (!IsDSPSelfCreated)
                            item1.IsEnabled = false;
                    }
                    AddElement(m_PageItemIndex, "CheckBox", Convert.ToInt64(dr_Element["Element_ID"]), optionID,
                        Convert.ToInt64(dr_Element["Item_ID"]));

                    m_PageItemIndex++;
                }
            }
        }

        /// <summary>
        /// Like InsertCheckBox, but boxes are recorded as "RadioBox" so RadioBoxChanged keeps one
        /// checked. Here item access 2 is tested only in the second check, so IsDSPSelfCreated also
        /// overrides it.
        /// </summary>
        private void InsertRadioBox(DataRow dr_Element, bool allowEmpty, int itemAccess, DataRow[] drs_Access)
        {
            InsertLabel(dr_Element);

            DataView dv = s_Option.DefaultView;
            dv.Sort = "Parent_Element_ID";
            // When the server enables defaults and empty answers are not allowed, the first
            // enabled option is checked and the flag cleared. Example: option A disabled by access
            // and option B enabled leaves B checked.
            bool preSelect = ZALROBEX.Core.ServerSettings.EnableDefaultForRadioBox;
            foreach (DataRowView drv in dv.FindRows(Convert.ToInt64(dr_Element["Element_ID"])))
            {
                long optionID = Convert.ToInt64(drv["Option_ID"]);
                if (!OptionDenied(optionID.ToString(), drs_Access))
                {
                    DetailItemCheckBox item1 = RescoHelper.AddCheckBox(parent.Activity, m_Dtv, null,
                        drv["Name"].ToString());
                    item1.IsEnabled = Editable;
                    item1.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
                    if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") ||
                        (drv["Access"] != null && drv["Access"].ToString() == "2") || (itemAccess == 2))
                    {
                        if (!IsDSPSelfCreated)
                            item1.IsEnabled = false;
                    }

                    if (item1.IsEnabled && preSelect && !allowEmpty)
                    {
                        item1.Checked = true;
                        preSelect = false;
                    }

                    AddElement(m_PageItemIndex, "RadioBox", Convert.ToInt64(dr_Element["Element_ID"]), optionID,
                        Convert.ToInt64(dr_Element["Item_ID"]));

                    m_PageItemIndex++;
                }
            }
        }

        /// <summary>
        /// Message label outside the question model: it advances m_PageItemIndex but gets no
        /// component row.
        /// </summary>
        private void InsertLabel(string text)
        {
            DetailItemLabel lb = RescoHelper.AddLabel(parent.Activity, m_Dtv, text);
            lb.TextForeColor = Color.Gray;
            m_Dtv.AddItem(lb, LabelStyle1);
            m_PageItemIndex++;
        }

        private void InsertLabel(string text, bool IsVisibleRequiredField)
        {
            DetailItemLabel lb = RescoHelper.AddLabel(parent.Activity, m_Dtv, text, true);
            lb.Visible = IsVisibleRequiredField;
            // The footer label uses Item_ID -999. ShowItem toggles it, SaveData skips it, and
            // element -1 marks it as synthetic.
            AddElement(m_PageItemIndex, "Label", -1, 0, -999);
            m_PageItemIndex++;
        }
        /// <summary>
        /// Caption of a question; required elements get " *" appended, so "Name" becomes "Name *".
        /// The label shares the element's Item_ID, so ShowItem and LoadData toggle it with the
        /// control and SaveData treats it as the start of the question.
        /// </summary>
        private void InsertLabel(DataRow dr_Element)
        {
            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            DetailItemLabel lb = RescoHelper.AddLabel(parent.Activity, m_Dtv, dr_Element["Name"].ToString() + (attribute == 1 ? " *" : ""), attribute == 1);
            lb.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            AddElement(m_PageItemIndex, "Label", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// Apart from the Element_Type that selected it, every text box variant is built
        /// identically and recorded as "TextBox".
        /// </summary>
        private void InsertTextBox(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
			DetailItemTextBox tb;
			tb = RescoHelper.AddTextBox(parent.Activity, m_Dtv, (string)null, "");
            tb.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                tb.LabelForeColor = Color.Red;
            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    tb.IsEnabled = false;
            }
			AddElement(m_PageItemIndex, "TextBox", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// Same as InsertTextAreaReadOnly except for the last AddTextArea argument and the recorded
        /// type; LoadData fills only the read-only kind from instruction text.
        /// </summary>
        private void InsertTextArea(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
            DetailItemTextBox tb = RescoHelper.AddTextArea(this.parent.Activity, m_Dtv, null, "", true);
            tb.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            tb.LabelPosition = Resco.Controls.DetailView.DetailItem.ItemLabelPosition.Top;
            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                tb.LabelForeColor = Color.Red;

            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    tb.IsEnabled = false;
            }

            AddElement(m_PageItemIndex, "TextArea", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;

        }
        private void InsertTextAreaReadOnly(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
            DetailItemTextBox tb = RescoHelper.AddTextArea(this.parent.Activity, m_Dtv, null, "", false);
            tb.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            tb.LabelPosition = Resco.Controls.DetailView.DetailItem.ItemLabelPosition.Top;
            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                tb.LabelForeColor = Color.Red;

            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    tb.IsEnabled = false;
            }

            AddElement(m_PageItemIndex, "TextAreaReadOnly", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;

        }
        private void InsertCurrencyControl(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
            // A currency control is two consecutive items, the amount first and then the currency
            // combo. SaveData reads the combo at the amount's index + 1, so this order must stay.
            InsertCurrencyTextBox(dr_Element, itemAccess);
            InsertCurrencyDropDown(dr_Element, itemAccess);

        }
        /// <summary>
        /// Numeric amount without its own label text; the caption comes from InsertCurrencyControl.
        /// Recorded as "Currency TextBox", the type SaveData and LoadData treat as the amount half.
        /// </summary>
        private void InsertCurrencyTextBox(DataRow dr_Element, int itemAccess)
        {
            DetailItemNumeric num = RescoHelper.AddNumeric(parent.Activity, m_Dtv, null, null, "");
            num.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);

            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                num.LabelForeColor = Color.Red;
            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    num.IsEnabled = false;
            }

            AddElement(m_PageItemIndex, "Currency TextBox", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// SaveData checks the text with IsNumeric and normalises it through decimal before storing
        /// it.
        /// </summary>
        private void InsertNumericTextBox(DataRow dr_Element, int itemAccess)
        {
            InsertLabel(dr_Element);
            DetailItemNumeric num = RescoHelper.AddNumeric(parent.Activity, m_Dtv, null, null, "");
            num.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);

            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                num.LabelForeColor = Color.Red;

            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    num.IsEnabled = false;
            }

            AddElement(m_PageItemIndex, "Numeric TextBox", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// type picks parts and format: 1 date and time, 2 date only, 3 time only, with formats
        /// from ServerSettings. The recorded type name carries that choice to SaveData, which
        /// writes the matching string format, and to LoadData, which parses with en-US rules.
        /// </summary>
        private void InsertCalendarUserControl(DataRow dr_Element, int type, int itemAccess)
        {
            InsertLabel(dr_Element);
            DetailItemDateTime dt = RescoHelper.AddDateTime(parent.Activity, m_Dtv, null, null);
            dt.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            dt.LabelPosition = Resco.Controls.DetailView.DetailItem.ItemLabelPosition.Top;
            if (type == 3)
            {
                dt.Parts = Parts.Time;
                dt.Format = ZALROBEX.Core.ServerSettings.TimeFormat;
            }
            else if (type == 2)
            {
                dt.Parts = Parts.Date;
                dt.Format = ZALROBEX.Core.ServerSettings.DateFormat;
            }
            else
            {
                dt.Parts = default(Parts);
                dt.Format = ZALROBEX.Core.ServerSettings.DateFormat + " " + ZALROBEX.Core.ServerSettings.TimeFormat;
            }
            dt.TimeIncrement = 1;
            int attribute = Convert.ToInt32(dr_Element["Attribute"]);
            if (attribute == 1)
                dt.LabelForeColor = Color.Red;


            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    dt.IsEnabled = false;
            }

            string type_name = "Calendar User Control";
            if (type == 1)
                type_name = "Calendar Time User Control";
            else if (type == 3)
                type_name = "Time User Control";

            AddElement(m_PageItemIndex, type_name, Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }

        /// <summary>
        /// Currency combo filled from the global country list, showing CountryAbbrName with
        /// SortOrder as the option value. Its text supplies the first three characters of the saved
        /// currency string, and LoadData restores it by setting Text to those characters.
        /// </summary>
        private void InsertCurrencyDropDown(DataRow dr_Element, int itemAccess)
        {
            DetailItemComboBox comboBox0 = RescoHelper.AddComboBox(parent.Activity, m_Dtv, null, null, "Name", "Option_ID");
            comboBox0.Label = dr_Element["Name"].ToString();
            comboBox0.Visible = Convert.ToBoolean(dr_Element["Initial_Load"]);
            if ((dr_Element["Access"] != null && dr_Element["Access"].ToString() == "2") || itemAccess == 2)
            {
                if (!IsDSPSelfCreated)
                    comboBox0.IsEnabled = false;
            }

            List<ZALROBEX.Core.DM.Option> datasource_List_0 = new List<ZALROBEX.Core.DM.Option>();
            foreach (DataRow dr in ZALROBEX.Core.Global.g_InitialInfo.TCountryList.Rows)
            {
                datasource_List_0.Add(new ZALROBEX.Core.DM.Option { Name = dr["CountryAbbrName"].ToString(), Option_ID = Convert.ToUInt32(dr["SortOrder"].ToString()) });
            }
            comboBox0.DataSource = datasource_List_0;
            comboBox0.SelectedIndex = 0;

            AddElement(m_PageItemIndex, "Currency DropDown", Convert.ToInt64(dr_Element["Element_ID"]), 0, Convert.ToInt64(dr_Element["Item_ID"]));
            m_PageItemIndex++;
        }
        #endregion


        #region Comman Mehtods

        /// <summary>
        /// Records where a control sits in the view and which question and option it belongs to;
        /// called once per view item, so row order mirrors view order.
        /// </summary>
        private void AddElement(int ItemIndex, string Type, long ElementID, long OptionID, long ItemID)
        {
            DataRow dr = m_Components.NewRow();
            dr["ItemIndex"] = ItemIndex;
            dr["Type"] = Type;
            dr["ElementID"] = ElementID;
            dr["OptionID"] = OptionID;
            dr["Item_ID"] = ItemID;
            m_Components.Rows.Add(dr);
        }

        /// <summary>
        /// True only when an option-level access row for this option has Access_Type 4. IDs are
        /// compared as strings, and a null list, as with typeId -1, denies nothing.
        /// </summary>
        private bool OptionDenied(string optionId, DataRow[] drs_Access)
        {
            if (drs_Access != null)
            {
                foreach (DataRow dr in drs_Access)
                {
                    if (dr["Option_ID"].ToString() == optionId && Convert.ToInt32(dr["Access_Type"]) == 4)
                        return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Highest Add_Num among this owner's saved option and text rows, never below the current
		/// add_Num. Example: saved instances 2 and 3 with add_Num 1 give 3; no rows above 1 give 1.
		/// The filter uses Owner_ID whatever ByOwnerID says.
		/// </summary>
		private int GetMaxAddNum()
		{
			int max_Num = 1;
			if (allowMultiInst)
			{
				string filter = string.Format("Owner_ID = {0} and Add_Num > 1", Owner_ID);

				foreach (DataRow dr in d_Option.Select(filter))
				{
					int add_num = Convert.ToInt32(dr["Add_Num"]);
					if (add_num > max_Num)
						max_Num = add_num;
				}

				foreach (DataRow dr in d_Text.Select(filter))
				{
					int add_num = Convert.ToInt32(dr["Add_Num"]);
					if (add_num > max_Num)
						max_Num = add_num;
				}
			}

			if (max_Num < add_Num)
				max_Num = add_Num;

			return max_Num;
		}

        #endregion


        #region LoadData

        /// <summary>
        /// A positive Owner_ID selects filtering by owner; 0 or below falls back to filtering by
        /// ID.
        /// </summary>
        public void LoadData(int ID, long Owner_ID)
        {
            LoadData(ID, Owner_ID, Owner_ID > 0);
        }

        /// <summary>
        /// Returns without loading when either answer table is missing. Assigning Owner_ID switches
        /// ByOwnerID on, so the flag has to be assigned after it. Loading always starts at instance
        /// 1.
        /// </summary>
        public void LoadData(int ID, long Owner_ID, bool ByOwnerID)
        {
            if (d_Option == null || d_Text == null)
                return;

            this.ID = ID;
            this.Owner_ID = Owner_ID;
            this.ByOwnerID = ByOwnerID;

            add_Num = 1;
            LoadData();
        }

        /// <summary>
        /// Fills the controls from saved rows of the current instance: every control of an answered
        /// question is made visible, selections and texts are set, instruction text fills empty
        /// read-only areas and, when editable, the show rules run again.
        /// </summary>
        public void LoadData()
        {
            string filter = "";
            if (ByOwnerID)
            {
                filter = "Owner_ID=" + Owner_ID;
            }
            else
            {
                filter = "ID='" + ID + "'";
            }

            // Example: add_Num 1 gives "and (Add_Num = 1 or Add_Num < 0 and 1 = 1)", so rows with
            // a negative Add_Num appear with the first instance; with add_Num 2 the "2 = 1" term
            // is false and only Add_Num 2 rows match. AND binds before OR in DataTable
            // expressions.
            if (allowMultiInst)
            {
                filter += " and (Add_Num = " + add_Num + " or Add_Num < 0 and " + add_Num + " = 1)";
            }

            // In read-only mode everything starts hidden and only questions with saved rows are
            // made visible below, so the view shows answered questions only.
            if (!Editable)
            {
                foreach (DataRow dr in m_Components.Rows)
                {
                    m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])].Visible = false;
                }
            }

            //init button control with default value
            foreach (DataRow dr in m_Components.Select("Type='Button Control'"))
            {
                ((DetailItemComboBox)m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])]).Value = add_Num;
            }

            // A saved option row can match several controls of its item: the combo takes the
            // option as its value, the check or radio box with the same OptionID is checked and
            // other radio boxes are unchecked. Other check boxes keep their state, since one check
            // box question can have several option rows.
            foreach (DataRow dr in d_Option.Select(filter))
            {
                long element_ID = Convert.ToInt64(dr["Element_ID"]);
                long itemid = Convert.ToInt64(dr["Item_ID"]);
				foreach (DataRowView drv in componentView.FindRows(itemid))
				{
					DetailItem item = m_Dtv.Items[Convert.ToInt32(drv["ItemIndex"])];
					item.Visible = true;
					string itemtype = drv["Type"].ToString();

					if (
						dr["Option_ID"].ToString() == drv["OptionID"].ToString()
						|| itemtype == "ComboBox" || itemtype == "Country DropDown"
						)
					{
						switch (itemtype)
						{
							case "ComboBox":
							case "Country DropDown":
								((DetailItemComboBox)item).Value = Convert.ToInt64(dr["Option_ID"]);
								break;
							case "CheckBox":
							case "Check Box":
								((DetailItemCheckBox)item).Checked = true;
								break;
							case "RadioBox":
							case "Radio Box":
								((DetailItemCheckBox)item).Checked = true;
								break;
							default:
								break;
						}
					}
					else
					{
						if (itemtype == "RadioBox")
							((DetailItemCheckBox)item).Checked = false;
					}
				}
			}

            // Each text row is offered to every control of its item; the switch lets each kind
            // take its part, and the caption label ignores it.
            foreach (DataRow dr in d_Text.Select(filter))
            {
                long element_ID = Convert.ToInt64(dr["Element_ID"]);
                long itemid = Convert.ToInt64(dr["Item_ID"]);
				foreach (DataRowView drv in componentView.FindRows(itemid))
				{
					DetailItem item = m_Dtv.Items[Convert.ToInt32(drv["ItemIndex"])];
					item.Visible = true;
					string itemtype = drv["Type"].ToString();
					switch (itemtype)
					{
						case "TextBox":
							((DetailItemTextBox)item).Text = dr["Text"].ToString();
							break;
						case "TextArea":
							((DetailItemTextBox)item).Text = dr["Text"].ToString();
							break;
						// Only for IR IsInstruction=true
						case "TextAreaReadOnly":
						case "Text Area ReadOnly":
							// View currently has no text, unedited and has instructions
							if (String.IsNullOrEmpty(dr["Text"].ToString())
								&& FormID > 0 // eligible application
								&& IsInstruction // viewing instructions of application
								&& DTextForm != null
								&& DTextForm.Rows.Count > 0)
							{
								// Override stored view text with 
								// mapped instruction text, if eligible
								DataRow[] drts = DTextForm.Select("For_Item='" + itemid + "'");
								if (drts.Length != 0)
								{
									((DetailItemTextBox)item).Text = drts[0]["For_Text"].ToString();
								}
								else
								{
									((DetailItemTextBox)item).Text = "";
								}
							}
							else
							{
								((DetailItemTextBox)item).Text = dr["Text"].ToString();
							}
							break;
						case "Currency TextBox":
							// Currency text is stored as "<3-letter code> <amount>" (see
							// SaveData). Substring(3) leaves the amount with its leading space,
							// for example "USD 12.5" gives " 12.5".
							if (dr["Text"].ToString().Trim().Length > 3)
								((DetailItemNumeric)item).Value = dr["Text"].ToString().Trim().Substring(3);
							break;
						case "Numeric TextBox":
							if (dr["Text"].ToString() != "")
								((DetailItemNumeric)item).Value = dr["Text"].ToString();
							break;
						// The currency combo takes the first three characters of the same text row
						// the amount reads, for example "USD" from "USD 12.5".
						case "Currency DropDown":
							if (dr["Text"].ToString().Trim().Length >= 3)
								((DetailItemComboBox)item).Text = dr["Text"].ToString().Trim().Substring(0, 3);
							break;
						case "Calendar User Control":
						case "Calendar Time User Control":
						case "Time User Control":
							// Stored dates are parsed with en-US rules to match SaveData's
							// month-first formats; blank or unparsable text leaves the control
							// unchanged.
							CultureInfo ci = CultureInfo.CreateSpecificCulture("en-US");
							DateTimeStyles styles = DateTimeStyles.None;

							DateTime parsedDate;
							if (!string.IsNullOrEmpty(dr["Text"].ToString().Trim()) && DateTime.TryParse(dr["Text"].ToString(), ci, styles, out parsedDate))
							{
								((DetailItemDateTime)item).DateTime = parsedDate;
							}
							break;
						default:
							break;
					}
				}
			}

            // Mapping instruction text
            if (FormID > 0 && IsInstruction && DTextForm != null)
            {
                // Runs after the saved texts, so it fills only read-only areas still empty, and
                // turns <br> and <br/> into line breaks.
                foreach (DataRow dr in DTextForm.Rows)
                {
                    long itemid = Convert.ToInt64(dr["For_Item"]);
					foreach (DataRowView drv in componentView.FindRows(itemid))
					{
						DetailItem item = m_Dtv.Items[Convert.ToInt32(drv["ItemIndex"])];
						string itemtype = drv["Type"].ToString();
						if (itemtype == "TextAreaReadOnly" || itemtype == "Text Area ReadOnly")
						{
							if (string.IsNullOrEmpty(((DetailItemTextBox)item).Text))
							{
								((DetailItemTextBox)item).Text = dr["For_Text"].ToString().Replace("<br>", "\n").Replace("<br/>", "\n");
							}
						}
					}
				}
			}

			// Show rules run only in editable mode; read-only views keep the visibility set above.
			if (Editable)
                ShowItem();
            if(InstDelegate != null)
                InstDelegate.Update(this.parent, Owner_ID, SectionId, add_Num);

        }

        #endregion

        #region SaveData
        /// <summary>
        /// Deletes the current instance from the answer tables and renumbers later instances, then
        /// tells both delegates which instance number went away; ButtonControlChanged calls it
        /// before lowering add_NumMax.
        /// </summary>
        private void RemoveData()
        {
            RemoveData(ByOwnerID, true);

            if (Delegate != null)
                Delegate.DeleteEntity(parent, Owner_ID, SectionId, add_Num);
            
            if (InstDelegate != null)
                InstDelegate.Delete(this.parent, Owner_ID, SectionId, add_Num);

        }

        /// <summary>
        /// Deletes the rows matched by the same ID or Owner_ID filter as LoadData, limited to the
        /// current instance in multi-instance mode. DataRow.Delete drops newly added rows and marks
        /// the others deleted, and Select skips deleted rows, so the renumbering queries below no
        /// longer see them.
        /// </summary>
        private void RemoveData(bool ByOwnerID, bool changeAddNum)
        {
            string filter = "";
            if (ByOwnerID)
            {
                filter = "Owner_ID=" + Owner_ID;
            }
            else
            {
                filter = "ID='" + ID + "'";
            }

            if (allowMultiInst)
            {
                filter += " and Add_Num = " + add_Num;
            }

            foreach (DataRow dr in d_Option.Select(filter))
                dr.Delete();

            foreach (DataRow dr in d_Text.Select(filter))
                dr.Delete();

            // Rewriting "and Add_Num =" to "and Add_Num >" selects the later instances, and each
            // moves down by one. Example: removing instance 2 of 3 deletes its rows and relabels
            // instance 3 as 2.
            if (changeAddNum)
            {
                foreach (DataRow dr in d_Option.Select(filter.Replace("and Add_Num =", "and Add_Num >")))
                    dr["Add_Num"] = Convert.ToInt32(dr["Add_Num"]) - 1;

                foreach (DataRow dr in d_Text.Select(filter.Replace("and Add_Num =", "and Add_Num >")))
                    dr["Add_Num"] = Convert.ToInt32(dr["Add_Num"]) - 1;
            }
        }

        public bool SaveData()
        {
            return SaveData(false);
        }

        /// <summary>
        /// Cat_DSP forms report success even when the save was refused; for the others a false
        /// result always comes with a warning already shown.
        /// </summary>
        public bool SaveData(bool alertRequired)
        {
            if (!SaveData(ID, Owner_ID, ByOwnerID, alertRequired))
            {
                if (Cat == Constants.Cat_DSP)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Page_ID of the saved rows is the first section's Sctn_ID, or -1 without section rows.
        /// </summary>
        public bool SaveData(int ID, long Owner_ID, bool ByOwnerID, bool alertRequired)
        {
            long page_ID = SSection.Rows.Count > 0 ? long.Parse(SSection.Rows[0]["Sctn_ID"].ToString()) : -1;
            return SaveData(ID, Owner_ID, ByOwnerID, alertRequired, page_ID); 
        }

        /// <summary>
        /// Replaces the current instance's saved rows with the answers of the visible controls:
        /// existing rows are removed first, then each visible control adds an option or text row.
        /// Hidden controls save nothing, so answers under a hidden parent are dropped. Returns
        /// false after a numeric or currency warning, or when required fields are empty and
        /// alertRequired is set, except that Cat_DSP forms get true there.
        /// </summary>
        public bool SaveData(int ID, long Owner_ID, bool ByOwnerID, bool alertRequired, long Page_ID)
        {
            // Without section rows or answer tables nothing is written and the save counts as
            // done.
            if (SSection.Rows.Count == 0 || d_Option == null || d_Text == null)
                return true;

            m_LocationStr = "";

            // RemoveData filters with the ID and Owner_ID members, while the rows added below take
            // the parameters of the same names.
            RemoveData(ByOwnerID, false);

            string AlertStr = string.Empty;
            bool isAnyThingInsert = false;
            bool missing_Mandatory = false;

            String warningText = "";
            long historyItemID = 0;
            string historytype = "";
            DataRow historyrow = null;

            // Rows of one question are consecutive, so a new Item_ID closes the previous question:
            // if it was required and nothing was saved for it, its name joins AlertStr.
            foreach (DataRow dr in m_Components.Rows)
            {
				DetailItem item = m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"])];
                if (item.Visible)
                {
                    long elementId = Convert.ToInt64(dr["ElementID"]);
                    long optionid = Convert.ToInt64(dr["OptionID"]);
                    long item_ID = Convert.ToInt64(dr["Item_ID"]);
                    string itemtype = dr["Type"].ToString();
                    string sintext = "";
                    bool isOption = true;

                    if (item_ID != -999)
					{
						if (historyItemID != item_ID)
                        {
                            if (!isAnyThingInsert && missing_Mandatory && historyrow != null)
                            {
                                if (AlertStr != string.Empty)
                                    AlertStr += ",";
                                AlertStr += historyrow["Name"].ToString();
                            }

                            // The element row supplies Name and Attribute; Select(...)[0] expects
                            // one for every Item_ID in the components, which the synthetic
                            // on/off-site row provides for Item_ID -1.
                            historyrow = s_Element.Select("Item_ID=" + item_ID)[0];
                            isAnyThingInsert = false;
                            missing_Mandatory = (Convert.ToInt32(historyrow["Attribute"]) == 1) ? true : false;
                            historyItemID = item_ID;
                            historytype = itemtype;
                        }
                        else
                        {
                            // Example: Label, RadioBox, RadioBox for a required question. The
                            // label case clears missing_Mandatory, the change from "Label" to
                            // "RadioBox" sets it again, and a checked box then records an answer,
                            // so only a question with no checked box reaches AlertStr.
                            if (historytype != itemtype)
                            {
                                missing_Mandatory = (Convert.ToInt32(historyrow["Attribute"]) == 1) ? true : false;
                                historytype = itemtype;
                            }
                        }

                        switch (dr["Type"].ToString())
                        {
                            case "ComboBox":
							case "Country DropDown":
								object obj = ((DetailItemComboBox)item).Value;
                                if (obj != null)
                                {
                                    optionid = Convert.ToInt64(obj);
                                    // Combos, checked boxes and non-empty texts add their display
                                    // text to m_LocationStr; radio boxes add their label instead.
                                    m_LocationStr += item.Text + ", ";
                                }
                                else
                                    optionid = -1;
                                break;
                            case "CheckBox":
                            case "Check Box":
								if (!((DetailItemCheckBox)item).Checked)
                                    optionid = -1;
                                else
                                    m_LocationStr += item.Text + ", ";
                                break;
                            case "RadioBox":
                            case "Radio Box":
								if (!((DetailItemCheckBox)item).Checked)
                                    optionid = -1;
                                else
                                    m_LocationStr += item.Label + ", ";
                                break;
                            case "Label":
                            case "Label Control":
                                missing_Mandatory = false;
                                optionid = -1;
                                break;
                            case "TextBox":
                            case "Text Box":
                            case "SearchableTextBox":
                                sintext = ((DetailItemTextBox)item).Text.Trim();
                                isOption = false;
                                if(!string.IsNullOrEmpty(sintext))
                                    m_LocationStr += item.Text.Trim() + ", ";
                                break;
                            case "TextArea":
                            case "Text Area":
                                sintext = ((DetailItemTextBox)item).Text.Trim();
                                if (!string.IsNullOrEmpty(sintext))
                                    m_LocationStr += item.Text.Trim() + ", ";
                                isOption = false;
                                break;
                            case "TextAreaReadOnly":
                            case "Text Area ReadOnly":
                                sintext = ((DetailItemTextBox)item).Text.Trim();
                                if (!string.IsNullOrEmpty(sintext))
                                    m_LocationStr += item.Text.Trim() + ", ";
                                isOption = false;
                                break;
                            case "Currency TextBox":
								// The amount's currency combo is the next view item, placed there
								// by InsertCurrencyControl.
								DetailItem item1 = m_Dtv.Items[Convert.ToInt32(dr["ItemIndex"]) + 1];
								string numb = ((DetailItemNumeric)item).Text;
                                if(numb != "")
                                {
                                    if (IsNumeric(numb))
                                    {
                                        // Example: combo text "EUR" and amount "12.5" store "EUR
                                        // 12.5". A zero, negative or non-numeric amount sets a
                                        // warning and stores the combo's value instead.
                                        if (Convert.ToDecimal(numb) > 0)
                                        {
                                            // Stored as "<currency text> <amount>", which LoadData
                                            // splits at character 3.
                                            sintext = item1.Text.ToString() + " " + numb;
                                        }
                                        else
                                        {
                                            warningText = String.Format("Currency Field: {0} must be positive", ((DetailItemNumeric)item).Label);
                                            sintext = item1.Value.ToString();
                                        }
                                        m_LocationStr += sintext + ", ";
                                    }
                                    else
                                    {
                                        warningText = String.Format("Currency Field: {0} must be numeric", ((DetailItemNumeric)item).Label);
                                        sintext = item1.Value.ToString();
                                        m_LocationStr += sintext + ", ";
                                    }
                                }
                                isOption = false;
                                break;
                            case "Numeric TextBox":
								string num = ((DetailItemNumeric)item).Text;
                                if (num != "")
                                {
                                    if (IsNumeric(num))
                                    {
                                        // G29 drops trailing zeros, so "12.500" is stored as
                                        // "12.5".
                                        sintext = Convert.ToDecimal(num).ToString("G29");
                                    }
                                    else
                                    {
                                        warningText = String.Format("Numeric Field: {0} must be numeric", ((DetailItemNumeric)item).Label);
                                    }
                                }

                                if (!string.IsNullOrEmpty(sintext))
                                    m_LocationStr += sintext + ", ";
                                isOption = false;
                                break;
                            case "Calendar User Control":
                                DateTime dt = ((DetailItemDateTime)item).DateTime;
                                // DateTime.MinValue stands for an unset control, which saves
                                // nothing.
                                if (dt != DateTime.MinValue)
                                    sintext = dt.ToString("MM/dd/yyyy");
								isOption = false;
								break;
							case "Calendar Time User Control":
								DateTime dt2 = ((DetailItemDateTime)item).DateTime;
								// Invariant culture fixes the AM/PM designator and separators,
								// which LoadData's en-US parse accepts.
								if (dt2 != DateTime.MinValue)
									sintext = dt2.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
								isOption = false;
								break;
							case "Time User Control":
								DateTime dt3 = ((DetailItemDateTime)item).DateTime;
								if (dt3 != DateTime.MinValue)
									sintext = dt3.ToString("hh:mm tt", CultureInfo.InvariantCulture);
								isOption = false;
                                break;
                            case "Button Control":
                                optionid = -1;
                                break;
                        }

                        // Option rows need a real option rather than -1, text rows need non-empty
                        // text; either marks the question answered for the required check.
                        if (isOption)
                        {
                            if (optionid != -1)
                            {
                                DataRow row = d_Option.NewRow();
                                if (ID > -1 && d_Option.Columns.Contains("ID"))
                                    row["ID"] = ID;
                                row["Option_ID"] = optionid;
                                row["Element_ID"] = elementId;
                                row["Page_ID"] = Page_ID;
                                row["Owner_ID"] = Owner_ID;
                                row["Item_ID"] = item_ID;
                                if (allowMultiInst)
                                    row["Add_Num"] = add_Num;
                                d_Option.Rows.Add(row);
                                isAnyThingInsert = true;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sintext))
                            {
                                DataRow row = d_Text.NewRow();
                                if (ID > -1 && d_Text.Columns.Contains("ID"))
                                    row["ID"] = ID;
                                row["Text"] = sintext;
                                row["Element_ID"] = elementId;
                                row["Page_ID"] = Page_ID;
                                row["Owner_ID"] = Owner_ID;
                                row["Item_ID"] = item_ID;
                                if (allowMultiInst)
                                    row["Add_Num"] = add_Num;
                                d_Text.Rows.Add(row);
                                isAnyThingInsert = true;
                            }
                        }
                    }
                }
            }

            // All rows have been written by now, so a warning return leaves the new answers in the
            // tables; only the last warning found is shown.
            if (warningText != "")
            {
				this.parent.ShowWarning(warningText);
				return false;
            }
            // The last question has no following Item_ID to close it, so it is checked here.
            if ((historyItemID != 0 && !isAnyThingInsert) && missing_Mandatory && historyrow != null)
            {
                if (AlertStr != string.Empty)
                    AlertStr += ",";
                AlertStr += historyrow["Name"].ToString();
            }

            // Cat_DSP forms skip the warning and return true; other forms show a message such as
            // "Required Field Name,Phone cannot be empty!" and return false.
            if (AlertStr != string.Empty & alertRequired)
            {
                String alertContact = (Cat == Constants.Cat_DSP ? "Required on Close Field " : "Required Field ") + AlertStr + " cannot be empty!";
                if (Cat != Constants.Cat_DSP) { 
                    this.parent.ShowWarning(alertContact);
                }
                
                if (Cat == Constants.Cat_DSP)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Uses double.TryParse with the current culture, the same culture Convert.ToDecimal then
        /// uses for the stored value.
        /// </summary>
        bool IsNumeric(string s)
        {
            double output;
            return double.TryParse(s, out output);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the schema, answer and component tables, including those supplied by the
        /// caller, so none may be used afterwards, then detaches the handler as Clear does.
        /// DTextForm is not disposed.
        /// </summary>
        public void Dispose()
        {
            if (s_Section != null)
            {
                s_Section.Dispose();
                s_Section = null;
            }

            if (s_Element != null)
            {
                s_Element.Dispose();
                s_Element = null;
            }

            if (s_Option != null)
            {
                s_Option.Dispose();
                s_Option = null;
            }

            if (s_Option_Element != null)
            {
                s_Option_Element.Dispose();
                s_Option_Element = null;
            }

            if (d_Option != null)
            {
                d_Option.Dispose();
                d_Option = null;
            }

            if (d_Text != null)
            {
                d_Text.Dispose();
                d_Text = null;
            }

            if (m_Components != null)
            {
                m_Components.Dispose();
                m_Components = null;
            }

            parent = null;

            if (m_Dtv != null)
            {
                m_Dtv.ItemChanged -= new System.EventHandler<DetailViewItemChangedArgs>(m_Dtv_ItemChanged);
                m_Dtv = null;
            }            
        }

        #endregion

		/// <summary>
		/// Set by ButtonControlChanged after the instance changed; m_Dtv_ItemChanged then posts
		/// parent.Refresh.
		/// </summary>
		public bool PendingReset
		{
			get; set;
		}

		/// <summary>
		/// Calls the full overload with no preceding groups and no default.
		/// </summary>
		public void SetupGroups()
		{
			SetupGroups(false);
		}

		/// <summary>
		/// Turns runs of consecutive component rows with the same Item_ID into group sizes for the
		/// view, after the sizes in preGroups. Example: Item_IDs 7, 7, 9, 9, 9 give [2, 3]; with
		/// preGroups 4 the array becomes [4, 2, 3].
		/// </summary>
		public void SetupGroups(bool setDefault, params int[] preGroups)
		{
			DataTable components = M_Components;

			System.Collections.ArrayList groups = new System.Collections.ArrayList();
			int previd = -1;
			int groupcount = 0;

			// Because previd starts at -1, the first row always joins the initial count instead of
			// closing a group.
			foreach (DataRow dr in components.Rows)
			{
				int id = dr["item_id"] != DBNull.Value ? Convert.ToInt32(dr["item_id"].ToString()) : 0;
				if (id != previd && previd != -1)
				{
					groups.Add(groupcount);
					groupcount = 1;
					previd = id;
				}
				else
				{
					groupcount++;
					previd = id;
				}
			}
			// The last run is added after the loop; with no rows this adds a single 0.
			groups.Add(groupcount);

			int count = groups.Count;
			int offset = 0;
			if (preGroups != null)
			{
				offset = preGroups.Length;
				count += preGroups.Length;
			}
			int[] groupsarray = new int[count];
			if (preGroups != null)
			{
				for (int pregroupindex = 0; pregroupindex < preGroups.Length; pregroupindex++)
				{
					groupsarray[pregroupindex] = preGroups[pregroupindex];
				}
			}

			for (int index = 0; index < groups.Count; index++)
			{
				groupsarray[index + offset] = (int)groups[index];
			}

			// setDefault turns that lone 0 into a group of 1, which can only happen when no
			// preGroups were given.
			if(setDefault && groupsarray.Length == 1 && groupsarray[0] == 0)
			{
				groupsarray[0] = 1;
			}

			m_Dtv.SetupGroups(groupsarray);
		}
	}
}

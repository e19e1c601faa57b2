/*
 * A roster form built on a Resco detail view; it exists only when the server setting enables
 * rostering, and otherwise no view is created. The form has two modes. In the roster-on mode the
 * user picks a shift, district and callsign from combo boxes. Their values come from lists loaded
 * lazily through RosterService, and the default choice comes from the scheduled shift, then the
 * default callsign, then the closest shift. In the roster-off mode, read-only text boxes show the
 * current roster record. Each button calls the service and, on success, rebuilds the form in the
 * other mode. Changing the shift or district drops the cached callsign list so it is reloaded for
 * the new choice. Choosing a callsign moves the shift and district to that callsign's defaults.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core.DAL;
using Resco.Controls.DetailView;
using System.Data;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core;
using ZALROBEX.Core.SAL;
using static ZALROBEX.Core.Global;

namespace ZALROBEX.Screens.Roster
{
    public class FRoster_OnOrOff : BaseFragment
    {

        /// <summary>
        /// Each combo box has a read-only text box partner: the "2" items show the roster-off
        /// values in the same positions.
        /// </summary>
        Resco.Controls.DetailView.DetailView detailView;
        DetailItemLabel label_Required;
        DetailItemLabel label_Title;
        DetailItemTextBox item_Site;
        DetailItemComboBox item_Shift;
        DetailItemTextBox item_Officer;
        DetailItemComboBox item_District;
        DetailItemComboBox item_Callsign;
        DetailItemLink item_RosterOn;
        DetailItemLink item_RosterOff;
        DetailItemTextBox item_RosterOnTime;

        DetailItemTextBox item_Shift2;
        DetailItemTextBox item_District2;
        DetailItemTextBox item_Callsign2;

        string name;
        bool isRosterOn;
        DataView shiftTable;
        DataView districtTable;
        DataView callsignTable;

        DataView rosterInfoTable;

        public FRoster_OnOrOff() { }
        /// <summary>
        /// The flag is passed through the fragment arguments so it survives recreation through the
        /// parameterless constructor.
        /// </summary>
        public FRoster_OnOrOff(bool isRosterOn)
        {
            var b = new Bundle();
            b.PutBoolean("IsRosterOn", isRosterOn);
            Arguments = b;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                isRosterOn = Arguments.GetBoolean("IsRosterOn");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // When rostering is disabled, the method returns null further down and none of the
            // fields below are created. BindData carries the same guard.
            if (ServerSettings.EnableRosterOnOff)
            {
                // The mode shown is decided by asking the service, not by the isRosterOn argument.
                // True selects the roster-on form.
                bool IsRosterOn = CheckIsRosterOn();
                detailView = RescoHelper.CreateDetailView(Activity);
                label_Title = RescoHelper.AddRosterLabel(Activity, detailView, IsRosterOn ? Resources.GetString(Resource.String.rosteron) : Resources.GetString(Resource.String.rosteroff), bold: true);
                label_Required = RescoHelper.AddRosterLabel(Activity, detailView, Resources.GetString(Resource.String.requiredField) ?? "", false, true);
                label_Required.LabelForeColor = Android.Graphics.Color.Red;
                item_Officer = RescoHelper.AddRosterTextBox(Activity, detailView, "dOfficerName", Resources.GetString(Resource.String.officer) ?? "Officer Name", "", false);
                item_RosterOnTime = RescoHelper.AddRosterTextBox(Activity, detailView, "dRosterOnTime", Resources.GetString(Resource.String.rosteronTime) ?? "Roster On Time", "", false);
                item_Site = RescoHelper.AddRosterTextBox(Activity, detailView, "dSite", Resources.GetString(Resource.String.site) ?? "Site", "", false);
                item_Shift = RescoHelper.AddRosterComboBox(Activity, detailView, "dShift", Resources.GetString(Resource.String.shift) + " *", "ShiftName", "ShiftID", true);
                item_Shift2 = RescoHelper.AddRosterTextBox(Activity, detailView, "dShift2", Resources.GetString(Resource.String.shift) ?? "Shift", "", false, true);
                item_Shift.LabelForeColor = Color.Red;
                item_District = RescoHelper.AddRosterComboBox(Activity, detailView, "dDistrict", Resources.GetString(Resource.String.district) ?? "District", "DistrictName", "DistrictID");
                item_District2 = RescoHelper.AddRosterTextBox(Activity, detailView, "dDistrict2", Resources.GetString(Resource.String.district) ?? "District", "", false);
                item_Callsign = RescoHelper.AddRosterComboBox(Activity, detailView, "dCallsign", Resources.GetString(Resource.String.callsign) + " *", "CallSignName", "CallSignId");
                item_Callsign2 = RescoHelper.AddRosterTextBox(Activity, detailView, "dCallsign2", Resources.GetString(Resource.String.callsign) ?? "Callsign", "", false);
                item_Callsign.LabelForeColor = Color.Red;
                item_RosterOn = RescoHelper.AddRosterButton(Activity, detailView, Resources.GetString(Resource.String.rosteron) ?? "Roster On", "");
                item_RosterOff = RescoHelper.AddRosterButton(Activity, detailView, Resources.GetString(Resource.String.rosteroff) ?? "Roster Off", "");
                item_RosterOn.Clicked += delegate (object sender, EventArgs e)
                {
                    // The button is disabled during the call to block a second submission, and
                    // re-enabled only on failure.
                    item_RosterOn.IsEnabled = false;
                    using (ServiceProvider ctx = new ServiceProvider())
                    {
                        var service = new RosterService(ctx);
                        string missingField = "";
                        // Shift counts as required only while its combo is visible; BindData hides
                        // it when there are no shifts. Callsign is always required. Example: with
                        // neither chosen, the text is "Shift, Callsign", using the localized
                        // strings.
                        if (item_Shift.Visible && ShiftId <= 0)
                        {
                            missingField = Resources.GetString(Resource.String.shift) ?? "Shift";
                        }
                        if (CallsignId <= 0)
                        {
                            if (missingField != "")
                            {
                                missingField += ", ";
                            }
                            missingField += Resources.GetString(Resource.String.callsign) ?? "Callsign";
                        }
                        // The list of missing fields is handed to the service. The service decides
                        // whether to proceed, and its result decides whether the form switches to
                        // roster-off mode.
                        var success = service.RosterOn(this, DistrictId, item_District.Text, CallsignId, item_Callsign.Text, ShiftId, missingField);
                        if (success)
                        {
                            BindData(IsRosterOn: false);
                        }
                        else
                        {
                            item_RosterOn.IsEnabled = true;
                        }
                    }
                };
                item_RosterOff.Clicked += delegate (object sender, EventArgs e)
                {
                    bool success = false;
                    item_RosterOff.IsEnabled = false;
                    using (ServiceProvider ctx = new ServiceProvider())
                    {
                        var service = new RosterService(ctx);
                        success = service.RosterOff(this);
                        // After a successful roster off, the service is asked again. Only when it
                        // now reports roster-on mode does the form switch. Otherwise the
                        // RSTOffFail warning is shown and the button is re-enabled.
                        if (success && CheckIsRosterOn())
                        {
                            BindData(IsRosterOn: true);
                        }
                        else
                        {
                            if (success)
                            {
                                ShowWarning(ZALROBEX.Core.DM.CoreRes.String.RSTOffFail);
                            }
                            item_RosterOff.IsEnabled = true;
                        }
                    }
                };
                item_Shift.Changed += delegate (object sender, EventArgs args)
                {
                    // Clearing the cache makes the CallsignTable getter reload callsigns for the
                    // newly selected shift and district.
                    callsignTable = null;
                    item_Callsign.DataSource = CallsignTable;
                };
                item_District.Changed += delegate (object sender, EventArgs args)
                {
                    callsignTable = null;
                    item_Callsign.DataSource = CallsignTable;
                };
                item_Callsign.Changed += delegate (object sender, EventArgs args)
                {
                    // Looks up the chosen callsign's default shift and district and selects them
                    // where matching rows exist.
                    CallSignDefaultShiftAndDistrict(CallsignId);
                };
                detailView.SetupGroups(new int[] { 2, 2, 7 });
                var l = new LinearLayout(Activity);
                l.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                // 10 density-independent pixels converted to physical pixels. Example: at density
                // 2.0 the padding is 20 pixels on each side.
                var p = (int)(10 * Activity.Resources.DisplayMetrics.Density);
                l.SetPadding(p, p, p, p);
                l.AddView(detailView);
                BindData(IsRosterOn);
                return l;
            }
            return null;
        }

        /// <summary>
        /// Empty override: a back press here does nothing, and the base handler is not called.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        void BindData(bool IsRosterOn)
        {
            if (!ServerSettings.EnableRosterOnOff)
            {
                return;
            }
            item_Officer.Value = UserName;
            item_Site.Value = AppState.SiteName;
            // Roster-on mode shows the editable combos, the required-field note and the roster-on
            // button. It hides the roster-off text boxes, the time and the roster-off button.
            if (IsRosterOn)
            {
                label_Title.Label = Resources.GetString(Resource.String.rosteron);
                var model = new RosterModel();
                item_District.Visible = true;
                item_Callsign.Visible = true;
                item_Shift.Visible = true;
                item_District2.Visible = false;
                item_Callsign2.Visible = false;
                item_Shift2.Visible = false;
                label_Required.Visible = true;
                item_RosterOnTime.Visible = false;
                item_RosterOff.Visible = false;
                item_RosterOn.Visible = true;
                item_RosterOn.IsEnabled = true;
                model.shiftId = -1;
                model.districtId = -1;
                model.callsignId = -1;
                item_Shift.IsEnabled = true;
                item_District.IsEnabled = true;
                item_Callsign.IsEnabled = true;
                // Defaults are chained on the model, whose fields start at -1. The scheduled shift
                // comes first, then the default callsign info if no callsign was found, then the
                // closest shift if no shift was found. Each step overwrites a field only with a
                // positive id.
                model = GetScheduledShift(model);
                if (model.callsignId == -1)
                {
                    model = GetDefaultCallsignInfo(model);
                }
                if (model.shiftId == -1)
                {
                    model = GetClosestShift(model);
                }
                // Each list is bound before its id is set, because the id setters search the list.
                // Shift and district are set before CallsignTable is read, because a callsign list
                // loaded at that point uses the current ShiftId and DistrictId.
                if (ShiftTable != null && ShiftTable.Count > 0)
                {
                    item_Shift.DataSource = ShiftTable;
                    ShiftId = model.shiftId;
                }
                else
                {
                    // With no shifts the combo is hidden, which also removes shift from the
                    // roster-on missing-field check.
                    item_Shift.Visible = false;
                }
                if (DistrictTable != null && DistrictTable.Count > 0)
                {
                    item_District.DataSource = DistrictTable;
                    DistrictId = model.districtId;
                }
                else
                {
                    item_District.IsEnabled = false;
                }
                if (CallsignTable != null && CallsignTable.Count > 0)
                {
                    item_Callsign.DataSource = CallsignTable;
                    CallsignId = model.callsignId;
                }
                else
                {
                    item_Callsign.IsEnabled = false;
                }
            }
            else
            {
                label_Title.Label = Resources.GetString(Resource.String.rosteroff);
                label_Required.Visible = false;
                item_District.Visible = false;
                item_Callsign.Visible = false;
                item_Shift.Visible = false;
                item_District2.Visible = true;
                item_Callsign2.Visible = true;
                item_Shift2.Visible = true;
                item_RosterOnTime.Visible = true;
                item_RosterOff.Visible = true;
                item_RosterOn.Visible = false;
                // Roster-off mode fills the read-only boxes from the current roster record.
                GetRosterInfo();
            }
        }

        public string UserName
        {
            get
            {
                // Built once from the first row of the user table and cached in name: first name
                // and last name joined by a space.
                if (name == null)
                {
                    DataRowView dr = g_InitialInfo.TUser.DefaultView[0];
                    name = (dr["First_Name"] ?? "").ToString() + " " + (dr["Last_Name"] ?? "").ToString();
                }
                return name;
            }
        }

        public int ShiftId
        {
            get
            {
                // -1 means no selection; otherwise the combo's value member, ShiftID, is converted
                // to an int.
                if (item_Shift.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_Shift.Value);
                }
                return -1;
            }
            set
            {
                // A linear search selects the first row whose ShiftID matches. With no match, or
                // no list, the selection is left unchanged.
                for (int i = 0; ShiftTable != null && i < ShiftTable.Count; i++)
                {
                    if (Convert.ToInt32(ShiftTable[i]["ShiftID"]) == value)
                    {
                        item_Shift.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public int DistrictId
        {
            get
            {
                if (item_District.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_District.Value);
                }
                return -1;
            }
            set
            {
                // Same search as ShiftId, over DistrictID; an unmatched id leaves the current
                // selection in place.
                for (int i = 0; DistrictTable != null && i < DistrictTable.Count; i++)
                {
                    if (Convert.ToInt32(DistrictTable[i]["DistrictID"]) == value)
                    {
                        item_District.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public int CallsignId
        {
            get
            {
                if (item_Callsign.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_Callsign.Value);
                }
                return -1;
            }
            set
            {
                // Selects the first callsign row whose id equals the value; otherwise the
                // selection stays as it is.
                for (int i = 0; i < CallsignTable.Count; i++)
                {
                    if (Convert.ToInt32(CallsignTable[i]["CallsignID"]) == value)
                    {
                        item_Callsign.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        DataView ShiftTable
        {
            get
            {
                // Loaded at most once while non-null. A null result from the service is retried on
                // the next read. The not-applicable label string is passed to the service along
                // with the request.
                if (shiftTable == null)
                {
                    using (var ctx = new ServiceProvider())
                    {
                        var service = new RosterService(ctx);
                        shiftTable = service.GetShifts(this, Resources.GetString(Resource.String.notApplicableShortName));
                    }
                }
                return shiftTable != null ? shiftTable : null;
            }
        }

        DataView DistrictTable
        {
            get
            {
                if (districtTable == null)
                {
                    using (var ctx = new ServiceProvider())
                    {
                        var service = new RosterService(ctx);
                        districtTable = service.GetDistricts(this, Resources.GetString(Resource.String.notApplicableDistrict));
                    }
                }
                return districtTable != null ? districtTable : null;
            }
        }

        DataView CallsignTable
        {
            get
            {
                // Loaded for the shift and district selected at the time of the first read, and
                // cached until a shift or district change clears it.
                if (callsignTable == null)
                {
                    using (var ctx = new ServiceProvider())
                    {
                        var service = new RosterService(ctx);
                        callsignTable = service.GetCallSigns(this, ShiftId, DistrictId, Resources.GetString(Resource.String.noCallsign));
                    }
                }
                return callsignTable != null ? callsignTable : null;
            }
            set
            {
                callsignTable = value;
            }
        }

        void GetRosterInfo()
        {
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                rosterInfoTable = service.GetRosterInfo(this);
                // With no roster record, roster off is disabled and the check-in time hidden, so
                // the user cannot roster off.
                if (rosterInfoTable == null)
                {
                    item_RosterOff.IsEnabled = false;
                    item_RosterOnTime.Visible = false;
                }
                else
                {
                    // Only the first row is read; blank district, callsign and shift names are
                    // shown as "N/A".
                    item_Site.Value = Convert.ToString(rosterInfoTable[0]["SiteName"]);
                    item_RosterOff.IsEnabled = true;
                    item_RosterOnTime.Text = Convert.ToString(rosterInfoTable[0]["CheckinTime"]);
                    var districtName = Convert.ToString(rosterInfoTable[0]["DistrictName"]);
                    if (string.IsNullOrEmpty(districtName))
                    {
                        districtName = "N/A";
                    }
                    item_District2.Text = districtName;
                    var callsignName = Convert.ToString(rosterInfoTable[0]["CallsignName"]);
                    if (string.IsNullOrEmpty(callsignName))
                    {
                        callsignName = "N/A";
                    }
                    item_Callsign2.Text = callsignName;
                    // Defaults to true: any exception while reading or converting hasShift leaves
                    // the shift line shown.
                    var hasShift = true;
                    try
                    {
                        hasShift = Convert.ToBoolean(rosterInfoTable[0]["hasShift"]);
                    }
                    catch (Exception e) { }
                    if (!hasShift)
                    {
                        item_Shift2.Visible = false;
                    }
                    else
                    {
                        var shiftName = Convert.ToString(rosterInfoTable[0]["ShiftName"]);
                        if (string.IsNullOrEmpty(shiftName))
                        {
                            shiftName = "N/A";
                        }
                        item_Shift2.Text = shiftName;
                    }
                }
            }
        }

        /// <summary>
        /// Working ids for the default choice; -1 marks a value not yet found.
        /// </summary>
        class RosterModel
        {
            public int shiftId { get; set; }
            public int districtId { get; set; }
            public int callsignId { get; set; }
        }

        RosterModel GetScheduledShift(RosterModel model)
        {
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                var scheduledShifts = service.GetScheduledShifts(this);
                if (scheduledShifts != null)
                {
                    // Only the first scheduled row is used, and nothing changes unless its
                    // Shift_ID is positive. A scheduled shift locks the shift combo.
                    int shift_Id = Convert.ToInt32(scheduledShifts[0]["Shift_ID"]);
                    if (shift_Id > 0)
                    {
                        model.shiftId = shift_Id;
                        item_Shift.IsEnabled = false;
                        var districtObject = scheduledShifts[0]["District"];
                        var callsigntemp = scheduledShifts[0]["Callsign"];
                        // A DBNull callsign becomes -1. Any other value, even 0, is stored in the
                        // model below. BindData then skips the default-callsign step, because that
                        // value is not -1.
                        var callsignId = callsigntemp != DBNull.Value ? Convert.ToInt32(callsigntemp) : -1;
                        if (districtObject != DBNull.Value)
                        {
                            var districtId = Convert.ToInt32(scheduledShifts[0]["District"]);
                            if (districtId > 0)
                            {
                                model.districtId = districtId;
                                item_District.IsEnabled = false;
                                /*in an odd case, someone could have a district assigned but a -1 for callsignId 
                                 * needed to include this so that the user does not have to manually input the callsign in the case where it was somehow null
                                 */
                                if (callsignId > 0)
                                {
                                    // The callsign is locked only when both the district and the
                                    // callsign are positive. Example: district 3 with callsign 12
                                    // locks all three combos. With a null district, only the shift
                                    // is locked, although callsign 12 is still preselected.
                                    item_Callsign.IsEnabled = false;
                                }
                            }
                        }
                        model.callsignId = callsignId;
                    }
                }
            }
            return model;
        }

        RosterModel GetDefaultCallsignInfo(RosterModel model)
        {
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                // Queried with the ids found so far. Each positive column then overwrites the
                // model, including a shift or district taken from the schedule.
                var defaultCallsignInfo = service.GetDefaultCallsignInfo(this, model.shiftId, model.districtId);
                if (defaultCallsignInfo != null)
                {
                    int scallsignId = (defaultCallsignInfo[0]["CallSignId"] == DBNull.Value) ? -1 : Convert.ToInt32(defaultCallsignInfo[0]["CallSignId"]);
                    if (scallsignId > 0)
                    {
                        model.callsignId = scallsignId;
                    }
                    int sdistrictId = (defaultCallsignInfo[0]["DistrictId"] != DBNull.Value) ? Convert.ToInt32(defaultCallsignInfo[0]["DistrictId"]) : -1;
                    if (sdistrictId > 0)
                    {
                        model.districtId = sdistrictId;
                    }
                    int sshiftId = (defaultCallsignInfo[0]["ShiftId"] != DBNull.Value) ? Convert.ToInt32(defaultCallsignInfo[0]["ShiftId"]) : -1;
                    if (sshiftId > 0)
                    {
                        model.shiftId = sshiftId;
                    }
                }
            }
            return model;
        }

        RosterModel GetClosestShift(RosterModel model)
        {
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                var defaultShift = service.GetClosestShift(this);
                if (defaultShift != null)
                {
                    // Reached only when no shift has been found yet. A null or non-positive
                    // SHIFT_ID leaves -1, so no shift is preselected.
                    int sShiftId = (defaultShift[0]["SHIFT_ID"] != DBNull.Value) ? Convert.ToInt32(defaultShift[0]["SHIFT_ID"]) : -1;
                    if (sShiftId > 0)
                    {
                        model.shiftId = sShiftId;
                    }
                }
            }
            return model;
        }

        void CallSignDefaultShiftAndDistrict(int callsignId)
        {
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                // Called with -1 when no callsign is selected. The results go through the id
                // setters, so they apply only where the bound lists contain the ids.
                var defaultShiftAndDistrict = service.CallSignDefaultShiftAndDistrict(this, callsignId);
                if (defaultShiftAndDistrict != null)
                {
                    int shiftId = (defaultShiftAndDistrict[0]["ShiftId"] != DBNull.Value) ? Convert.ToInt32(defaultShiftAndDistrict[0]["ShiftId"]) : -1;
                    if (shiftId > 0)
                    {
                        ShiftId = shiftId;
                    }
                    int districtId = (defaultShiftAndDistrict[0]["DistrictId"] != DBNull.Value) ? Convert.ToInt32(defaultShiftAndDistrict[0]["DistrictId"]) : -1;
                    if (districtId > 0)
                    {
                        DistrictId = districtId;
                    }
                }
            }
        }

        bool CheckIsRosterOn()
        {
            // A new service provider is created per check and disposed once the answer is
            // returned.
            using (var ctx = new ServiceProvider())
            {
                var service = new RosterService(ctx);
                return service.IsRosterOn(this);
            }
        }
    }
}

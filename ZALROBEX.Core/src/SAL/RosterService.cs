/*
 * Wraps the remote roster calls for the logged-in user: putting a callsign on and off duty,
 * checking roster status, and loading the shift, district and callsign lists used to pick one.
 * User and site IDs come from Global.AppState, and the stored ServerSettings.UserPassword is sent
 * on every call with no server-version check. Outcomes are reported through IContext warnings and
 * turned into bool or DataView results; the list getters return the first table's DefaultView, or
 * null when the reply is missing or empty. The shift, district and callsign getters also prepend a
 * placeholder row with ID -1 carrying the caller's label.
 */
using System;
using System.Data;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;

namespace ZALROBEX.Core.SAL
{
    public class RosterService
    {
        ServiceProvider sp;

        public RosterService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// Returns true only when the server replies "Successful"; each failure path shows exactly
        /// one warning to the user before returning false.
        /// </summary>
        public bool RosterOn(IContext context, int districtId, string districtName, int callsign, string callsignName, int shiftId, string error)
        {
            try
            {
                // A non-empty error string from the caller short-circuits the call: it is shown as
                // a GenericInfo warning and the server is never contacted.
                if (error != "")
                {
                    context.ShowWarning(Constants.GenericInfo, error);
                    return false;
                }

                String result = sp.Service.RosterOn(Global.AppState.UserId, Global.AppState.SiteId, districtId, districtName, callsign, callsignName, shiftId, DeviceInfo.DeviceID, DeviceInfo.IPAddress, Global.AppState.UserName, ServerSettings.UserPassword);
                // The server answers with a status string rather than a bool; only the exact,
                // case-sensitive text "Successful" counts as success, and every other reply is
                // logged before being mapped to a warning.
                if (result != "Successful")
                {
                    context.LogDebug(result);
                    context.LogException(result, "RosterService.RosterOn");

                    // Three known replies get their own warning, with the callsign name filled
                    // into the unavailable-callsign message; any other text falls to
                    // UnableCallsignActivate.
                    if (result == "Unavailable Callsign")
                    {
                        context.ShowWarning(Constants.UnavailableCallsign, callsignName);
                    }
                    else if (result == "Already Roster")
                    {
                        context.ShowWarning(Constants.AlreadyRoster);
                    }
                    else if (result == "Repeated Roster")
                    {
                        context.ShowWarning(Constants.RepeatedRoster);
                    }
                    else
                    {
                        context.ShowWarning(Constants.UnableCallsignActivate);
                    }
                    return false;
                }

                return true;
            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.RosterOn");
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
        }

        /// <summary>
        /// A reply with at least one table means sign-off was refused. Its rows list what is still
        /// open for the officer, and false is returned. Only a null DataSet, one with no tables or
        /// one whose first table has no rows counts as success.
        /// </summary>
        public bool RosterOff(IContext context)
        {
            try
            {
                DataSet result = sp.Service.RosterOff(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                // For example, a reply whose first table holds two rows leads to a warning listing
                // both cases and a false result, while a reply with one empty table returns true.
                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {
                    DataView dv = result.Tables[0].DefaultView;

                    // Officer ID and callsign are read only from the first row; the ID is wrapped
                    // as " (ID)" so it can follow the user name in the message, and either becomes
                    // an empty string when the column holds DBNull.
                    string empId = (dv[0]["OfficerID"] != DBNull.Value) ? " (" + Convert.ToString(dv[0]["OfficerID"]) + ")" : "";
                    string callsign = (dv[0]["Callsign"] != DBNull.Value) ? Convert.ToString(dv[0]["Callsign"]) : "";
                    string cases = "";

                    // Builds a comma-separated list of DISPLAY_ID values ending in a period: rows
                    // A, B, C give "A, B, C. ". Rows with a DBNull DISPLAY_ID add nothing.
                    for (int i = 0; i < dv.Count; i++)
                    {
                        if (dv[i]["DISPLAY_ID"] != DBNull.Value)
                        {
                            cases += Convert.ToString(dv[i]["DISPLAY_ID"]);
                            cases += (i + 1 < dv.Count) ? ", " : ". ";
                        }
                    }

                    // The message gets four arguments in order: user name, bracketed officer ID,
                    // callsign and the case list.
                    context.ShowWarning(Constants.AlreadyRollCall_RosterOFF, Global.AppState.UserName, empId, callsign, cases);

                    return false;
                }
                return true;
            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.RosterOff");
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
        }

        public DataView GetShifts(IContext context, string shiftLabel)
        {
            try
            {
                DataSet result = sp.Service.ShiftDropDown(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                // A missing DataSet, no tables or zero rows all yield null, so the placeholder row
                // is only added to a list that has at least one real shift.
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                // The returned DataView is the first table's DefaultView, so the row inserted into
                // its table below appears in the view too.
                DataView dv = result.Tables[0].DefaultView;
                //Create default row for shift name
                DataRow defaultDistrictRow = dv.Table.NewRow();
                defaultDistrictRow["ShiftName"] = shiftLabel;
                defaultDistrictRow["ShiftID"] = -1;
                // Inserting at position 0 puts the placeholder first: a reply with 3 shifts
                // returns 4 rows, the first with ShiftID -1 and the caller's label.
                dv.Table.Rows.InsertAt(defaultDistrictRow, 0);
                return dv;
            }
            catch (Exception exception)
            {
                // These getters have a single catch, so network errors are logged in full through
                // LogException and shown as NetworkFail, unlike the WebException handling in
                // RosterOn and RosterOff.
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetShifts");
                context.ShowWarning(Constants.NetworkFail);
                return null;

            }
        }

        public DataView GetDistricts(IContext context, string districtLabel)
        {
            try
            {
                DataSet result = sp.Service.DistrictDropDown(Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                DataView dv = result.Tables[0].DefaultView;
                //Create default row for district name
                DataRow defaultDistrictRow = dv.Table.NewRow();
                // Same placeholder scheme as GetShifts, with DistrictName set to the label and
                // DistrictID to -1.
                defaultDistrictRow["DistrictName"] = districtLabel;
                defaultDistrictRow["DistrictID"] = -1;
                dv.Table.Rows.InsertAt(defaultDistrictRow, 0);
                return dv;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetDistricts");
                context.ShowWarning(Constants.NetworkFail);
                return null;

            }
        }

        public DataView GetCallSigns(IContext context, int shiftId, int districtId, string callsignLabel)
        {
            try
            {
                // District and shift are passed to the service in the order districtId, shiftId,
                // the reverse of this method's parameters.
                DataSet result = sp.Service.CallSignDropDown(Global.AppState.UserId, Global.AppState.SiteId, districtId, shiftId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                DataView dv = result.Tables[0].DefaultView;

                //Create default row for callsign name
                DataRow defaultCallsignRow = dv.Table.NewRow();
                // The placeholder uses the column names CallSignName and CallSignId; if the
                // reply's table lacks either, the assignment throws and the method returns null
                // after the NetworkFail warning.
                defaultCallsignRow["CallSignName"] = callsignLabel;
                defaultCallsignRow["CallSignId"] = -1;
                dv.Table.Rows.InsertAt(defaultCallsignRow, 0);

                return dv;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetCallSigns");
                context.ShowWarning(Constants.NetworkFail);
                return null;

            }
        }

        public DataView GetRosterInfo(IContext context)
        {
            try
            {
                DataSet result = sp.Service.GetRosterInfo(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    // Unlike the other getters, an empty reply here is reported to the user with
                    // RosterStatusNotFound rather than returned as null silently.
                    context.ShowWarning(Constants.RosterStatusNotFound);
                    return null;
                }
                return result.Tables[0].DefaultView;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetRosterInfo");
                context.ShowWarning(Constants.NetworkFail);
                return null;

            }
        }

        public Boolean IsRosterOn(IContext context)
        {
            // Starts as true, so when the call throws the method still reports the roster as on;
            // only a completed call can return false.
            Boolean result = true;
            try
            {
                result = sp.Service.IsRosterOn(Global.AppState.UserId, Global.AppState.UserName, ServerSettings.UserPassword);

            }
            catch (Exception exception)
            {
                // The context is null-checked only here, so this method can be called without one
                // and then logs and warns nothing.
                if (context != null)
                {
                    context.LogDebug(exception.ToString());
                    context.LogException(exception, "RosterService.IsRosterOn");
                    context.ShowWarning(Constants.NetworkFail);
                }
            }
            return result;
        }

        public DataView GetScheduledShifts(IContext context)
        {
            try
            {
                // Returns the first table's view as sent, with no placeholder row; an empty reply
                // gives null without a warning.
                DataSet result = sp.Service.GetScheduledShift(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return result.Tables[0].DefaultView;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetScheduledShift");
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
        }

        public DataView GetDefaultCallsignInfo(IContext context, int shiftId, int districtId)
        {
            try
            {
                // Passes districtId before shiftId, as in GetCallSigns; the result is the raw
                // first-table view with no placeholder.
                DataSet result = sp.Service.OfficerDefaultCallSign(Global.AppState.UserId, Global.AppState.SiteId, districtId, shiftId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return result.Tables[0].DefaultView;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetDefaultCallsignInfo");
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
        }

        public DataView GetClosestShift(IContext context)
        {
            try
            {
                DataSet result = sp.Service.GetClosestShift(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return result.Tables[0].DefaultView;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.GetClosestShift");
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
        }

        public DataView CallSignDefaultShiftAndDistrict(IContext context, int callSignId)
        {
            try
            {
                // Only the callsign ID and credentials are sent here; user and site IDs are not
                // part of this lookup.
                DataSet result = sp.Service.CallSignDefaultShiftAndDistrict(callSignId, Global.AppState.UserName, ServerSettings.UserPassword);
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return result.Tables[0].DefaultView;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "RosterService.CallSignDefaultShiftAndDistrict");
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
        }
    }
}

using System;

namespace ZALROBEX.Core.DM
{
	/// <summary>
	/// Application context. It exposes the UI functions that the Core library can access.
	/// </summary>
	public interface IContext
	{
		#region Resource
		/// <summary>
		/// coreResId is a Core resource ID. args fill the format placeholders of the resource text.
		/// </summary>
		string GetResourceString(int coreResId, params object[] args);
		#endregion

		#region Logs and errors (exceptions, messages, errors)

		/// <summary>
		/// Log error to file.
		/// </summary>
		/// <param name="ex">Exception in Core library</param>
		/// <param name="source">Source of the error</param>
		void LogException(Exception ex, string source);
		/// <summary>
		/// For errors that have no exception object.
		/// </summary>
		void LogException(string error, string source);

		/// <summary>
		/// To show messages, warnings and errors to user in UI
		/// </summary>
		/// <param name="message">Message text</param>
		/// <param name="args">Formating arguments</param>
		void ShowMessage(string message, params object[] args);
		void ShowMessage(string message, Action action, params object[] args);
		void ShowWarning(string message, params object[] args);
		/// <summary>
		/// Warning text comes from a Core resource, formatted with args as in GetResourceString.
		/// </summary>
		void ShowWarning(int coreResId, params object[] args);

		void ShowError(string error, params object[] args);

        /// <summary>
        /// Write to the debug console log
        /// </summary>
        /// <param name="text"></param>
        void LogDebug(string text);
        /// <summary>
        /// Formats text with args before writing it.
        /// </summary>
        void LogDebug(string format, params object[] args);
        #endregion
    }
}

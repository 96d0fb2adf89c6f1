using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	public enum InfoFormButtons
	{
		YesNo = 0,
		OK = 1,
		/// <summary>
		/// Ok has the same value as OK, so both give MessageBoxButtons.OK.
		/// </summary>
		Ok = 1,
	}

	public enum ReportButtons
	{
		OK = 0,
	}

	public enum ReportIcon
	{
		Error = 0,
		Exclamation = 1,
		Information = 2,
		Question = 3,
		Stop = 4,
	}

	/// <summary>
	/// Error and information boxes of the application; errors also go to the trace log.
	/// </summary>
	public static class CReports
	{
		private static string Caption
		{
			// Read on each call, so the caption follows the current product name.
			get { return GeneralProperties.Instance.ProductName; }
		}

		#region Errors

		public static void ReportError(Exception e)
		{
			ReportError(null, null, e);
		}

		public static void ReportError(object sender, Exception e)
		{
			ReportError(sender, null, e);
		}

		/// <summary>
		/// The category is passed on in the sender's place; neither of them is shown in the box.
		/// </summary>
		public static void ReportError(string message, Exception e, string category)
		{
			ReportError(category, message, e);
		}

		public static void ReportError(object sender, string message, Exception e)
		{
			// Traced before the box is shown, so the log has the exception while the modal box
			// blocks.
			Trace.WriteLine(e);
			// e must not be null. Its message is always shown, on its own line after the given
			// message.
			string text = message == null ? e.Message : message + Environment.NewLine + e.Message;
			MessageBox.Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion

		#region Information

		public static void ReportInfo(string message)
		{
			ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static DialogResult ReportInfo(string message, MessageBoxButtons buttons)
		{
			return ReportInfo(message, buttons, MessageBoxIcon.Information);
		}

		public static DialogResult ReportInfo(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(message, Caption, buttons, icon);
		}

		public static DialogResult ReportInfoEx(string message, InfoFormButtons buttons, ReportIcon icon)
		{
			// Any value other than YesNo gives a single OK button.
			return ReportInfo(message, buttons == InfoFormButtons.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, ToMessageBoxIcon(icon));
		}

		public static void UniReport(string message)
		{
			ReportInfo(message);
		}

		public static void UniReport(string message, ReportIcon icon)
		{
			ReportInfo(message, MessageBoxButtons.OK, ToMessageBoxIcon(icon));
		}

		public static void UniReport(string message, string details)
		{
			ReportInfo(message + Environment.NewLine + Environment.NewLine + details);
		}

		public static void UniReport(string caption, string message, string details, ReportButtons buttons, ReportIcon icon)
		{
			// The given caption replaces the product name; the details follow after a blank line.
			MessageBox.Show(message + Environment.NewLine + Environment.NewLine + details, caption, MessageBoxButtons.OK, ToMessageBoxIcon(icon));
		}

		private static MessageBoxIcon ToMessageBoxIcon(ReportIcon icon)
		{
			switch (icon)
			{
				case ReportIcon.Error: return MessageBoxIcon.Error;
				case ReportIcon.Exclamation: return MessageBoxIcon.Exclamation;
				case ReportIcon.Question: return MessageBoxIcon.Question;
				case ReportIcon.Stop: return MessageBoxIcon.Stop;
				// Information and any unlisted value show the information icon.
				default: return MessageBoxIcon.Information;
			}
		}

		#endregion
	}
}

namespace ELDENIA.ADK.UI.Diagnostics
{
	using System;
	using ELDENIA.ADK.UI.Logging;

	/// <summary>
	/// Identifies the current service type of active services
	/// </summary>
	public enum ServiceType
	{
		/// <summary>
		/// Primary is 0, so a ServiceType field left unassigned reads as Primary.
		/// </summary>
		Primary=0,
		Secondary=1
	}

	/// <summary>
	/// Describes a diagnostic service and its state.
	/// </summary>
	public interface IDiagnosticService
	{
		ILogManager LogManager
		{
			get;
		}

		bool IsActive
		{
			get;
		}

		ServiceType ServiceType
		{
			get;
		}

		int Priority
		{
			get;
		}

		bool IsInitialized
		{
			get;
		}

		bool Initialize();
		Exception GetError();
	}
}

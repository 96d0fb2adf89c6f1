using System;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Implementers raise DriverStop when they stop; InitializationDriver raises it on Dispose.
	/// </summary>
	public interface IManagerDriver
	{
		void ReceiveManagerInfo(CServiceManager.ManagerInfo info);
		event EventHandler DriverStop;
	}
}

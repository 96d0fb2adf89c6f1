
namespace ELDENIA.ADK.UI.Data
{
	public interface IDataDisposable
	{
		/// <summary>
		/// Only reports a state; the interface declares no way to dispose.
		/// </summary>
		bool IsDisposed { get; }
	}
}

/*
 * Declares a read-only property through which an implementer exposes its own non-generic
 * IComparer.
 */
namespace ELDENIA.ADK.UI.BusinessClasses
{
	using System.Collections;

	public interface IBCComparable
	{
		IComparer Comparer
		{
			get;
		}
	}
}

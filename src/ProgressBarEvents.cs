/*
 * Defines three explicitly numbered prompt outcomes and a callback signature that receives a
 * CProgress instance.
 */
namespace ELDENIA.ADK.UI
{
	public enum PromptResult
	{
		Save = 0,
		Discard = 1,
		Cancel = 2,
	}

	// ProgressBar

	public delegate void ProgressCallback( CProgress progressBar);
}

namespace ELDENIA.ADK.UI.BusinessClasses
{
	using System;

	/// <summary>
	/// BusinessClasses are status driven and provide status in an open ended manner.
	///		Status is categorized and variably supported.
	///		Bitwise assignments are used to gather status types into a coallating group that can be used
	///		when requesting status.
	///		For example: if you wish to get all types of status, you can combine 4+2+1 to get all status returned.
	/// </summary>
	[Flags]
	public enum BusinessClassStatus
	{
		/// <summary>
		/// Valid is zero and holds no bits, so HasFlag(Valid) is always true; test for Valid by
		/// equality.
		/// </summary>
		Valid					=0,
		InvalidDataReference	=1,
		InvalidDocumentReference=2,
		InvalidIdentity			=4,
		RuntimeError			=8
	}
}

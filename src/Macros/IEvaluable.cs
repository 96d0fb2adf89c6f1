namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	///	<para>This interface is used to specify those objects that can be evaluated as macros.</para>
	///	<para>Classes that need to be executed should inherit this interface and define the definition of "execute" method as the execution of the class.</para>
	/// </summary>
	public interface IEvaluable
	{
		///<value>property ReturnValue</value>
		///<summary>ReturnValue can be used for method calls in return expressions. </summary>
		///<remarks>Not all macro types will allow a ReturnValue.  Those macros that do not support a return value will ignore entries.<br/>
		///<para>Macros that do support a return value will return a value if evaluated as part of the return expression</para>
		///</remarks>
		///<exception name="none">no exceptions reported.</exception>
		string ReturnValue
		{
			get;
			// The value is always a string, whatever the macro produces, so callers convert it
			// themselves.
			set;
		}
	}
}

/*
 * Wraps Type.InvokeMember to read a public instance property, call a public instance method, or do
 * whichever one matches a name. ExpressionHelper uses the combined form, with null arguments, to
 * walk each dotted segment of an expression term.
 */
using System.Reflection;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	internal class MenuReflectionHelper
	{
		public static object GetProperty(object Obj, string PropName, object[] Args)
		{
			object val = Obj.GetType().InvokeMember(PropName, 
				BindingFlags.GetProperty|BindingFlags.Public|BindingFlags.Instance, 
				null, Obj, Args);
			return val;
		}

		public static object InvokeMethod(object Obj, string MethodName, object[] Args)
		{
			object val = Obj.GetType().InvokeMember(MethodName, 
				BindingFlags.InvokeMethod|BindingFlags.Public|BindingFlags.Instance, 
				null, Obj, Args);
			return val;
		}

		public static object InvokeMethodOrGetProperty(object Obj, string MethodPropertyName, object[] Args)
		{
			object val = Obj.GetType().InvokeMember(MethodPropertyName,
				BindingFlags.GetProperty|BindingFlags.InvokeMethod|BindingFlags.Public|BindingFlags.Instance, 
				null, Obj, Args);
			return val;
		}
	}
}

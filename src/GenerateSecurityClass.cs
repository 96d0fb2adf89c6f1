using System;
using System.Reflection.Emit;

namespace ELDENIA.ADK.UI
{
	public class GenerateSecurityClass
	{
		public static void SecurityClass()
		{
			// The helper builds a dynamic assembly that can be saved to disk
			TypeBuilderHelper typeBuilder = new TypeBuilderHelper("sracka");

			// The type session represents one type that we can create at runtime
			// As a parameter optionally a name can be passed
			TypeSession typeSession = typeBuilder.GetTypeSession();

			// Public default constructor for the type
			typeSession.GenerateCtor();

			// Empty method with a generated name
			ILGenerator il = typeSession.GenerateFunction();
			// A lone ret is a complete body only for a method that returns nothing, and every
			// generated method needs a body before the type is created.
			il.Emit(OpCodes.Ret);
			
			// The string argument is never read.
			il = typeSession.GenerateFunction("abc", new Type[]{typeof(string)});
			il.Emit(OpCodes.Ret);

			Type t = typeSession.CreateType();

			// Finished building the type, save the assembly
			typeBuilder.SaveAssembly();
		}
	}
}

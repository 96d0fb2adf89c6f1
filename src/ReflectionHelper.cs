using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Finds assemblies and types by name and creates instances through reflection.
	/// </summary>
	public static class ReflectionHelper
	{
		/// <summary>
		/// Finds a type by its full name in the loaded assemblies; null if none has it.
		/// </summary>
		public static Type GetTypeFromAssembly(string typeFullName)
		{
			// Type.GetType without an assembly name searches only the calling assembly and
			// mscorlib, so every loaded assembly is tried next.
			return Type.GetType(typeFullName)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeFullName)).FirstOrDefault(t => t != null);
		}

		/// <summary>
		/// With no assembly name, the loaded assemblies are searched and the result may be null.
		/// Otherwise, a type missing from the assembly throws.
		/// </summary>
		public static Type GetTypeFromAssembly(string assemblyName, string typeName)
		{
			if (String.IsNullOrEmpty(assemblyName))
				return GetTypeFromAssembly(typeName);
			return ProbeAssembly(assemblyName).GetType(typeName, true);
		}

		/// <summary>
		/// Creates an instance through the constructor that fits the arguments, public or not.
		/// </summary>
		public static object CreateInstance(Type type, object[] args)
		{
			return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
		}

		/// <summary>
		/// Finds an assembly by name (simple, full or file name): loaded, else beside the program.
		/// </summary>
		public static Assembly ProbeAssembly(string assemblyName)
		{
			// Drops the extension so that "X.dll" matches an assembly loaded under the simple name
			// "X".
			string name = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || assemblyName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
				? Path.GetFileNameWithoutExtension(assemblyName) : assemblyName;
			Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == name || a.GetName().Name == name);
			if (loaded != null)
				return loaded;
			// AssemblyName reduces a full name such as "X, Version=..." to "X", which is the file
			// name probed.
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(name).Name + ".dll");
			// Only the program's base directory is probed for a file. Otherwise the loader's own
			// rules decide, and it throws if nothing is found.
			return File.Exists(file) ? Assembly.LoadFrom(file) : Assembly.Load(name);
		}

		public static bool ImplementsInterface(Type type, string interfaceFullName)
		{
			// Compares full names only, so a same-named interface from another assembly also
			// counts.
			return type.GetInterfaces().Any(i => i.FullName == interfaceFullName);
		}

		public static bool InheritsClass(Type type, Type baseType)
		{
			// False when type equals baseType, and false for interfaces.
			return type.IsSubclassOf(baseType);
		}

		public static object GetFieldValue(string fieldName, object instance, Type declaringType)
		{
			// For non-public fields, only declaringType itself is searched. Pass null as instance
			// for a static field.
			return declaringType.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(instance);
		}
	}
}

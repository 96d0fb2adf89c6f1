/*
 * Wraps System.Reflection.Emit for building types at run time. TypeBuilderHelper defines one
 * dynamic assembly with a single module, and each TypeSession defines one public type in that
 * module and adds constructors, methods and properties to it. PropertySession defines a property
 * with its accessor methods, and MethodSession wraps a method builder. Callers fill in IL through
 * the returned ILGenerator or builders, then call CreateType, and call SaveAssembly only when the
 * helper was created with a file name. Where no name is given, an eight-character name comes from
 * the owning object's own generator, so names are unique only within that object.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace ELDENIA.ADK.UI
{
	public class TypeBuilderHelper
	{
		protected AssemblyName m_assemblyName;
		protected AssemblyBuilder m_assembly;
		protected ModuleBuilder m_module;
		protected TypeBuilder m_type;
		private NameGeneratorNamespace m_gen;
		
		public TypeBuilderHelper()
		{
			// Name built from type name, hash code and current ticks; the assembly is Run-only and
			// cannot be saved.
			ConstructTypeBulderHelper(GetType().Name + "_" + GetHashCode().ToString() + "_" + DateTime.Now.Ticks.ToString(), AssemblyBuilderAccess.Run);
        }

		public TypeBuilderHelper(string assemblyFileName)
		{
			ConstructTypeBulderHelper(assemblyFileName, AssemblyBuilderAccess.RunAndSave);
		}
		
		protected void ConstructTypeBulderHelper(string assemblyName, AssemblyBuilderAccess access)
		{
			m_gen = new NameGeneratorNamespace();
			m_assemblyName = new AssemblyName();
			m_assemblyName.Name = assemblyName;

			// Defined in the current AppDomain, so the generated types live for the rest of the
			// process.
			m_assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(m_assemblyName, access);
			switch(access)
			{
				case AssemblyBuilderAccess.RunAndSave:
					// The module's file is "<name>.dll", the same file name SaveAssembly writes.
					m_module = m_assembly.DefineDynamicModule(m_assemblyName.Name, m_assemblyName.Name + ".dll");
					break ;
				case AssemblyBuilderAccess.Run :
					m_module = m_assembly.DefineDynamicModule(m_assemblyName.Name);
					break;
			}
		}

        public AssemblyBuilder ABuilder
        {
            get
            {
                return m_assembly;
            }
        }
		
        public ModuleBuilder MBuilder
		{
			get
			{	
				return m_module;
			}
		}

		public TypeSession GetTypeSession(Type baseType, string newTypeName)
		{
			return new TypeSession(m_module, baseType, newTypeName);
		}

		public TypeSession GetTypeSession(string newTypeName)
		{
			return new TypeSession(m_module, typeof(object), newTypeName);
		}

		public TypeSession GetTypeSession()
		{
			// The name is unique only among names produced by this helper.
			return new TypeSession(m_module, typeof(object), m_gen.GenerateUniqueName(8));
		}

		public void SaveAssembly ()
		{
			// Works only for the RunAndSave assembly; saving a Run-only assembly throws.
			m_assembly.Save(m_assemblyName.Name + ".dll");
		}
		
	}

	public class TypeSession
	{
		#region Fields
		protected ModuleBuilder m_module;
		protected TypeBuilder m_type;
        protected Type m_baseType;
        private NameGeneratorNamespace m_gen;
        #endregion

        public TypeSession(ModuleBuilder module, Type baseType, Type[] interfaces, string newTypeName)
        {
            m_gen = new NameGeneratorNamespace(); 
            m_module = module;
			m_baseType = baseType;
			// Public type; its name must not clash with another type already defined in the
			// module.
			m_type = m_module.DefineType(newTypeName, TypeAttributes.Public, baseType, interfaces);
        }

        public TypeSession(ModuleBuilder module, Type baseType, string newTypeName)
        {
            m_gen = new NameGeneratorNamespace(); 
            m_module = module;
			m_baseType = baseType;
			m_type = m_module.DefineType(newTypeName, TypeAttributes.Public, baseType);
        }

        public TypeBuilder Builder
		{
			get
			{
				return m_type;
			}
		}

		public Type CreateType()
		{
			// Completes the type; members must all be defined before this call.
			return m_type.CreateType();
		}

		public void GenerateCtor(Type [] ctorParams)
		{
			ConstructorBuilder ctorBuilder = m_type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, ctorParams);
			ILGenerator il = ctorBuilder.GetILGenerator();
			
			// Push "this" on the stack
			il.Emit(OpCodes.Ldarg_0);
			
			// Push constuctor parameters on the stack
			for (int i = 0; i < ctorParams.Length; i++)
			{
				// Argument 0 is this, so constructor parameter i is loaded from slot i + 1.
				il.Emit(OpCodes.Ldarg, (short)(i + 1));
			}

			// Finds a base constructor with exactly the same parameter types. If none exists this
			// yields null, and the Emit below throws.
			ConstructorInfo ctorInfo = m_baseType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
				null, ctorParams, null);

			il.Emit(OpCodes.Call, ctorInfo);
			il.Emit(OpCodes.Ret);
		}

		public void GenerateCtor()
		{
			// The default constructor only calls the base type's parameterless constructor.
			m_type.DefineDefaultConstructor(MethodAttributes.Public);
		}

		
        public ILGenerator GenerateFunction(string name, Type[] fncParams, Type returnType)
		{
			// FamANDAssem (2) | Family (4) gives 6, the Public access value, and VtableLayoutMask
			// has the same value as NewSlot. The method therefore comes out public, final and
			// hide-by-signature.
			MethodBuilder builder = m_type.DefineMethod(name, 
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final
                | MethodAttributes.HideBySig | MethodAttributes.VtableLayoutMask, returnType, fncParams);

			return builder.GetILGenerator();
		}

		public ILGenerator GenerateFunction(string name, Type[] fncParams)
		{
			// A null return type defines a void method.
			return GenerateFunction(name, fncParams, null);
		}

		public ILGenerator GenerateFunction(string name, Type returnType)
		{
			return GenerateFunction(name, null, returnType);
		}

		public ILGenerator GenerateFunction(string name)
		{
			return GenerateFunction(name, null, null);
		}

	    public ILGenerator GenerateFunction()
		{
			// Defines a parameterless void method with an eight-character generated name.
			return GenerateFunction(m_gen.GenerateUniqueName(8));
		}

		public PropertySession GetPropertySession(string propName, Type returnType, Type[] parameterTypes, Property propType)
		{
			return new PropertySession(m_type, propName, returnType, parameterTypes, propType);
		}

		public PropertySession GetPropertySession(string propName, Type returnType, Property propType)
		{
			return new PropertySession(m_type, propName, returnType, null, propType);
		}

		public PropertySession GetPropertySession(Type returnType, Property propType)
		{
			return new PropertySession(m_type, m_gen.GenerateUniqueName(8), returnType, null, propType);
		}
    }

	/// <summary>
	/// Class that encapsulates some common DynamicTypeBuilder methods.
	/// </summary>
	public class MethodSession
	{
		private TypeBuilder m_type;
		private MethodBuilder m_method;

		/// <summary>
		/// Uses the same attribute set as TypeSession.GenerateFunction, giving a public final
		/// method.
		/// </summary>
		public MethodSession(TypeBuilder type, string Name, Type returnType, Type[] parameterTypes)
		{
			m_type = type;
			m_method = m_type.DefineMethod(Name, 
				MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final
				| MethodAttributes.HideBySig | MethodAttributes.VtableLayoutMask,
				returnType, parameterTypes);
		}

		protected MethodSession()
		{
		}
		
		/// <summary>
		/// Wraps a method that was already defined instead of defining a new one.
		/// </summary>
		public static MethodSession FromBuilder(TypeBuilder type, MethodBuilder method)
		{
			MethodSession sess = new MethodSession();
			sess.m_type = type;
			sess.m_method = method;
			return sess;
		}

		public MethodBuilder Builder
		{
			get
			{
				return m_method;
			}
		}

	}

    public class PropertySession
	{
		private TypeBuilder m_type;
		private PropertyBuilder m_property;
		private MethodBuilder m_getMethod;
		private MethodBuilder m_setMethod;

        public PropertySession(TypeBuilder type, string propName, Type returnType, Type[] parameterTypes, Property propType)
        {
            m_type = type;
			m_property = m_type.DefineProperty(propName, PropertyAttributes.None, returnType, parameterTypes);
            // Any other propType defines the property with no accessors.
            switch(propType)
			{
				case Property.Get:
					DefineGetMethod(propName, returnType, parameterTypes);
					break;
				case Property.Set:
					DefineSetMethod(propName, returnType, parameterTypes);
					break;
				case Property.GetSet:
					DefineGetMethod(propName, returnType, parameterTypes);
					DefineSetMethod(propName, returnType, parameterTypes);
					break;
			}
        }

		protected void DefineGetMethod(string propName, Type returnType, Type[] parameterTypes)
		{
			// Accessor access bits again combine to Public; the property name gets the "get_"
			// prefix. The method has no IL body here; callers emit it through GetPropBuilder.
			m_getMethod = m_type.DefineMethod("get_" + propName,
				MethodAttributes.FamANDAssem | MethodAttributes.Family
				| MethodAttributes.HideBySig | MethodAttributes.SpecialName,
				returnType, parameterTypes);

			m_property.SetGetMethod(m_getMethod);
		}

		protected void DefineSetMethod(string propName, Type returnType, Type[] parameterTypes)
		{
			// The setter takes the index parameters followed by the value, e.g. an indexer of
			// (int) returning string gives set_Item(int, string) returning void.
			Type[] setParameterTypes = new Type[]{returnType};
			if(parameterTypes != null && parameterTypes.Length > 0)
			{
				setParameterTypes = new Type[parameterTypes.Length + 1];
				parameterTypes.CopyTo(setParameterTypes, 0);
				setParameterTypes[parameterTypes.Length] = returnType;
			}
            m_setMethod = m_type.DefineMethod("set_" + propName, 
				MethodAttributes.FamANDAssem | MethodAttributes.Family
				| MethodAttributes.HideBySig | MethodAttributes.SpecialName,
				null, setParameterTypes);

			m_property.SetSetMethod(m_setMethod);
		}

		public PropertyBuilder Builder
		{
			get
			{
				return m_property;
			}
		}

		public MethodBuilder GetPropBuilder
		{
			get
			{
				return m_getMethod;
			}
		}

		public MethodBuilder SetPropBuilder
		{
			get
			{
				return m_setMethod;
			}
		}
    }
}

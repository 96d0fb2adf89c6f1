using System;
using System.Reflection;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The product's general properties; every instance shares one state.
	/// </summary>
	public class GeneralProperties
	{
		private static readonly GeneralProperties m_Instance = new GeneralProperties();
		/// <summary>
		/// Static, so the flag is shared by every instance, not only by Instance.
		/// </summary>
		private static bool m_ApplicationReady;

		public static GeneralProperties Instance
		{
			get { return m_Instance; }
		}

		public string ProductName
		{
			// Throws NullReferenceException when the assembly carries no AssemblyProduct
			// attribute.
			get { return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(GeneralProperties).Assembly, typeof(AssemblyProductAttribute))).Product; }
		}

		public bool ApplicationReady
		{
			get { return m_ApplicationReady; }
			set { m_ApplicationReady = value; }
		}
	}
}

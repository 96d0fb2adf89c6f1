using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a service: its start-up kind and the class names of the services it needs started first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceProviderAttribute : Attribute
	{
		public ServiceProviderAttribute(ServiceStartup startup, params string[] dependsOnServices)
		{
			Startup = startup;
			// A null passed for the params array becomes empty, so callers can loop without a null
			// check.
			DependsOnServices = dependsOnServices ?? new string[0];
		}

		public ServiceStartup Startup { get; private set; }

		public string[] DependsOnServices { get; private set; }
	}
}

using System;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Marks a field of a service that the ServiceLocator fills with the registered service of the given type.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]
	public class ServiceDependencyAttribute : Attribute
	{
		public readonly Type serviceType;

		public ServiceDependencyAttribute (Type i_serviceType)
		{
			serviceType = i_serviceType;
		}
	}
}

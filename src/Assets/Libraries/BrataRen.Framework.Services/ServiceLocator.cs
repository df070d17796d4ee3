using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Holds the application's services by the interface they are registered under.
	/// </summary>
	public class ServiceLocator
	{
		private static ServiceLocator instance;

		private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService> ();

		private ServiceLocator ()
		{
		}

		public static ServiceLocator Instance {
			get {
				if (instance == null) {
					instance = new ServiceLocator ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Registers the services (replacing any registered under the same type), fills their [ServiceDependency] fields, then wakes
		/// and starts them in the order given.
		/// </summary>
		public void LoadServices (Dictionary<Type, IService> i_services)
		{
			foreach (KeyValuePair<Type, IService> pair in i_services) {
				services [pair.Key] = pair.Value;
			}

			foreach (IService service in i_services.Values) {
				InjectDependencies (service);
			}

			foreach (IService service in i_services.Values) {
				service.Awake ();
			}

			foreach (IService service in i_services.Values) {
				service.Start ();
			}
		}

		public T GetService<T> ()
		{
			IService service;
			if (!services.TryGetValue (typeof(T), out service)) {
				throw new InvalidOperationException ("No service is registered for " + typeof(T).FullName + ".");
			}
			return (T)service;
		}

		public bool HasService<T> ()
		{
			return services.ContainsKey (typeof(T));
		}

		private void InjectDependencies (IService i_service)
		{
			for (Type type = i_service.GetType (); type != null; type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					ServiceDependencyAttribute dependency = field.GetCustomAttribute<ServiceDependencyAttribute> ();
					IService provider;
					if (dependency != null && services.TryGetValue (dependency.serviceType, out provider)) {
						field.SetValue (i_service, provider);
					}
				}
			}
		}
	}
}

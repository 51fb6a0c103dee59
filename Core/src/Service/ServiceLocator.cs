using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Core.Service {

	/// <summary>
	/// Simple static service locator. Use this whenever code needs to access a service.
	/// If/when this code targets Silverlight, this passive class will be easier to use than implementing a bootstrapping interface.
	/// </summary>
	[ComVisible(false)]
	public static class ServiceLocator {
		/// <summary>
		/// On demand generate UI service for providing dialogs and message boxes. By default constructs a "WPF" UI service.
		/// </summary>
		private static readonly Lazy<IUIService> uiService = new Lazy<IUIService>(() => new UIServiceWpf());
		/// <summary>
		/// Built on first access through Lazy, which is thread-safe by default, so every caller
		/// shares one UIServiceWpf created without an active window.
		/// </summary>
		public static IUIService UIService { get { return uiService.Value; } }

		/// <summary>
		/// Request a service.
		/// </summary>
		/// <typeparam name="T">The type of the requested service.</typeparam>
		/// <returns>The service.</returns>
		public static T GetInstance<T>() {
			// The indexer throws KeyNotFoundException when T was never registered. The factory
			// runs only on the first request, and every later call returns that same instance.
			return (T)registeredTypes[typeof(T)].Value;
		}

		private static readonly Dictionary<Type, Lazy<object>> registeredTypes = new Dictionary<Type, Lazy<object>>();

		/// <summary>
		/// Register a service to a type.
		/// </summary>
		/// <typeparam name="T">The type of the service.</typeparam>
		/// <param name="factory">A function that constructs the service.</param>
		public static void RegisterType<T>(Func<T> factory) {
			// Dictionary.Add throws ArgumentException if T is already registered, so each type can
			// be registered only once. The dictionary has no locking.
			registeredTypes.Add(typeof(T), new Lazy<object>(() => factory()));
		}
	}
}

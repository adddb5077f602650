// Stand-in for the TinyIoC component: a small working IoC container with the registrations and resolutions the app makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
	/// <summary>Raised when a type has no registration that can give an instance.</summary>
	public class TinyIoCResolutionException : Exception
	{
		public TinyIoCResolutionException (Type type, string name)
			: base ("Unable to resolve type: " + type.FullName + (string.IsNullOrEmpty (name) ? string.Empty : " named " + name))
		{
		}
	}

	/// <summary>
	/// Keeps registrations by (type, name). A type registration gives one instance, created on the first Resolve
	/// (AsMultiInstance: a new one on each Resolve); an instance registration gives that instance
	/// (AsMultiInstance: a new instance of its type on each Resolve instead).
	/// </summary>
	public sealed class TinyIoCContainer
	{
		readonly Dictionary<KeyValuePair<Type, string>, RegisterOptions> registrations = new Dictionary<KeyValuePair<Type, string>, RegisterOptions> ();

		public static TinyIoCContainer Current { get; } = new TinyIoCContainer ();

		#region Register

		public RegisterOptions Register<TRegister, TImplementation> () where TRegister : class where TImplementation : class, TRegister
		{
			return Add (typeof (TRegister), null, new RegisterOptions (this, typeof (TImplementation), null));
		}

		public RegisterOptions Register<TRegister, TImplementation> (string name) where TRegister : class where TImplementation : class, TRegister
		{
			return Add (typeof (TRegister), name, new RegisterOptions (this, typeof (TImplementation), null));
		}

		public RegisterOptions Register<TRegister, TImplementation> (TImplementation instance, string name = null) where TRegister : class where TImplementation : class, TRegister
		{
			return Add (typeof (TRegister), name, new RegisterOptions (this, typeof (TImplementation), instance));
		}

		public RegisterOptions Register<TRegister> (TRegister instance) where TRegister : class
		{
			return Add (typeof (TRegister), null, new RegisterOptions (this, instance.GetType (), instance));
		}

		RegisterOptions Add (Type type, string name, RegisterOptions options)
		{
			lock (registrations)
				registrations[new KeyValuePair<Type, string> (type, name ?? string.Empty)] = options;
			return options;
		}

		#endregion

		#region Resolve

		public T Resolve<T> () where T : class
		{
			return (T) Resolve (typeof (T), null);
		}

		public T Resolve<T> (string name) where T : class
		{
			return (T) Resolve (typeof (T), name);
		}

		object Resolve (Type type, string name)
		{
			RegisterOptions options;
			lock (registrations)
				registrations.TryGetValue (new KeyValuePair<Type, string> (type, name ?? string.Empty), out options);
			if (options == null)
				throw new TinyIoCResolutionException (type, name);
			return options.GetInstance ();
		}

		/// <summary>Creates <paramref name="type"/> through its public constructor with the fewest parameters, resolving those from the container.</summary>
		object Construct (Type type)
		{
			ConstructorInfo constructor = type.GetConstructors ().OrderBy (c => c.GetParameters ().Length).FirstOrDefault ();
			if (constructor == null)
				throw new TinyIoCResolutionException (type, null);
			object[] arguments = constructor.GetParameters ()
				.Select (p => p.HasDefaultValue ? p.DefaultValue : Resolve (p.ParameterType, null))
				.ToArray ();
			return constructor.Invoke (arguments);
		}

		#endregion

		/// <summary>One registration, and how its instances are given.</summary>
		public sealed class RegisterOptions
		{
			readonly TinyIoCContainer container;
			readonly Type implementation;
			object instance;
			bool multiInstance;

			internal RegisterOptions (TinyIoCContainer container, Type implementation, object instance)
			{
				this.container = container;
				this.implementation = implementation;
				this.instance = instance;
			}

			/// <summary>One instance for every Resolve (the given one, or one created on the first Resolve).</summary>
			public RegisterOptions AsSingleton ()
			{
				multiInstance = false;
				return this;
			}

			/// <summary>A new instance on each Resolve.</summary>
			public RegisterOptions AsMultiInstance ()
			{
				multiInstance = true;
				instance = null;
				return this;
			}

			internal object GetInstance ()
			{
				if (multiInstance)
					return container.Construct (implementation);
				lock (this) {
					if (instance == null)
						instance = container.Construct (implementation);
					return instance;
				}
			}
		}
	}
}

using CCube.Core.ActionVOs;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The state a provider reports through State().
	/// </summary>
	public enum ProviderState
	{
		Idle,
		Updating,
		Error		
	}

	/// <summary>
	/// Provider handler/ delegate.
	/// </summary>
	public delegate void ProviderHandler();

	public delegate void ProviderItemHandler(int index);

	// This delegate is used for two purposes:
	// - the ProviderUpdateError could contain CCube.Core response for some errors
	// so we must be able to call this delegate using the response json data
	// - the ProviderUpdated updated could also be called using CCube.Response
	public delegate void ProviderUpdateHandler(ActionResponse response);

	public interface IProvider
	{
		event ProviderHandler ProviderUpdating;
		event ProviderUpdateHandler ProviderUpdated;
		event ProviderUpdateHandler ProviderUpdateError;

		ProviderState State();

		int RequestId();

		/// <summary>
		/// The same response type is passed to the ProviderUpdated and ProviderUpdateError events.
		/// </summary>
		CCube.Core.ActionVOs.ActionResponse UpdateResponse();

		bool Retry();

		// The forceAPI is a request for some providers to ignore caching
		// and make a real request to a backend server.
		void Update(bool forceAPI);

		void Cancel();

		void Reset();
	}

	/// <summary>
	/// Adds a single-entity result; check IsEntityAvailable before relying on Entity().
	/// </summary>
	public interface IEntityProvider<T> : IProvider
	{
		T Entity ();

		bool IsEntityAvailable();
	}

	/// <summary>
	/// List variant; check IsEntityListAvailable before reading EntityList() or Count().
	/// </summary>
	public interface IEntityListProvider<T> : IProvider
	{
		System.Collections.Generic.IEnumerable<T> EntityList ();

		bool IsEntityListAvailable ();

		int Count ();
	}
}

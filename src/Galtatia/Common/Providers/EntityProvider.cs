using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Logger;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Base class for all providers deal with a single utility entity
	/// </summary>
	public abstract class EntityProvider<T> : Provider, IEntityProvider<T> 
	{
		/// <summary>
		/// Holds default(T) until a subclass sets it; for a value type T it is never null, so
		/// availability then depends on state alone.
		/// </summary>
		protected T entity;

        public EntityProvider()
        {
        }

        public T Entity()
        {
			return entity;
        }

		public bool IsEntityAvailable()
		{
			// Unlike the list provider, any state but Updating counts, not only Idle.
			if (state != ProviderState.Updating && entity != null)
			{
				return true;
			}
			return false;
		}	
	}	
}

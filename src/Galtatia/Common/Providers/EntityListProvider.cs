using System.Collections.Generic;

using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Logger;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Base class for all providers that deal with a list of utility entities.
	/// </summary>
	public abstract class EntityListProvider<T> : Provider, IEntityListProvider<T> 
	{
		/// <summary>
		/// Starts as an empty list, but a subclass can replace it or set it to null.
		/// </summary>
		protected List<T> entityList = new List<T>();

		public EntityListProvider()
		{
		}

		public bool IsEntityListAvailable()
		{
			// Available only while the provider is idle, so a list filled during an update is not
			// reported as available.
			if (state == ProviderState.Idle && entityList != null)
			{
				return true;
			}
			return false;
		}

		public IEnumerable<T> EntityList()
		{
            // Returns the provider's own list, in any state; check IsEntityListAvailable before
            // relying on its contents.
            return entityList;
		}

		public int Count()
		{
			// A null list counts as 0 rather than throwing.
			if (entityList != null)
				return entityList.Count;
			else
			    return 0;	
		}	
	}	
}

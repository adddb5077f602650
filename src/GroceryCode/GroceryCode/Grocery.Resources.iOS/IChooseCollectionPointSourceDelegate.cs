/*
 * Supplies collection points and pushes collection slots for a chosen index.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface IChooseCollectionPointSourceDelegate
	{
		List<CollectionPointEntity> CollectionPointList();
		void PushCollectionSlots(int index);
	}
}

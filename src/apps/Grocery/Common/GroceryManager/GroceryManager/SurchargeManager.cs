/*
 * Holds the surcharge state reported by the server in one shared lazily created instance: an
 * applied flag, a message and a help message. UpdateSurchargeManager decides whether a server
 * message starts a new surcharge or cancels the current one, and raises SurchargeMessageUpdated
 * only in those two cases. ResetSurchargeManager clears everything and always raises the event.
 * State changes and event calls happen under syncManager, while the getters read the fields
 * without locking.
 */
using System;
using System.Collections.Generic;
using CCube.Core.Common;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
	public class SurchargeManager : ISurchargeController
	{
		#region Singleton implementation
		private static volatile SurchargeManager instance;
		private static object syncRoot = new System.Object();
		/// <summary>
		/// A lock separate from syncRoot, so updating state never contends with creating the
		/// instance.
		/// </summary>
		private static object syncManager = new System.Object();

		public static SurchargeManager Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null){
							instance = new SurchargeManager();
						}
					}
				}
				return instance;
			}
		}
		#endregion

		#region Delegation implementations

		private UpdateSurchargeMessageDelegate __surchargeMessageUpdated;

		/// <summary>
		/// Subscribing and unsubscribing use a lock-free retry loop instead of a lock.
		/// </summary>
		public event UpdateSurchargeMessageDelegate SurchargeMessageUpdated
		{
			add 
			{
				UpdateSurchargeMessageDelegate oldHandler ;
				UpdateSurchargeMessageDelegate __curHandler = __surchargeMessageUpdated;

				do {
					oldHandler = __curHandler;
					UpdateSurchargeMessageDelegate __newHandler = (UpdateSurchargeMessageDelegate)Delegate.Combine(oldHandler, value);
					// CompareExchange returns the value it actually found. If another thread
					// changed the field in the meantime, that value differs from oldHandler and
					// the loop retries with it.
					__curHandler = System.Threading.Interlocked.CompareExchange(ref __surchargeMessageUpdated,__newHandler, oldHandler);
				} while (__curHandler!=oldHandler);

			}
			remove 
			{
				UpdateSurchargeMessageDelegate oldHandler ;
				UpdateSurchargeMessageDelegate __curHandler = __surchargeMessageUpdated;

				do {
					oldHandler = __curHandler;
					UpdateSurchargeMessageDelegate __newHandler = (UpdateSurchargeMessageDelegate)Delegate.Remove(oldHandler, value);
					__curHandler = System.Threading.Interlocked.CompareExchange(ref __surchargeMessageUpdated,__newHandler, oldHandler);
				} while (__curHandler!=oldHandler);
			}
		}

		#endregion

		#region implementation 

		bool isSurchargeApplied = false;
		string surchargeMessage = string.Empty;
		string surchargeHelpMessage = string.Empty;

		public SurchargeManager ()
		{
		}

		public string SurchargeHelpMessage()
		{
			return surchargeHelpMessage;
		}

		public string SurchargeMessage()
		{
			return surchargeMessage;
		}

		public bool IsSurchargeApplied()
		{
			return isSurchargeApplied;
		}

		// update surchargemanager when get the server response
		public void UpdateSurchargeManager (string serverSurchargeMessage,string inSurchargeHelpMessage)
		{
			CoreContextManager.Logger.LogTrace("Begin --- SurchargeManager::UpdateSurchargeManager start", "UpdateSurchargeManager");

			lock(syncManager)
			{
				// A surcharge is treated as new only when the message is non-empty and differs
				// from the stored one. A repeat of the same message does nothing and raises no
				// event, even if the help message differs.
				if (!string.IsNullOrEmpty(serverSurchargeMessage) && !serverSurchargeMessage.Equals (surchargeMessage)) //new
				{
					isSurchargeApplied = true;
					surchargeMessage = serverSurchargeMessage;
					surchargeHelpMessage = inSurchargeHelpMessage;

					if (__surchargeMessageUpdated != null)
					{
						// Handlers run while syncManager is held, so they see the new values
						// through the getters.
						__surchargeMessageUpdated();
					}
				}
				else if (string.IsNullOrEmpty(serverSurchargeMessage) &&
				         !string.IsNullOrEmpty(surchargeMessage))  // cancel
				         {
					// Cancel case: the server sent no message while one was stored. An empty
					// message with nothing stored does nothing.
					isSurchargeApplied = false;
					surchargeMessage = serverSurchargeMessage;
					surchargeHelpMessage = inSurchargeHelpMessage;
					
					if (__surchargeMessageUpdated != null)
					{
						__surchargeMessageUpdated();
					}
				}
			}

			CoreContextManager.Logger.LogTrace("Begin --- SurchargeManager::UpdateSurchargeManager end", "UpdateSurchargeManager");
		}

		public void ResetSurchargeManager()
		{
			lock(syncManager)
			{
				// Clears the state and notifies listeners even if no surcharge was set.
				isSurchargeApplied = false;
				surchargeMessage = string.Empty;
				surchargeHelpMessage = string.Empty;

				if (__surchargeMessageUpdated != null)
				{
					__surchargeMessageUpdated();
				}
			}
		}
		#endregion
	}
}

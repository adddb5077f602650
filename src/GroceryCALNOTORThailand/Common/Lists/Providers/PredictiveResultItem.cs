/*
 * Models one row of predictive search results, a term and whether it came from history. It also
 * provides a comparer that treats two items as equal when their terms match ignoring case,
 * whatever their history flag.
 */
using System;
using System.Collections.Generic;

namespace Grocery.Common
{
    /// <summary>
    /// Item to represent a single result in the predictive search table
    /// </summary>
    public class PredictiveResultItem
    {
        private string term;
        private bool isHistoryItem;

        public PredictiveResultItem(string term, bool isHistoryItem)
        {
            this.term = term;
            this.isHistoryItem = isHistoryItem;
        }

        public string Term
        {
            get
            {
                return term;
            }
        }

        public bool IsHistoryItem
        {
            get
            {
                return isHistoryItem;
            }
        }
    }

    /// <summary>
    /// Class to compare two predictive result items
    /// </summary>
    public class PredictiveResultItemComparer : IEqualityComparer<PredictiveResultItem>
    {
        public PredictiveResultItemComparer()
        {
        }

        #region IEqualityComparer implementation

        /// <summary>
        /// Terms are lower-cased before comparing, so "Milk" and "milk" count as the same item. Two
        /// nulls are not equal, and neither are a null and an item.
        /// </summary>
        public bool Equals(PredictiveResultItem x, PredictiveResultItem y)
        {
            if (x != null && y != null)
            {
                if (x.Term.ToLower() == y.Term.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hashes the lower-cased term to stay consistent with Equals, so items with the same term
        /// in different case land in the same bucket. A null item hashes to -1.
        /// </summary>
        public int GetHashCode(PredictiveResultItem resultItem)
        {
            if (resultItem != null)
            {
                return resultItem.Term.ToLower().GetHashCode();
            }

            return -1;
        }

        #endregion
    }
}

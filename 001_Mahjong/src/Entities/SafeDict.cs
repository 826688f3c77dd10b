/*
 * Reading a missing key through this indexer stores and returns a new TValue; a Dictionary-typed
 * reference skips this, since the indexer is hidden, not overridden.
 */
using System.Collections.Generic;

namespace Mahjong.Entities
{
    public class SafeDict<TKey, TValue> : Dictionary<TKey, TValue> where TValue : new()
    {
        public new TValue this[TKey key]
        {
            get
            {
                if (!ContainsKey(key))
                {
                    base[key] = new TValue();
                }
                return base[key];
            }
            set => base[key] = value;
        }
    }
}

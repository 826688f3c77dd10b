using System.Collections.Generic;

namespace Mahjong.StaticHelpers
{
    /// <summary>
    /// Unity's .NET Standard 2.1 profile has KeyValuePair.Deconstruct; .NET Framework 4.8 lacks it.
    /// </summary>
    public static class KeyValuePairEx
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}

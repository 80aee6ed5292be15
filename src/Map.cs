/*
 * A plain Dictionary subtype whose second constructor copies the entries of another IDictionary.
 */
using System.Collections.Generic;

public class Map<TKey, TValue> : Dictionary<TKey, TValue>
{
    public Map()
    {
    }

    public Map(IDictionary<TKey, TValue> other) : base(other)
    {
    }
}

using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// A read-only view of a dictionary.
    /// </summary>
    public class ReadOnlyDictionary<KeyT, ValueT> : System.Collections.ObjectModel.ReadOnlyDictionary<KeyT, ValueT>
    {
        public ReadOnlyDictionary(IDictionary<KeyT, ValueT> dictionary) : base(dictionary)
        {
        }
    }
}

/*
 * Dictionary contract that also reaches entries by integer position for indexing, insertion and
 * removal.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson
{    
    public interface JsonOrderedDictionary : ICollection, IDictionary, 
        IEnumerable
    {
        /// <summary>
        /// Hides the key-based indexer, so this one addresses an entry by its position.
        /// </summary>
        new object this [int idx] { get; set; }
        
        new IDictionaryEnumerator GetEnumerator();
        
        void Insert(int idx, object key, object value);
        
        void RemoveAt(int idx);
    }
}

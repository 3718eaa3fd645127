/*
 * Passes typed values from one scene to the next: PutInfo stores into a pending table keyed by the
 * exact type argument, GetInfo reads the current table and returns the default when the type is
 * absent, and ClearData swaps the two so pending values become current and the old ones are
 * dropped.
 */
using System;
using System.Collections.Generic;

namespace Nortetec.Scene
{
public class SceneInfoShareInternal : SceneInfoShare
{
    private Dictionary<Type, object> currentData = new Dictionary<Type, object>();
    private Dictionary<Type, object> nextData = new Dictionary<Type, object>();

    public void PutInfo<T> (T info)
    {
        nextData [typeof (T)] = info;
    }
    
    public T GetInfo<T> ()
    {
        if (currentData.ContainsKey(typeof(T)))
        {
            return (T) currentData[typeof(T)];            
        }
        else
        {
            return default(T);
        }
    }
    
    internal void ClearData ()
    {
        var tmp = currentData;
        currentData = nextData;
        nextData = tmp;
        nextData.Clear();
    }    
}
}

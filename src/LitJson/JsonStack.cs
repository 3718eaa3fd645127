/*
 * A generic last-in-first-out stack kept in a List. Push appends, and Peek and Pop work on the
 * last element. On an empty stack both return default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace LitJson
{
public class JsonStack<T>
	{
		List<T> mList = new List<T>();
		
		T defaultItem = default(T); 
		
		public void Push(T item)
		{
	        mList.Add(item);			
		}
		
	
		
		public void Clear()
		{
	        mList.Clear();			
		}
		
		public T Peek()
		{
			int count = this.Count;
			// The top is the last list element, so for a count of 3 it is index 2.
			T ret = (count>0)?mList[count-1]:defaultItem;
			return ret;
		}
		
		public T Pop()
		{
			T ret = this.Peek();
			// An empty stack stays unchanged and gives default(T).
			if (this.Count > 0)
			{
				mList.RemoveAt(this.Count - 1);
			}

			
			return ret;
		}
		
		public int Count
		{
			get
			{
				return mList.Count;
			}
		}
		
	}

}

/*
 * Returns items in random order, each slot once per round. Next swaps a random not-yet-drawn item
 * to the cursor and advances the cursor, and the round restarts once every slot has been drawn.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ShuffleBag<T>
{
	#region Members
	
	int			cursor;
	List<T>		items = new List<T>();
	
	public List<T> Items { get { return items; } }
	
	#endregion
	
	#region Constructors
	
	public ShuffleBag()
	{
		cursor = 0;
	}
	
	#endregion

	#region Methods

	public void Add(T item, uint number = 1)
	{
		for(uint i=0;i<number;i++)
		{
			items.Add(item);
		}
	}
	
	public void Remove(T item)
	{
		items.Remove(item);
		
		if (cursor >= items.Count)
		{
			cursor = 0;
		}
	}
	
	public T Next()
	{
		// The upper bound of Range is exclusive, so only slots at or after the cursor are drawn.
		// An empty bag makes index 0 invalid, and the read throws.
		int next = UnityEngine.Random.Range(cursor, items.Count);
		
		T item = items[next];
		items[next] = items[cursor];
		items[cursor] = item;
		
		cursor++;
		
		if (cursor == items.Count)
		{
			cursor = 0;
		}
		
		return item;
	}
	
	public T NextAndRemove()
	{
		int next = UnityEngine.Random.Range(0, items.Count);
		
		T item = items[next];
		
		items.RemoveAt(next);
		
		if (cursor >= items.Count)
		{
			cursor = 0;
		}
		
		return item;
	}
	#endregion
}

using System.Collections.Generic;

/// <summary>
/// A list that holds each item once, in the order the items were first added.
/// </summary>
public class MuseOrderedSet<T>
{
	private readonly List<T> items = new List<T>();

	public void Add(T item)
	{
		if (!items.Contains(item))
			items.Add(item);
	}

	public void Remove(T item)
	{
		items.Remove(item);
	}

	public int Count
	{
		get { return items.Count; }
	}

	public T this[int index]
	{
		get { return items[index]; }
	}
}

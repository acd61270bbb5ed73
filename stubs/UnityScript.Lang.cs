// A small working replacement for the UnityScript runtime's Array: a growable list
// of objects, with only the members that the game's scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();

		public int length
		{
			get { return items.Count; }
			set
			{
				if (value < items.Count)
					items.RemoveRange(value, items.Count - value);
				while (items.Count < value)
					items.Add(null);
			}
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Push(object item)
		{
			items.Add(item);
		}

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public object Shift()
		{
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		// Puts item, then the others in their order, before the first element.
		public void Unshift(object item, params object[] others)
		{
			items.InsertRange(0, others);
			items.Insert(0, item);
		}
	}
}

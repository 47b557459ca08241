/*
 * Keeps an ordered, typed list of RadioNetworkObject items on top of CollectionBase, where
 * BringToFront and SendToBack move an item one step at a time. GetArray copies the list out, and
 * the nested enumerator wraps the base one to return typed items.
 */
using System;
using System.Collections;

namespace DalleTro.RadioNetworkEngine
{
	[Serializable()]
	public sealed class RadioNetworkObjectCollection : System.Collections.CollectionBase
	{
		internal RadioNetworkObjectCollection() : base()
		{
		}

		/// <summary>
		/// Passes every call to the collection's own enumerator; only the public Current adds a
		/// cast to RadioNetworkObject.
		/// </summary>
		public class RadioNetworkObjectEnumarator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator	baseEnumarator;
			private System.Collections.IEnumerable	tmp;

			private RadioNetworkObjectEnumarator( RadioNetworkObjectCollection mapping )
			{
				tmp = (System.Collections.IEnumerable) (mapping);
				baseEnumarator = tmp.GetEnumerator();
			}

			void System.Collections.IEnumerator.Reset()
			{
				baseEnumarator.Reset();
			}

			bool System.Collections.IEnumerator.MoveNext()
			{
				return baseEnumarator.MoveNext();
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return baseEnumarator.Current;
				}
			}

			public void Reset()
			{
				baseEnumarator.Reset();
			}

			public bool MoveNext()
			{
				return baseEnumarator.MoveNext();
			}

			public RadioNetworkObject Current
			{
				get
				{
					return (RadioNetworkObject)(baseEnumarator.Current);
				}
			}
		}

		public void Add(RadioNetworkObject obj)
		{
			List.Add(obj);
		}

		public void Remove(RadioNetworkObject obj)
		{
			// The Contains check makes removing an item that is not in the list do nothing.
			if (List.Contains(obj) == true)
				List.Remove (obj);
		}

		public void Insert(int index, RadioNetworkObject value)
		{
			List.Insert(index, value);
		}

		public int IndexOf(RadioNetworkObject o)
		{
			return List.IndexOf(o);
		}

		/// <summary>
		/// Moves the item one step toward the end. For [A,B,C], moving A (k=0) removes it to give
		/// [B,C], then inserts it at 1 to give [B,A,C]. The last item and absent items stay put.
		/// </summary>
		public void BringToFront(RadioNetworkObject o)
		{
			int k = IndexOf(o);
			if (k >= 0)
			{
				if (k < Count - 1)
				{
					List.Remove(o);
					List.Insert(k + 1, o);
				}
			}
		}
		
		/// <summary>
		/// Moves the item one step toward the front. For [A,B,C], C (k=2) gives [A,C,B]. The first
		/// item (k=0) and absent items (k=-1) are left unchanged.
		/// </summary>
		public void SendToBack(RadioNetworkObject o)
		{
			int k = IndexOf(o);
			if (k > 0)
			{
				List.Remove(o);
				List.Insert(k - 1, o);
			}
		}

		public bool Contains(RadioNetworkObject value)
		{
			return List.Contains(value);
		}

		public RadioNetworkObject this[int index]
		{
			get
			{
				return ((RadioNetworkObject)List[index]);
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Copies the items into a new array in list order; an empty collection yields a
		/// zero-length array.
		/// </summary>
		public RadioNetworkObject[] GetArray()
		{
			RadioNetworkObject[] arr = new RadioNetworkObject[ this.InnerList.Count ];

			for (int i = 0; i <= this.InnerList.Count - 1; i++)
			{
				arr[i] = ( (RadioNetworkObject)( this.InnerList[i] ) );
			}
			return arr;
		}
	}
}

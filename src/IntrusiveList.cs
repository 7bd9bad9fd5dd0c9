namespace DALTETEC.Core
{
	/// <summary>
	/// An item that links itself into an IntrusiveList.
	/// </summary>
	public interface IIntrusiveListNode<T>
	{
		T Next { get; set; }
	}

	/// <summary>
	/// A list whose items are linked through their own next, so that adding one allocates nothing.
	/// </summary>
	public class IntrusiveList<T> where T : class, IIntrusiveListNode<T>
	{
		protected T head;

		public T Head
		{
			get
			{
				return head;
			}
		}

		public void Add(T item)
		{
			item.Next = head;
			head = item;
		}
	}
}

/*
 * Lists the objects the objects pool has placed for one object type, each wrapped in an Info.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
	public class Info
	{
		protected GameObject obj;

		public Info(GameObject obj)
		{
			this.obj = obj;
		}

		public GameObject Object
		{
			get
			{
				return obj;
			}
		}
	}

	public List<Info> pool = new List<Info>();
}

// Stand-in for UnityScript's growable Array (UnityScript.Lang.Array), with the members the scripts
// use. It derives from CollectionBase, as the scripts rely on.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public int length { get { return Count; } }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		public void push(object value) { InnerList.Add(value); }
	}
}

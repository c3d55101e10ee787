// Stand-in for the script language's dynamic Array (UnityScript.Lang.Array) as the game's scripts
// use it: built empty or from values, converted from any array, indexed, counted, enumerated and
// turned back into a typed array. Not the language runtime's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object> ();

		public Array () { }
		public Array (params object[] values) { items.AddRange (values); }

		public static implicit operator Array (System.Array values)
		{
			Array a = new Array ();
			foreach (object o in values)
				a.items.Add (o);
			return a;
		}

		public int length { get { return items.Count; } }
		public object this [int index] { get { return items [index]; } set { items [index] = value; } }

		public System.Array ToBuiltin (Type type)
		{
			System.Array result = System.Array.CreateInstance (type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue (items [i], i);
			return result;
		}

		public IEnumerator GetEnumerator () { return items.GetEnumerator (); }
	}
}

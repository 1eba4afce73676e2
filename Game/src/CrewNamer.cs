/*
 * Hands out names from a text asset without repeats. When the pool is empty, it splits the text
 * into non-empty lines, shuffles them into the pool, then pops one per call.
 */
using System.Collections.Generic;
using System.Linq;
using JamSuite;

public class CrewNamer
{
	static List<string> pool = new List<string>();

	public static string BorrowName(UnityEngine.TextAsset nameList)
	{
		if (pool.Count == 0) {
			var bin = nameList.text.Split(new[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
			while (bin.Count != 0) {
				var index = UnityEngine.Random.Range (0, bin.Count);
				pool.Add (bin [index].Trim ());
				bin.SwapRemoveAt (index);
			}
		}
		return pool.RemoveLast ();
	}
}

/*
 * Serializable lookup entries that pair a string key with candidate cell sets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NectarGroupPossibleFits {
	public string key;
	public List<PossibleFits> possibleFits;

	public NectarGroupPossibleFits()
	{
		this.possibleFits = new List<PossibleFits>();
	}
}
[System.Serializable]
public class PossibleFits {
	public List<int> cells;
	
	public PossibleFits()
	{
		this.cells = new List<int>();
	}
	
	/// <summary>
	/// Returns true when every cell of the argument is in this set. A smaller argument can
	/// therefore match a larger set, and order is ignored.
	/// </summary>
	public bool Equals(PossibleFits possibleFits){
		
		bool equals = true;
		
		foreach (int cell in possibleFits.cells) {           
			if(!this.cells.Contains(cell)){
				equals = false;
			}
		}
		
		return equals;
	}
}

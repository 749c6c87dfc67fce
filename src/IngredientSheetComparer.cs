/*
 * Orders ingredient sheets by ascending Id, so ids 3 and 7 give -1 and equal ids give 0; both
 * arguments must be non-null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngredientSheetComparer : Comparer<IngredientSheet>
{
	public override int Compare(IngredientSheet x, IngredientSheet y)
	{
		if (x.Id < y.Id) 
		{
			return -1;
		} 
		else if (x.Id > y.Id) 
		{
			return 1;
		} 
		else 
		{
			return 0;
		}
	}
}

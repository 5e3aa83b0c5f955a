/*
 * Static helpers: an in-place insertion sort over any IList driven by a comparison delegate, and a
 * check that a string is neither null nor empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Util
{
	public static void InsertionSort<T>(IList<T> list, Comparison<T> comparison)
	{
		if (list == null)
		{
			throw new ArgumentNullException("list");
		}

		if (comparison == null)
		{
			throw new ArgumentNullException("comparison");
		}

		int count = list.Count;

		for (int i = 1; i < count; ++i)
		{
			T value = list[i];
			int j = i - 1;
			// The strict greater-than stops at equal elements, so equal items keep their order and
			// the sort is stable.
			while ((j >= 0) && (comparison(list[j], value) > 0))
			{
				list[j + 1] = list[j];
				--j;
			}

			list[j + 1] = value;
		}
	}

	public static bool isValid(string s)
	{
		if(s == null || s == string.Empty)
		{
			return false;
		}

		return true;
	}
}

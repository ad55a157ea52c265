/*
 * Returns the first digit 0 to 9 found in this frame's Input.inputString, or -1 when none was
 * typed.
 */
using System;
using UnityEngine;

public static class InputX 
{
	public static int GetNumberKey()
	{
		string inputString = Input.inputString;
		foreach (char c in inputString)
		{
			int number;
			if (Int32.TryParse(c.ToString(), out number))
			{
				return number;
			}
		}
		return -1;
	}
}

/*
 * Computes least common multiples from greatest common divisors, which are found by Euclid's
 * remainder loop.
 */
using UnityEngine;

public static class MathsUtility
{
	public static int LeastCommonMultiple(int[] list)
	{
		if (list.Length == 0)
		{
			return 0;	
		}
		else if (list.Length == 1)
		{
			return list[0];
		}
		else
		{
			// Divides before multiplying to keep values smaller: for {4, 6, 10}, 4 * (6 / 2) gives
			// 12, then 12 * (10 / 2) gives 60.
			int lcm = list[0] * (list[1] / GreatestCommonDivisor(list[0], list[1]));
			
			for(int i = 2; i < list.Length; ++i)
			{
				lcm = lcm * (list[i] / GreatestCommonDivisor(lcm, list[i]));
			}
			
			return lcm;
		}
	}
	
	public static int LeastCommonMultiple(int a, int b)
	{
		return Mathf.Abs(a * b / GreatestCommonDivisor(a, b));
	}
		
	public static int GreatestCommonDivisor (int a, int b)
	{
		 // note: returns 1 if coprime
	    int t;
		while (b!=0) 
		{
	     t=a;
	     a=b;
	     b=t%b;
		}
		return a;
	}
}

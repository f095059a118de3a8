/*
 * Scores how alike two strings are, from 0 to 1. Both inputs are first passed through a regex
 * removal and lowercased. The score then comes from their Levenshtein edit distance, scaled by the
 * longer length.
 */
using System;
using System.Text.RegularExpressions;

namespace IxdaRex
{
	public static class FileDictionary
	{
		private static string Normalize(string text)
		{
			return Regex.Replace(text, ImageStream.ReduceMethod(8741), "");
		}

		/// <summary>
		/// Computes (maxLen - distance) / maxLen. For "kitten" vs "sitting", the distance is 3 and
		/// maxLen is 7, giving 4/7 ≈ 0.571. Identical strings give 1. When both normalized strings
		/// are empty, the division is 0f/0f, which yields NaN.
		/// </summary>
		public static float UncheckGroup(string keywordsList, string pathHandle)
		{
			string right = Normalize(keywordsList).ToLowerInvariant();
			string right2 = Normalize(pathHandle).ToLowerInvariant();
			int num = Distance(right, right2);
			int num2 = Math.Max(right.Length, right2.Length);
			return (float)(num2 - num) / (float)num2;
		}

		/// <summary>
		/// Classic dynamic-programming edit distance. Cell [i,j] holds the fewest single-character
		/// inserts, deletes or substitutions turning the first i chars of first into the first j
		/// chars of second.
		/// </summary>
		private static int Distance(string first, string second)
		{
			if (string.IsNullOrEmpty(first))
			{
				if (string.IsNullOrEmpty(second))
				{
					return 0;
				}
				return second.Length;
			}
			if (string.IsNullOrEmpty(second))

			{
				return first.Length;
			}

			int length = first.Length;
			int length2 = second.Length;
			int[,] array = new int[length + 1, length2 + 1];
			int num = 0;

			// Row and column zero are seeded with 0..n, the cost of building a prefix purely from
			// inserts or deletes.
			while (num <= length)
			{
				array[num, 0] = num++;
			}

			int num2 = 1;

			while (num2 <= length2)
			{
				array[0, num2] = num2++;
			}

			for (int i = 1; i <= length; i++)
			{
				for (int j = 1; j <= length2; j++)
				{
					// Substitution costs 0 when the characters already match, otherwise 1. Each
					// cell takes the cheapest of delete, insert or substitute.
					int num3 = (second[j - 1] == first[i - 1]) ? 0 : 1;
					int val = array[i - 1, j] + 1;
					int val2 = array[i, j - 1] + 1;
					int val3 = array[i - 1, j - 1] + num3;
					array[i, j] = Math.Min(Math.Min(val, val2), val3);
				}
			}

			return array[length, length2];
		}
	}
}

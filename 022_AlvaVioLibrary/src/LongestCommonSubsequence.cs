/*
 * Compares two texts line by line and returns rows marked as common, changed, or present on one
 * side only. Each row holds a one-based line number and the text from each side. Lines are reduced
 * to hash codes to build the length table, and the table is then walked back from the last lines.
 * Runs of unmatched lines are collected and flushed as paired rows whenever a common line is met,
 * and once more at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlvaVio.Library
{
	public class LongestCommonSubsequence
	{
		private static int[,] FillLcs<T>(IList<T> source, IList<T> target)
		{
			// Cell [i, j] holds the common subsequence length of the first i source items and the
			// first j target items, and row and column 0 stay zero. For source A,B and target B,
			// cell [2,1] is 1.
			int[,] lcs = new int[source.Count + 1, target.Count + 1];

			for (int i = 0; i < source.Count; i++)
				for (int j = 0; j < target.Count; j++)
					if (System.Object.Equals(source[i], target[j]))
						lcs[i + 1, j + 1] = lcs[i, j] + 1;
					else
						lcs[i + 1, j + 1] = Math.Max(lcs[i + 1, j], lcs[i, j + 1]);

			return lcs;
		}

		public static IEnumerable<Pair<TextCompareState, Pair<string, string>>> GetDiffByString(string source, string target)
		{
			source = source ?? string.Empty;
			target = target ?? string.Empty;
			source = source.Replace("\r", string.Empty);
			target = target.Replace("\r", string.Empty);
			Stack<Pair<TextCompareState, Pair<string, string>>> result = new Stack<Pair<TextCompareState, Pair<string, string>>>();
			string[] splitedSource = source.Split('\n');
			string[] splitedTarget = target.Split('\n');
			int i = splitedSource.Length;
			int j = splitedTarget.Length;

			Stack<string> onlySource = new Stack<string>();
			Stack<string> onlyTarget = new Stack<string>();
			Stack<Pair<TextCompareState, Pair<string, string>>> diffs = new Stack<Pair<TextCompareState, Pair<string, string>>>();

			int[,] lcs = FillLcs(GetHashs(splitedSource), GetHashs(splitedTarget));
			while (i > 0 || j > 0)
			{
				if (i > 0 && j > 0 && splitedSource[i - 1] == splitedTarget[j - 1])
				{
					AddDiffsToResult(onlySource, onlyTarget, diffs, result);
					result.Push(new Pair<TextCompareState, Pair<string, string>>(
													TextCompareState.Both,
													new Pair<string, string>(
														string.Format("{0}: {1}", i, splitedSource[i - 1]),
														string.Format("{0}: {1}", j, splitedTarget[j - 1]))));
					i--; j--;
				}
				else if (j > 0 && (i == 0 || lcs[i, j - 1] >= lcs[i - 1, j]))
				{
					string onlyTargetS = string.Format("{0}: {1}", j, splitedTarget[j - 1]);
					onlyTarget.Push(onlyTargetS);
					j--;
				}
				else if (i > 0 && (j == 0 || lcs[i, j - 1] < lcs[i - 1, j]))
				{
					string onlySourceS = string.Format("{0}: {1}", i, splitedSource[i - 1]);
					onlySource.Push(onlySourceS);
					i--;
				}
			}
			AddDiffsToResult(onlySource, onlyTarget, diffs, result);
			return result;
		}

		private static void AddDiffsToResult(
								Stack<string> onlySource,
								Stack<string> onlyTarget,
								Stack<Pair<TextCompareState, Pair<string, string>>> diffs,
								Stack<Pair<TextCompareState, Pair<string, string>>> result)
		{
			TextCompareState textCompareState = TextCompareState.Diff;
			// One state covers the whole run: Diff when both sides have lines, otherwise the side
			// that has them. An uneven run pads the shorter side with empty strings.
			if (onlySource.Count() == 0)
				textCompareState = TextCompareState.OnlyInTarget;
			else if (onlyTarget.Count() == 0)
				textCompareState = TextCompareState.OnlyInSource;
			while (onlySource.Count() > 0 || onlyTarget.Count() > 0)
			{
				string source = onlySource.Count() > 0 ? onlySource.Pop() : string.Empty;
				string target = onlyTarget.Count() > 0 ? onlyTarget.Pop() : string.Empty;
				diffs.Push(new Pair<TextCompareState, Pair<string, string>>(
						textCompareState,
						new Pair<string, string>(
									source,
									target)));
			}
			// Popping diffs reverses the pairs again, so the earliest line of the run ends up on
			// top of result.
			while (diffs.Count() > 0)
				result.Push(diffs.Pop());
		}

		private static Int32[] GetHashs(IEnumerable<string> textStrings)
		{
			return textStrings.Select<string, Int32>(s => s.GetHashCode()).ToArray();
		}
	}
}

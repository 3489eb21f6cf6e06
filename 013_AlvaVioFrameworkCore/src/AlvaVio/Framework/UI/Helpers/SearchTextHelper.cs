/*
 * Builds a Regex from search text and SearchOptions, then either replaces every match or steps
 * through matches one by one. Find keeps its regex and last match in fields, so later calls resume
 * from the previous hit.
 */
using System.Text.RegularExpressions;

namespace AlvaVio.Framework.UI.Helpers
{
	public class SearchTextHelper
	{
		private Regex regex;
		private Match match;

		private static Regex GetRegExpression(string regExString, SearchOptions options)
		{
			if (!options.UseRegularExpressions)
			{
				if (options.UseWildcards)
				{
					// Wildcard mode maps * to any run of word characters and ? to a single one,
					// inside word boundaries, so "ab*" becomes \bab\w*\b.
					regExString = regExString.Replace("*", "\\w*");
					regExString = regExString.Replace("?", "\\w");
					regExString = string.Format("{0}{1}{0}", "\\b", regExString);
				}
				else
					regExString = Regex.Escape(regExString);
			}
			if (options.MatchWholeWord)
				regExString = string.Format("{0}{1}{0}", "\\b", regExString);
			Regex regEx;
			if (options.MatchCase)
				regEx = new Regex(regExString);
			else
				regEx = new Regex(regExString, RegexOptions.IgnoreCase);
			return regEx;
		}

		public string ReplaceAll(string text, string find, string newtext, SearchOptions options)
		{
			var regExpression = GetRegExpression(find, options);
			return regExpression.Replace(text, newtext);
		}

		public void Replace(string text, string find, string newtext, SearchOptions options)
		{
			var regExpression = GetRegExpression(find, options);
			var m = regExpression.Match(text);
			this.Find(regex == null || match == null, text, find, options);
		}

		public int Find(bool isFirstFind, string text, string find, SearchOptions options)
		{
			if (isFirstFind)
			{
				regex = GetRegExpression(find, options);
				match = regex.Match(text);
			}
			else
				match = regex.Match(text, match.Index + 1);
			if (match.Success)
				return match.Index;
			return -1;
		}
	}
}

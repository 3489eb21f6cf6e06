using System;
using System.Collections.Generic;
using System.Linq;

namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// Unsized or sized direct variable in the form of %<b><i>{IQM}{Type}number-1{.number-2}...</i></b>
	/// </summary>
	/// <example>
	/// <code>
	/// <![CDATA[
	/// %IX1.2
	/// ]]>
	/// </code>
	/// </example>
	[Serializable]
	public class DirectVariable : ILexeme
	{
		/// <summary>
		/// Character code, that identifies the association of the direct variable with input (I), output (Q), memory (M) and external (S) ("global") variables.
		/// </summary>
		public enum LocationEnum
		{
			/// <summary>
			/// Input.
			/// </summary>
			I,
			/// <summary>
			/// Output.
			/// </summary>
			Q,
			/// <summary>
			/// Memory.
			/// </summary>
			M,
			/// <summary>
			/// External.
			/// </summary>
			S
		}

		/// <summary>
		/// Character code, indicating the amount of data in the represented data element. Maybe nil.
		/// </summary>
		public enum SizeEnum
		{
			Nil,
			X,
			B,
			W,
			D,
			L,
			Unknown
		}


		public override string ToString()
		{
			// Example: Location I, Size X, Nesting [1, 2] gives "IX1.2", with no leading "%". A
			// Nil size prints as "Nil", and a null Nesting leaves the numeric part empty.
			return 
				// ReSharper disable once UseStringInterpolation
				string.Format("{0}{1}{2}",
					Location,
					Size,
					(Nesting ?? new List<int>()).Aggregate("", (res, next) => res == "" ? next.ToString() : $"{res}.{next}")
				);
		}


		/// <summary>
		/// Constructor. Used when variable is not sized yet.
		/// </summary>
		/// <param name="location">Location.</param>
		/// <param name="size">Size can only be Unknown here.</param>
		/// <param name="nesting">Nesting.</param>
		public DirectVariable(LocationEnum location, SizeEnum size, List<int> nesting) : this(location, size)
		{
			// The list is kept by reference, so later changes to it by the caller show up in
			// ToString.
			Nesting = nesting;
		}


		/// <summary>
		/// Constructor. Used when attribute Nesting is not needed.
		/// </summary>
		/// <param name="location">Location.</param>
		/// <param name="size">Size can be neither Unknown nor Nil here.</param>
		public DirectVariable(LocationEnum location, SizeEnum size)
		{
			Location = location;
			Size = size;
		}


		public LocationEnum Location { get; }


		public SizeEnum Size { get; }


		/// <summary>
		/// Null when the two-argument constructor is used; ToString treats null as an empty list.
		/// </summary>
		public List<int> Nesting { get; }
	}
}

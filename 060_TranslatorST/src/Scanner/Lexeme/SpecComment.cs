using System;

namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// Shows special comments which are aggregated at appropriate declarations.
	///	"The provision of special comments is just as important during the development of the application software as is the declaration and naming technique applied to the application software."
	/// </summary>
	/// <example>
	/// <code>
	/// <![CDATA[
	///	declare (* sc *)
	///		sc: c_special_comment;
	///	end_declare
	/// ]]>
	/// </code>
	/// </example>
	[Serializable]
	public class SpecComment : ILexeme, IDeclaration
	{
		/// <summary>
		/// Kept exactly as passed in, with no trimming or null check; ToString hands it back
		/// unchanged.
		/// </summary>
		readonly string comment;


		public SpecComment(string comment)
		{
			this.comment = comment;
		}


		public override string ToString()
		{
			return comment;
		}


		/// <summary>
		/// This method can not be used because of <c>SpecComment</c> isn't variable.
		/// </summary>
		/// <exception cref="NotImplementedException">Always.</exception>
		public void CheckDeclare()
		{
			throw new NotImplementedException();
		}


		/// <summary>
		/// This method can not be used because of <c>SpecComment</c> isn't variable.
		/// </summary>
		/// <exception cref="NotImplementedException">Always.</exception>
		public string Declare()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// This property is unused because of specific of SpecComment.
		/// </summary>
		/// <exception cref="NotSupportedException">Always.</exception>
		public string Name
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// This property is unused because of specific of SpecComment.
		/// </summary>
		/// <exception cref="NotSupportedException">Always.</exception>
		public object Tag
		{
			// Both accessors throw, so nothing can be attached to a special comment through Tag.
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
	}
}

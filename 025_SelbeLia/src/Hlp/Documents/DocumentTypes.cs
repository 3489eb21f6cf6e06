/*
 * Builds a read-only list of document types in the constructor by walking every type that
 * IDocTypes reports. A type whose code equals DocBaseTypes.UserTypesMin adds one entry for each of
 * its subtypes. Any other type adds a single entry. Each entry copies the name and both type IDs
 * returned by GetSubType.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Documents
{
	/// <summary>
	/// Список типов документов.
	/// </summary>
	public class DocumentTypesHlp : ReadOnlyCollection<DocumentType>
	{
		private readonly IDocTypes _docTypes;

		public DocumentTypesHlp( IDocTypes docTypes ) : base( new List<DocumentType>() )
		{
			_docTypes = docTypes;
			for( var i = 0; i < _docTypes.TypesCount; i++ )
			{
				int type;
				string typeID;
				_docTypes.GetType( i, out type, out typeID );
				if (type == (int) DocBaseTypes.UserTypesMin)
				{
					// Это общий тип, только его подтипы настоящие
					for( var j = 0; j < _docTypes.get_SubTypesCount( i ); j++ )
					{
						AddDocType( i, j );
					}
				}
				else
				{
					// The value -1 marks a type taken without a subtype; it is passed to
					// GetSubType unchanged and stored in SubType.
					AddDocType( i, -1 );
				}
			}
		}

		private void AddDocType(int type, int subType)
		{
			string name, strTypeID;
			int typeID;
			_docTypes.GetSubType( type, subType, out name, out strTypeID, out typeID );
			Items.Add( new DocumentType
			{
				Name = name,
				strTypeID = strTypeID,
				SubType = subType,
				Type = type,
				TypeID = typeID
			} );
		}
	}

	public class DocumentType
	{
		public int Type;
		public int SubType;
		public string Name;
		public string strTypeID;
		public int TypeID;
	}
}

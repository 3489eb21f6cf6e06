/*
 * Turns an item path string into a list of ItemXPath.Node steps, using the base expression
 * parser's tokenizer. A leading slash yields a Root node, then each slash-separated step is read
 * as a plain name or an axis::name pair, with an optional bracketed condition compiled into a
 * delegate. Compiled conditions take the item parameter first, then any ParameterExpression values
 * from externals, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Library.Linq.ExpressionParser;

namespace AlvaVio.Framework.Core.Services.Base.XPathParser
{
	/// <summary>
	/// Разбирает путь элементов, которые являются условием.   
	/// </summary>
	internal class XPathConditionParser : ExpressionParserBase
	{
		/// <summary>
		/// Parameter list shared by every compiled condition; its order fixes the argument order of
		/// the resulting delegates.
		/// </summary>
		private List<ParameterExpression> _allParams = new List<ParameterExpression>();

		public XPathConditionParser(string expression, Dictionary<string, object> externals)
			: base(new ParameterExpression[] 
                { global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "") },
				expression, externals==null ? new object[0] : new object[] { externals })
        {
			_allParams.Add(it);

			if(externals != null)
				_allParams.AddRange(externals.Values.OfType<global::System.Linq.Expressions.ParameterExpression>());
        }

		public List<ItemXPath.Node> Parse ()
		{
			var result = new List<ItemXPath.Node>();

			// A leading slash makes the path absolute.
			if(token.id == TokenId.Slash) 
			{ 
                result.Add(new ItemXPath.Node() { Type = ItemXPath.NodeType.Root }); 
				NextToken(); 
			}

			while (token.id != TokenId.End)
            {
				var node = new ItemXPath.Node();
				if(token.id == TokenId.Identifier)
				{
					var id = token.text;
					NextToken(); 
					// An identifier followed by "::" names an axis; "ancestor::Folder" gives an
					// Ancestor node with RefName "Folder", while a bare "Folder" sets only
					// RefName.
					if(token.id==TokenId.Colon)
					{
						NextToken();
						ValidateToken(TokenId.Colon);
						NextToken();
						if(id=="ancestor")
							node.Type = ItemXPath.NodeType.Ancestor;
						else if(id=="link")
						{
							node.Type = ItemXPath.NodeType.Link;
							// The link type name is optional; when present it is consumed here, so
							// in "link::Owner" the identifier sets Link, not RefName.
							if(token.id == TokenId.Identifier)
							{
								node.Link = DataModel.Types.TypesManager.Instance.GetLinkType(token.text);
                                NextToken();
							}
						}
                        else if (id == "ungrouped")
                        {
                            node.Type = ItemXPath.NodeType.Ungrouped;
                        }
                        else if (id == "parent")
                        {
                            node.Type = ItemXPath.NodeType.Parent;
                        }
                        else if (id == "ungrouped_parent")
                        {
                            node.Type = ItemXPath.NodeType.UngroupedParent;
                        }
                        else if (id == "context")
                        {
                            node.Type = ItemXPath.NodeType.Context;
                        }
                        else if (id == "same")
                        {
                            node.Type = ItemXPath.NodeType.Same;
							if(token.id==TokenId.StringLiteral)
							{
								// Strips the surrounding quote characters; the literal token
								// itself is consumed further down.
								node.ConditionText = token.text.Substring(1,token.text.Length-2);
							}
                        }
						else
							throw ParseError("Invalid axis {0}",id);

						if(token.id == TokenId.Identifier)
						{
							node.RefName = token.text; 
							NextToken(); 
						}
					}
					else
						node.RefName = id;
				}

				// An asterisk or a string literal is skipped without changing the node.
				if(token.id==TokenId.Asterisk) 
					NextToken();

				if(token.id==TokenId.StringLiteral)
					NextToken();

				if(token.id==TokenId.OpenBracket)
				{
					NextToken(); 
                    int start = token.pos;
                    var cond = ParseExpression();
					node.Condition = global::System.Linq.Expressions.Expression.Lambda(cond,_allParams).Compile();
					// The condition text is cut from the raw source between the token positions
					// before and after the expression.
					node.ConditionText = text.Substring(start,token.pos-start);
					ValidateToken(TokenId.CloseBracket);
					NextToken();
				}

                result.Add(node);

				if(token.id == TokenId.End)
					break;

				// Steps must be separated by slashes; any other token fails validation.
				ValidateToken(TokenId.Slash); 
				NextToken();
			}

			return result;
		}
	}
}

/*
 * Anything holding a Value that can be read and replaced.
 */
using System.Linq.Expressions;
using TranslatorST.Expression;

namespace TranslatorST.Var
{
    public interface IValueSaver
    {
        Value Value { get; set; }
    }
}

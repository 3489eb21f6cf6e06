/*
 * Condition origin: User is zero and Predefined is one by default numbering.
 */
using System.Windows;

namespace BelvaLia.Interpreters.Core.Elements.Themes
{
    public enum ConditionType
    {
        User,
        Predefined
    }
}

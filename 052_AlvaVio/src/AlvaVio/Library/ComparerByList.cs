/*
 * Orders objects by their position in a template list, so sorting with this comparer reproduces
 * the template's order.
 */
using System.Collections;

namespace AlvaVio.Library
{
    public class ComparerByList : IComparer
    {
        private readonly IList _template;

        public ComparerByList(IList template)
        {
            _template = template;
        }

        int IComparer.Compare(object x, object y)
        {
            // Items absent from the template get index -1 and sort before every listed item.
            int xIndex = _template.IndexOf(x);
            int yIndex = _template.IndexOf(y);
            if (xIndex < yIndex)
                return -1;
            if (xIndex == yIndex)
                return 0;
            return 1;
        }

    }
}

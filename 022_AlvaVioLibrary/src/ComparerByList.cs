/*
 * Orders objects by their position in a template list, so sorting with it reproduces the
 * template's order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlvaVio.Library
{
    /// <summary>
    /// Нужен для сортировки как уже имеет список
    /// </summary>
    public class ComparerByList : IComparer
    {
        IList _template;
        public ComparerByList(IList template)
        {
            _template = template; 
        }
        #region IComparer Members

        int IComparer.Compare(object x, object y)
        {
            // IndexOf returns -1 for an item missing from the template, so such items sort before
            // all listed ones and compare equal to each other; e.g. with template [a,b],
            // Compare(c,b) is -1 against 1, giving -1.
            int x1 = _template.IndexOf(x);
            int y1 = _template.IndexOf(y);
            if (x1 < y1) return -1;
            else
                if (x1 == y1) return 0;
                else return 1;
            
        }

        #endregion
    }
}

/*
 * Builds element Ids from a type's name plus a counter. It picks the lowest number, from 1 upward,
 * that no item in the container already uses as its Id.
 */
using System;
using System.Collections.Generic;


namespace BelvaLia.Interpreters.Core.Elements
{
    public class ElementIdCreationService
    {
        public string CreateName(System.Collections.IEnumerable container, Type dataType)
        {
            int index = 1;
            string name = string.Format("{0}{1}", dataType.Name, index);
            bool taken = true;
            while (taken)
            {
                // IsValidName always returns true, so each pass starts as untaken and only a
                // clashing Id marks the name taken.
                taken = !IsValidName(name);
                foreach (var item in container)
                {
                    // Each item is cast to IRenderable, so any other item type throws
                    // InvalidCastException. For example, with existing Ids LabelElement1 and
                    // LabelElement2 and type LabelElement, the loop returns LabelElement3.
                    if (((IRenderable)item).Id.Equals(name))
                    {
                        taken = true;
                        break;
                    }
                }
                if (taken)
                {
                    index++;
                    name = string.Format("{0}{1}", dataType.Name, index);
                }
            }
            return name;
        }

        public bool IsValidName(string name)
        {
            return true;
        }
    }
}

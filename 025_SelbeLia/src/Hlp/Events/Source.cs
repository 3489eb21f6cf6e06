using System;

namespace SelbeLia.Hlp.Events
{
    /// <summary>
    /// One entry of a filter's source list: "#&lt;id&gt;" names the object by its ID, any other
    /// text by its name relative to the current item. An optional ":&lt;condition&gt;" suffix
    /// limits the entry to one condition; without it (Condition -1) every condition matches.
    /// </summary>
    public class Source
    {
        public int Id { get; private set; }

        public int Condition { get; private set; }

        /// <summary>
        /// Null when the text names no object.
        /// </summary>
        public static Source New(string text, ITreeItemHlp currentItem)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            int condition = -1;
            int colon = text.LastIndexOf(':');
            if (colon > 0 && int.TryParse(text.Substring(colon + 1), out condition))
                text = text.Substring(0, colon);
            else
                condition = -1;

            int id;
            if (text.StartsWith("#"))
            {
                if (!int.TryParse(text.Substring(1), out id))
                    return null;
            }
            else
            {
                if (currentItem == null)
                    return null;
                var item = currentItem.GetChild(text, false);
                if (item == null)
                    return null;
                id = item.ID;
            }
            return new Source { Id = id, Condition = condition };
        }
    }
}

/*
 * Jpg-file document using the default request class, ranked by its display name.
 */
using System;
using SelbeLia.Hlp;

namespace BusinessLogic.Documents
{
    public class Mnemosheme : Document
    {
        public Mnemosheme(IAttributeHlp attribute) : base(attribute) { }
        public override String FileExtension { get { return "jpg"; } }
        public override int Order
        {
            get
            {
                // Two fixed names rank 0 and 1; any other name ranks 2, then sorts by Name.
                if (Name == "Мнемосхема")
                    return 0;
                if (Name == "Окно объекта")
                    return 1;
                return 2;
            }
        }
    }
}

/*
 * A mutable line and column position that a scanner advances one character at a time. NewLine
 * moves to the next line and resets the column to 0. Clone takes a snapshot, because the instance
 * itself changes in place. ToString gives text such as "{3, 7}".
 */
using System;

namespace TranslatorST.Auxiliary
{
    [Serializable]
    public class Region
    {
        public int Line { get; private set; }
        public int Column { get; private set; }
        
        public Region(int line,int column)
        {
            Line = line;
            Column = column;
        }

        public void NewChar()
        {
            Column++;
        }

        public void NewLine()
        {
            Line++;
            Column = 0;
        }

        public Region Clone()
        {
            return new Region(Line,Column);
        }

        public override string ToString()
        {
            return "{"+Line+", "+Column+"}";
        }
    }
}

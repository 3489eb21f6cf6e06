// Stand-in for Stimulsoft's editor of a column's data type (Stimulsoft.Base.Design), not
// served: the type is edited as text through the property's converter.
using System.Drawing.Design;

namespace Stimulsoft.Base.Design
{
    public class StiTypeEditor : UITypeEditor
    {
    }
}

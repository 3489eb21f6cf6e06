/*
 * Cuts down the property list shown for an RS port. When the current protocol's driver ID is 1,
 * only BaudRate and Number stay visible. Any other driver gets the full base list unchanged. The
 * port and its current protocol must be non-null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using AlvaVio.Library;
using SelbeLia.Common.PropPage;
using AlvaVio.Library.Persistence;

namespace Controllers.Ports
{
    public class RSPropConvertor : PropDispNameTypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var instance = (RSInstance)context.Instance;
            var pdc = base.GetProperties(context, value, attributes);
            if (instance.CurrentProtocol.Protocol.DriverID != 0x01)
                return pdc;
            PropertyDescriptorCollection pdc1 = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor pd in pdc)
            {
                // Properties are matched by name, so renaming either property would hide it for
                // driver 1.
                if (pd.Name == "BaudRate" || pd.Name == "Number")
                {                   
                    pdc1.Add(pd);
                }
            }
            return pdc1;
        }
 
    }
}

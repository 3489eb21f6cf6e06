using System.Reflection;

namespace AlvaVio.Library.Interop.WinAPI
{
    public static class Util
    {
        /// <summary>
        /// Reads a property of a COM object by its DISPID through IDispatch (DISPATCH_PROPERTYGET).
        /// </summary>
        public static object GetProperty(object comObject, int dispid)
        {
            return comObject.GetType().InvokeMember("[DISPID=" + dispid + "]", BindingFlags.GetProperty, null,
                comObject, null);
        }
    }
}

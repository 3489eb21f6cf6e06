/*
 * Windows Forms counterpart of the WPF drag helper: it reads tree-object paths from DragEventArgs
 * in the same two custom formats and resolves them in the current project. It also accepts a raw
 * data object, through HasTreeObject and GetTreeObject, for callers that hold only the payload.
 * The single-object format is one BSTR path. The group format lists the parent name, then child
 * names separated by newlines.
 */
using System;
using System.Windows.Forms;
using SelbeLia.Hlp;
using AlvaVio.Library.Interop;
using System.IO;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Extensions.Simple;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Linq;

namespace SelbeLia.GUI.ProjectTrees
{
    public class DragAndDropHlp
    {
        public static string GetTreeObjectName(DragEventArgs e)
        {
            try
            {
                // A missing format leaves stream null, and the catch turns the resulting exception
                // into an empty string.
                var stream = e.Data.GetData("MS_TREE_OBJECT") as MemoryStream;
                var reader = new COMStreamReader(stream);
                var ret = reader.ReadBSTR();
                // Rewinding lets later calls read the same stream again.
                stream.Position = 0;
                return ret;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static bool HasTreeObject(object data)
        {
            // Anything that is not a Windows Forms IDataObject, including null, counts as having
            // no tree object.
            var source = data as IDataObject;
            if (source == null)
                return false;
            return source.GetDataPresent("MS_TREE_OBJECT");
        }

        public static ITreeObjectHlp GetTreeObject(object data)
        {
            string path;
            try
            {
                // A wrong type throws here and lands in the catch, as does a missing format.
                var source = (IDataObject) data;
                var stream = source.GetData("MS_TREE_OBJECT") as MemoryStream;
                var reader = new COMStreamReader(stream);
                path = reader.ReadBSTR();
                stream.Position = 0;
            }
            catch
            {
                // On any failure the empty path still goes to Item, not SafeItem as elsewhere in
                // this class.
                path = string.Empty;
            }

            return SelbeLiaHlp.Instance.CurrentProject.Item(path);
        }

        public static bool IsScadaTreeObject(DragEventArgs e)
        {
            return e.Data.GetData("MS_TREE_OBJECT") is MemoryStream;
        }

        public static bool IsScadaTreeObjects(DragEventArgs e)
        {
            return e.Data.GetData("VAV_SEL_GROUP") is MemoryStream;
        }


        public static string GetTreeObjectsNames(DragEventArgs e)
        {
            try
            {
                var stream = e.Data.GetData("VAV_SEL_GROUP") as MemoryStream;
                var reader = new COMStreamReader(stream);
                var ret = reader.ReadBSTR();
                stream.Position = 0;

                return ret;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static System.Collections.Generic.IEnumerable<ITreeObjectHlp> Get(DragEventArgs e)
        {
            string str = GetTreeObjectsNames(e);
            // For example, "Folder\nA\nB" gives the parent "Folder" and the children "A" and "B".
            var names = str.Split('\n');
            var parentName = names[0];
            var parent = SelbeLiaHlp.Instance.CurrentProject.SafeItem(parentName) as ITreeItemHlp;
            // An unresolved parent yields an empty sequence rather than null.
            if (parent.IsNull()) return CollectionEx.Generate<ITreeObjectHlp>();
            var objects = names.SubArray(1, names.Length - 1);
            // Each remaining name is looked up under the parent, and names it cannot resolve are
            // skipped.
            var res = from name in objects
                      select new { name, obj = parent.GetChild(name, false) } into f
                      where f.obj.NotNull()
                      select f.obj;
            // ToArray runs the lookups now instead of on each enumeration.
            return res.ToArray();
        }

        public static bool IsPin(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            return hlp != null && hlp.IsPinNotPout;
        }

        public static bool IsPout(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            // Pout means a pin object whose IsPinNotPout is false.
            return hlp != null && !hlp.IsPinNotPout;
        }

        public static bool IsPinOrPout(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            return hlp != null;
        }

        public static T Get<T>(DragEventArgs e) where T : ITreeObjectHlp
        {
            // Resolves the single-object path with SafeItem, typed as T.
            return SelbeLiaHlp.Instance.CurrentProject.SafeItem<T>(GetTreeObjectName(e));
        }
    }
}

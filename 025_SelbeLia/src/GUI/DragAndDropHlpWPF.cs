/*
 * Reads drag-and-drop payloads for WPF DragEventArgs in two custom formats. The single-object
 * format holds one BSTR path. The group format holds newline-separated names, with the parent
 * first and its children after it. Paths are resolved against the current project, and the pin
 * checks build on the single-object lookup.
 */
using System;
using System.IO;
using SelbeLia.Hlp;
using AlvaVio.Library;
using AlvaVio.Library.Extensions.Simple;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Linq;
using System.Windows;
using System.Linq;
using AlvaVio.Library.Interop.WinAPI;

namespace SelbeLia.GUI
{
    public class DragAndDropHlpWPF
    {
        public static string GetTreeObjectName(DragEventArgs e)
        {
            try
            {
                // If the format is absent, stream is null and the accesses below throw, so the
                // catch returns an empty string.
                var stream = e.Data.GetData("MS_TREE_OBJECT") as MemoryStream;
                var reader = new COMStreamReader(stream);
                var ret = reader.ReadBSTR();
                // The position is rewound so the same data object can be read again, as IsPin and
                // Get<T> do.
                stream.Position = 0;
                return ret;
            }
            catch (Exception)
            {
                return string.Empty;
            }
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
            var str = GetTreeObjectsNames(e);
            // For example, "Folder\nA\nB" yields the parent "Folder" and the children "A" and "B".
            var names = str.Split('\n');
            var parentName = names[0];
            var parent = SelbeLiaHlp.Instance.CurrentProject.SafeItem(parentName) as ITreeItemHlp;
            if (parent.IsNull()) return CollectionEx.Generate<ITreeObjectHlp>();
            // Everything after the parent's name is taken as a child name.
            var objects = names.SubArray(1, names.Length - 1);
            // Names that the parent cannot resolve are silently dropped.
            var res = from name in objects
                      select new { name, obj = parent.GetChild(name, false) } into f
                      where f.obj.NotNull()
                      select f.obj;
            // Materialized here so that the lookups run once, at call time.
            return res.ToArray();
        }

        public static bool IsPin(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            // A single dragged pin that reports IsPinNotPout; a missing or non-pin object gives
            // false.
            return hlp != null && hlp.IsPinNotPout;
        }

        public static bool IsPout(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            return hlp != null && !hlp.IsPinNotPout;
        }

        public static bool IsPinOrPout(DragEventArgs e)
        {
            var hlp = Get<ITreePinHlp>(e);
            return hlp != null;
        }

        public static T Get<T>(DragEventArgs e) where T: ITreeObjectHlp
        {
            // An empty path from a failed read goes to SafeItem unchanged.
            return SelbeLiaHlp.Instance.CurrentProject.SafeItem<T>(GetTreeObjectName(e));
        }
    }
}

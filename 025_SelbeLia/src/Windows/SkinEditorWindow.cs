/*
 * Hosts a SkinEditor in a window whose title and 800×400 size are set in OnInit. The constructors
 * only pass an owner handle and/or a resource owner to the base. Project, TemplatesPath and
 * Preview keep no state of their own and read and write the hosted editor through WindowContent.
 */
using System.ComponentModel.Design;
using System.Windows;
using AlvaVio.Library.Windows;
using SelbeLia.Hlp;
using AlvaVio.Library.Templates_Styles;
using SelbeLia.Templates_Styles;

namespace SelbeLia.Windows
{
    public class SkinEditorWindow : CustomWindow<SkinEditor>
    {
        protected override void OnInit()
        {
            Title = "Редактор уровней";
            // Fixed starting size. OnInit sets it every time it runs, regardless of which
            // constructor was used.
            Width = 800;
            Height = 400;
        }

        public SkinEditorWindow() { }
        public SkinEditorWindow(FrameworkElement ResOwner) : base(ResOwner) { }
        public SkinEditorWindow(System.IntPtr Own) : base(Own) { }
        public SkinEditorWindow(System.IntPtr Own, FrameworkElement ResOwner) : base(Own, ResOwner) { }

        public IProjectHlp Project
        {
            get { return WindowContent.Project; }
            set { WindowContent.Project = value; }
        }

        public string TemplatesPath
        {
            get { return WindowContent.TemplatesPath; }
            set { WindowContent.TemplatesPath = value; }
        }

        public ISkinableControl Preview
        {
            get { return WindowContent.Preview; }
            set { WindowContent.Preview = value; }
        }
    }
}

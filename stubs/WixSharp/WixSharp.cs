// Stand-in for WixSharp (not served by NuGet): only the members that 061_WixSetupLibrary calls,
// written from those callers. The project tree is kept as given; BuildMsi records it (see BuildMsi).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace WixSharp
{
    public class WixEntity
    {
        public Id Id;
        public string Name;
    }

    public class Id
    {
        public Id(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }

    public class Condition
    {
        public static readonly Condition Always = new Condition("1");
        public static readonly Condition BeingRemoved = new Condition("REMOVE=\"ALL\"");
        public Condition(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }

    public class Dir : WixEntity
    {
        public List<WixEntity> Items = new List<WixEntity>();
        public Dir(string targetPath, params WixEntity[] items) { Name = targetPath; Items.AddRange(items); }
        public Dir(Id id, string targetPath, params WixEntity[] items) : this(targetPath, items) { Id = id; }
    }

    public class Files : WixEntity
    {
        public Files(string sourcePath) { Name = sourcePath; }
    }

    public class File : WixEntity
    {
        public File(string sourcePath) { Name = sourcePath; }
    }

    public class Binary : WixEntity
    {
        public Binary(Id id, string sourcePath) { Id = id; Name = sourcePath; }
    }

    public class Property : WixEntity
    {
        public string Value;
        public Property(string name, string value) { Name = name; Value = value; }
        public Property(Id id, string value) { Id = id; Name = id.Value; Value = value; }
    }

    public class ExeFileShortcut : WixEntity
    {
        public string Target;
        public string Arguments;
        public string IconFile;
        public string WorkingDirectory;
        public Condition Condition;
        public ExeFileShortcut(string name, string target, string arguments) { Name = name; Target = target; Arguments = arguments; }
        public ExeFileShortcut(Id id, string name, string target, string arguments) : this(name, target, arguments) { Id = id; }
    }

    public enum Return { check, ignore, asyncWait, asyncNoWait }
    public enum When { Before, After }

    public class Step
    {
        public static readonly Step InstallFiles = new Step("InstallFiles");
        public static readonly Step RemoveFiles = new Step("RemoveFiles");
        public Step(string value) { Value = value; }
        public string Value { get; }
    }

    public delegate ActionResult CustomActionMethod(Session session);

    public class Action : WixEntity
    {
        public Return Return;
        public When When;
        public Step Step;
        public Condition Condition;
    }

    public class ElevatedManagedAction : Action
    {
        public CustomActionMethod Method;
        public ElevatedManagedAction(CustomActionMethod action, Return returnType, When when, Step step, Condition condition)
        {
            Method = action; Name = action.Method.Name; Return = returnType; When = when; Step = step; Condition = condition;
        }
    }

    public class ControlPanelInfo
    {
        public bool NoModify;
        public bool NoRepair;
        public string Manufacturer;
        public string UrlInfoAbout;
        public string Contact;
        public string ProductIcon;
    }

    public class ManagedDialogs : List<Type>
    {
        public ManagedDialogs Add<T>() where T : IManagedDialog
        {
            Add(typeof(T));
            return this;
        }
    }

    public class ManagedUI
    {
        public ManagedDialogs InstallDialogs = new ManagedDialogs();
        public ManagedDialogs ModifyDialogs = new ManagedDialogs();
    }

    public class ManagedProject : WixEntity
    {
        public delegate void SetupEventHandler(SetupEventArgs e);

        public List<WixEntity> Items = new List<WixEntity>();
        public Guid? GUID;
        public Guid? UpgradeCode;
        public Guid? ProductId;
        public ManagedUI ManagedUI;
        public string Language;
        public Version Version;
        public string BackgroundImage;
        public string BannerImage;
        public string LicenceFile;
        public string OutDir;
        public ControlPanelInfo ControlPanelInfo = new ControlPanelInfo();

        public event SetupEventHandler UILoaded;
        public event SetupEventHandler Load;
        public event SetupEventHandler BeforeInstall;
        public event Action<XDocument> WixSourceGenerated;

        public ManagedProject(string name, params WixEntity[] items) { Name = name; Items.AddRange(items); }

        /// <summary>Projects handed to BuildMsi, in order.</summary>
        public static readonly List<ManagedProject> Built = new List<ManagedProject>();

        /// <summary>
        /// Plain stand-in: writing an MSI needs the WiX toolset and Windows' msi.dll. It records the
        /// project and returns the path the MSI would have (OutDir\Name.msi); no file is written.
        /// </summary>
        public string BuildMsi(string path = null)
        {
            Built.Add(this);
            return path ?? System.IO.Path.Combine(OutDir ?? "", Name + ".msi");
        }
    }

    public class SetupEventArgs
    {
        public Session Session { get; set; }
        public ActionResult Result { get; set; }
        public bool IsInstalling { get; set; }
        public bool IsUninstalling { get; set; }
        public string InstallDir { get; set; }
    }

    public class MsiRuntime
    {
        public MsiRuntime(Session session) { Session = session; }
        public Session Session { get; }
    }

    public interface IManagedDialog
    {
        IManagedUIShell Shell { get; set; }
        MsiRuntime MsiRuntime { get; }
    }

    public interface IManagedUIShell
    {
        ManagedDialogs Dialogs { get; }
        void GoNext();
        void GoPrev();
        void Cancel();
    }

    public static class Extensions
    {
        /// <summary>Turns a file name into the identifier form the binary table uses.</summary>
        public static string Expand(this string text)
        {
            return new string(text.Select(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' ? c : '_').ToArray());
        }

        public static string Property(this Session session, string name) => session[name];

        public static ActionResult HandleErrors(this Session session, System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                session.Log(e.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        /// <summary>Writes the Binary table's stream of the given name to a file.</summary>
        public static void SaveBinary(this Session session, string binary, string file)
        {
            using (var view = session.Database.OpenView("SELECT `Data` FROM `Binary` WHERE `Name` = ?"))
            using (var name = new Record(binary))
            {
                view.Execute(name);
                using (var record = view.Fetch())
                    record.GetStream(1, file);
            }
        }

        public static System.Drawing.Image GetEmbeddedBitmap(this Session session, string binary)
        {
            using (var view = session.Database.OpenView("SELECT `Data` FROM `Binary` WHERE `Name` = ?"))
            using (var name = new Record(binary))
            {
                view.Execute(name);
                using (var record = view.Fetch())
                using (var stream = record.GetStream(1))
                    return new System.Drawing.Bitmap(stream);
            }
        }

        public static bool HasAttribute(this XElement e, string name, Func<string, bool> predicate)
        {
            var a = e.Attribute(name);
            return a != null && predicate(a.Value);
        }

        public static XElement SetAttribute(this XElement e, string name, object value)
        {
            e.SetAttributeValue(name, value);
            return e;
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            var list = items.ToList();
            foreach (var item in list) action(item);
            return list;
        }
    }
}

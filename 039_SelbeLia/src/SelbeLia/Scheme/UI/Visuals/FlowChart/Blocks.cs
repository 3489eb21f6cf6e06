/*
 * Defines the flowchart block controls. No class here has state or behaviour of its own; each only
 * points WPF's default style lookup at a style keyed by its own type, so every block's shape and
 * look come from theme resources. Each static constructor runs once, before the first instance of
 * its type is created, so the override is in place from the start. Without it, the control would
 * keep UserControl's default style key. Adding a new block means adding both a class like these
 * and a matching style keyed by its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Visuals.FlowChart
{
    /// <summary>
    /// These classes are not partial and load no XAML of their own, so what a block shows is
    /// decided by the type-keyed style and by any Content a caller assigns.
    /// </summary>
    public class CustomBlock : UserControl
    {
        /// <summary>
        /// Passing typeof(CustomBlock) as the new default makes the theme lookup match this exact
        /// type; a subclass without its own override would still resolve to this style.
        /// </summary>
        static CustomBlock() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomBlock), new FrameworkPropertyMetadata(typeof(CustomBlock)));
    }

    public class Data : UserControl
    {
        static Data() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Data), new FrameworkPropertyMetadata(typeof(Data)));
    }

    public class Delay : UserControl
    {
        static Delay() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Delay), new FrameworkPropertyMetadata(typeof(Delay)));
    }

    public class Decision : UserControl
    {
        static Decision() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Decision), new FrameworkPropertyMetadata(typeof(Decision)));
    }

    public class DirectData : UserControl
    {
        static DirectData() => DefaultStyleKeyProperty.OverrideMetadata(typeof(DirectData), new FrameworkPropertyMetadata(typeof(DirectData)));
    }

    public class Display : UserControl
    {
        static Display() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Display), new FrameworkPropertyMetadata(typeof(Display)));
    }

    public class Document : UserControl
    {
        static Document() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Document), new FrameworkPropertyMetadata(typeof(Document)));
    }

    public class InternalStorage : UserControl
    {
        static InternalStorage() => DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalStorage), new FrameworkPropertyMetadata(typeof(InternalStorage)));
    }

    public class LoopLimit : UserControl
    {
        static LoopLimit() => DefaultStyleKeyProperty.OverrideMetadata(typeof(LoopLimit), new FrameworkPropertyMetadata(typeof(LoopLimit)));
    }

    public class ManualInput : UserControl
    {
        static ManualInput() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ManualInput), new FrameworkPropertyMetadata(typeof(ManualInput)));
    }

    public class ManualOperation : UserControl
    {
        static ManualOperation() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ManualOperation), new FrameworkPropertyMetadata(typeof(ManualOperation)));
    }

    public class OffPageReference : UserControl
    {
        static OffPageReference() => DefaultStyleKeyProperty.OverrideMetadata(typeof(OffPageReference), new FrameworkPropertyMetadata(typeof(OffPageReference)));
    }

    public class PaperTape : UserControl
    {
        static PaperTape() => DefaultStyleKeyProperty.OverrideMetadata(typeof(PaperTape), new FrameworkPropertyMetadata(typeof(PaperTape)));
    }

    public class Predefined : UserControl
    {
        static Predefined() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Predefined), new FrameworkPropertyMetadata(typeof(Predefined)));
    }

    public class Preparation : UserControl
    {
        static Preparation() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Preparation), new FrameworkPropertyMetadata(typeof(Preparation)));
    }

    /// <summary>
    /// Code that imports both this namespace and System.Diagnostics must qualify this name, since
    /// both declare a type called Process.
    /// </summary>
    public class Process : UserControl
    {
        static Process() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Process), new FrameworkPropertyMetadata(typeof(Process)));
    }

    public class SequentialData : UserControl
    {
        static SequentialData() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SequentialData), new FrameworkPropertyMetadata(typeof(SequentialData)));
    }

    public class Start : UserControl
    {
        static Start() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Start), new FrameworkPropertyMetadata(typeof(Start)));
    }

    public class StoredData : UserControl
    {
        static StoredData() => DefaultStyleKeyProperty.OverrideMetadata(typeof(StoredData), new FrameworkPropertyMetadata(typeof(StoredData)));
    }

    public class Terminator : UserControl
    {
        /// <summary>
        /// The style's key must name this type, so renaming any block class here means updating its
        /// style key as well.
        /// </summary>
        static Terminator() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Terminator), new FrameworkPropertyMetadata(typeof(Terminator)));
    }
}

/*
 * Declares window option flags, the window contract that exposes them, and a delegate taking an
 * attribute and an IMnemoInfoHlp.
 */
using System;
using SelbeLia.Hlp;
using System.Windows;

namespace SelbeLia.Services.WindowService
{
    public delegate void WindowHandler(IAttributeHlp attribute, IMnemoInfoHlp info);

    /// <summary>
    /// Each option is its own bit, 1 through 64, so options combine with |; IAbstractWindow offers
    /// bool properties named after four of them.
    /// </summary>
    [Flags]
    public enum WindowOptions
    {
        DesignWindow = 1 << 0,
        RuntimeWindow = 1 << 1,
        SingletonWindow = 1 << 2,
        DialogWindowInDesign = 1 << 3,
        OpenHidden = 1 << 4,
        BindToCurrentProject = 1 << 5,
        SizeToContent = 1 << 6
    }

    public interface IAbstractWindow
    {
        string SourceID { get; }
        bool RuntimeWindow { get; }
        bool DesignWindow { get; }
        bool SingletonWindow { get; }
        bool DialogWindowInDesign { get; }
        WindowOptions Options { get; }
        void Close();
        void Invoke(Action method);
        void BeginInvoke(Action method);
    };
}

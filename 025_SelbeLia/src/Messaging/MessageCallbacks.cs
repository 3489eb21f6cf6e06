#region Disable StyleChecker for this file
// ReSharper disable MemberCanBePrivate.Global
// ReSharper disable UnusedMember.Global
#endregion

#region Disable Roslynator for this file
#pragma warning disable RCS1231 // Make parameter ref read-only.
#pragma warning disable CA1068 // CancellationToken parameters must come last.
#pragma warning disable CA1724 // The type name {name} conflicts
#endregion


namespace SelbeLia.Messaging
{
    /// <summary>
    /// Callback that takes one object parameter; its holder can read its Target and mark it through
    /// MarkForDeletion.
    /// </summary>
    public interface IExecuteWithObject
    {
        object Target { get; }

        void ExecuteWithObject(object parameter);

        void MarkForDeletion();
    }

    /// <summary>
    /// Variant that returns an object result, and has no Target and no deletion marking.
    /// </summary>
    public interface IExecuteWithObjectAndResult
    {
        object ExecuteWithObject(object parameter);
    }
}

using SelbeLia.Interfaces;

namespace SelbeLia.FB
{
  /// <summary>
  /// Function block contract: pins are reached by index, and value changes are reported by pin id.
  /// </summary>
  public interface IFB
  {
    IPinInternal GetFBPinByIndex(int index);
    void OnPinValueChanged(int pinId);
  };

  public delegate void KeyUpHandler(object sender, KeyUpHandlerArgs args);

  /// <summary>
  /// Arguments of the key release that ends an action started on key press.
  /// </summary>
  public class KeyUpHandlerArgs : System.EventArgs
  {
  }
  /// <summary>
  /// The explicit int values fix the numbering, so reordering members does not change stored or
  /// compared values.
  /// </summary>
  internal enum StopAssignmentType : int { LastKeyUp = 0, ManualAssignment = 1 };
};

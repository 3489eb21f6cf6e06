/*
 * Numbers the kinds used by PinClass.Type and get_RTPin, from 0 through 12, which cross COM as
 * integers.
 */
namespace SelbeLiaLib
{
  public enum PinTypes
  {
    PT_PIN = 0,
    PT_POUT = 1,
    PT_PINGROUP = 2,
    PT_POUTGROUP = 3,
    PT_GROUP = 4,
    PT_EVENT = 5,
    PT_PARSER = 6,
    PT_NOTHING = 7,
    ptCommon = 8,
    Value = 9,
    InteriorInput = 10,
    Leader = 11,
    Follower = 12,
  }
}

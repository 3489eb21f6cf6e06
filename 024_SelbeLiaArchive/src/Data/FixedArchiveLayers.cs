/*
 * Layer numbers: temporary data shares -1 with FirstLayer, and period layers begin at 2.
 */
namespace SelbeLia.Archive.Data {
  public sealed class FixedArchiveLayers {
    public const int FirstLayer = -1;
    public const int LayerTempData = -1;
    public const int LayerRTData = 0;
    public const int LayerRawData = 1;
    public const int FirstPeriodLayer = 2;
  }
}

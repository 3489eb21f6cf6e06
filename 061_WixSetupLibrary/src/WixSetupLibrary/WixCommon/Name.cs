namespace WixSetupLibrary.WixCommon
{
  /// <summary>
  /// Обобщенные названия Wix
  /// </summary>
  public enum Name
  {
    /// <summary>
    /// Members take implicit values 0 to 3, so reordering them changes their numbers.
    /// </summary>
    OPCCoreComponent106x86,
    OPCCoreComponent106x64,
    OPCCoreComponent105,
    GuardantDriver
  }
}

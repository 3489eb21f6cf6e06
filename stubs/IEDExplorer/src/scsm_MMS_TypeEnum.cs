// Stand-in for IEDExplorer (not served): the MMS data types of a data attribute, as the IED names them.
namespace IEDExplorer
{
    public enum scsm_MMS_TypeEnum
    {
        Structure,
        Boolean,
        BitStr,
        Integer16,
        Integer32,
        Integer64,
        Unsigned,
        Float,
        TimeOfDay
    }
}

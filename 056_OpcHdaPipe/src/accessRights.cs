/*
 * Access right values where readWritable equals readable combined with writable (1 | 2 = 3).
 */
namespace OpcHdaPipe
{
    public enum accessRights
    {
        readable = 1,
        writable = 2,
        readWritable = 3
    }
}

/*
 * Undef is 16 rather than 0, so the enum's default value matches no named member.
 */
namespace TranslatorST.DataTypes
{
    public enum TypeSize
    {
        Undef = 16,
        One = 1,
        Two = 2,
        Four = 4,
        Eight = 8
    }
}

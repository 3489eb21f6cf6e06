/*
 * SimpleActionQualifierEnum takes its values from ActionQualifierEnum, so casting between the two
 * keeps the meaning. TimedQualifierEnum starts at 0 instead of matching L = 6 through SL = 10.
 * Casting TimedQualifierEnum.L to ActionQualifierEnum gives N, so timed qualifiers need an
 * explicit mapping.
 */
namespace TranslatorST.SFC
{
    public enum SimpleActionQualifierEnum
    {
        N = ActionQualifierEnum.N,
        R = ActionQualifierEnum.R,
        S = ActionQualifierEnum.S,
        P = ActionQualifierEnum.P,
        P0 = ActionQualifierEnum.P0,
        P1 = ActionQualifierEnum.P1
    }

    public enum TimedQualifierEnum
    {
        L = 0,
        D = 1,
        SD = 2,
        DS = 3,
        SL = 4
    }
    
    public enum ActionQualifierEnum
    {
        N = 0, 
        R = 1,
        S = 2,
        P = 3,
        P0 = 4,
        P1 = 5,
        L = 6,
        D = 7,
        SD = 8,
        DS = 9,
        SL = 10
    }
}

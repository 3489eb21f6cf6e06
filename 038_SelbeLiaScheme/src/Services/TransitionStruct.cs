/*
 * Holds three public, writable string fields, each null until set, with no behavior or checks.
 */
namespace SelbeLia.Scheme.Services
{
    public class TransitionStruct
    {
        public string PrevStep;
        public string Step;
        public string Body;
    }
}

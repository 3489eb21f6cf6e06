using System;
using SelbeLiaLib;

namespace SelbeLia.RT.ObjectCall
{
    /// <summary>
    /// A set of object states (instances) of a callable object.
    /// </summary>
    [Serializable]
    public class ObjectSet
    {
        public long Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One state (instance) of a callable object; ChoiceState and AllStates are the two special
    /// entries offered before an object's own states.
    /// </summary>
    [Serializable]
    public class ObjectState
    {
        public static readonly ObjectState ChoiceState = new ObjectState { Id = (long)EObjectStateIdConstants.oscChoiceState, Name = "Выбор состояния" };
        public static readonly ObjectState AllStates = new ObjectState { Id = (long)EObjectStateIdConstants.oscAllStates, Name = "Все состояния" };

        public long Id { get; set; }
        public long SetId { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

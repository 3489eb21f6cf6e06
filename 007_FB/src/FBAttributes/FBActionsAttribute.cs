/*
 * Attribute holding the RightsEnum actions passed to its constructor; Actions returns that same
 * array, not a copy.
 */
using System;
using SelbeLia.Common;

namespace FB.FBAttributes
{
    public class FBActionsAttribute: Attribute
    {
        private readonly RightsEnum[] _actions;

        public FBActionsAttribute(params RightsEnum[] actions)
        {
            _actions = actions;
        }

        public RightsEnum[] Actions
        {
            get { return _actions; }
        }
    }
}

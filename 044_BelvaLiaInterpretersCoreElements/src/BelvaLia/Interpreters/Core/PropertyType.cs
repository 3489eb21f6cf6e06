/*
 * Kinds of property value, numbered by declaration order from Object at zero to Time at nine.
 */
using System;

namespace BelvaLia.Interpreters.Core
{
    public enum PropertyType
    {
        Object,
        Enum,
        Array,
        Number,
        Date,
        String,
        Boolean,
        FB,
        Tod,
        Time         
    }
}

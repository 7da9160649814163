/*
 * Bit flags in which Default and Itself share the value 1, and WithMembers (3) is Itself |
 * Members.
 */
using System;

namespace Library.Domain.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = 1,
        Members = 2,
        WithMembers = 3
    }
}

/*
 * Bit flags in which Default (7) is Access | Assign | InstantiatedWithFixedConstructorSignature,
 * so it leaves out InstantiatedNoFixedConstructorSignature (8).
 */
using System;

namespace Library.Domain.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}

/*
 * Bit flags in which UpdatedContent (6) combines ModifyExistingContent (2) with bit 4, which no
 * member names alone.
 */
using System;

namespace Library.Domain.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = 6
    }
}

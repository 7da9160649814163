/*
 * Names a plain list of UploaderItemState values, leaving Collection<T> behaviour unchanged.
 */
using Library.Domain.Enums;
using System.Collections.ObjectModel;

namespace Library.Domain.Models
{
    public class UploaderItemStateList : Collection<UploaderItemState>
    {

    }
}

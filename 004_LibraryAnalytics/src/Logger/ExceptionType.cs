/*
 * Classifies logged exceptions; each member's Description attribute carries its lowercase text
 * form, readable through reflection.
 */
using System.ComponentModel;

namespace Library.Analytics.Logger
{
    public enum ExceptionType
    {
        [Description("fatal")]
        Fatal,

        [Description("handled")]
        Handled,

        [Description("user")]
        User,

        [Description("unexpected")]
        Unexpected
    }
}

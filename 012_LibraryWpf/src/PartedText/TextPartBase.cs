/*
 * Common base for the plain and link segments of parted text.
 */
namespace Library.Wpf.PartedText;

public abstract class TextPartBase
{
}

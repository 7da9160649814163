/*
 * Yields a nullable number from raw byte content.
 */
namespace Library.Logic.TrianglesNumberParser
{
    public interface ITrianglesNumberParser
    {
        int? ParseNumber(byte[] content);
    }
}

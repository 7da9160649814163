/*
 * Pairs in-memory bytes with the name they are given inside an archive.
 */
namespace Library.Archives
{
    public class FileByContent
    {
        public byte[] SourceFileContent { get; set; }
        public string DestinationFileName { get; set; }
    }
}

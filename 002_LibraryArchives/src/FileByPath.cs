/*
 * Pairs a file on disk with the name it is given inside an archive.
 */
namespace Library.Archives
{
    public class FileByPath
    {
        public string SourceFilePath { get; set; }
        public string DestinationFileName { get; set; }
    }
}

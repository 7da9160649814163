/*
 * Describes one image by id, sort position and one extension string for each of two sizes.
 */
namespace Library.Domain.DTO
{
    public class ImageDto
    {
        #region Properties

        public int Id { get; set; }
        public int Sort { get; set; }
        public string SmallExt { get; set; }
        public string LargeExt { get; set; }

        #endregion
    }
}

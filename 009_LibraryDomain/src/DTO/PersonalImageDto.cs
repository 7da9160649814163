/*
 * Has the same four members as ImageDto: id, sort position and two extension strings.
 */
namespace Library.Domain.DTO
{
    public class PersonalImageDto
    {
        #region Properties

        public int Id { get; set; }
        public int Sort { get; set; }
        public string SmallExt { get; set; }
        public string LargeExt { get; set; }

        #endregion
    }
}

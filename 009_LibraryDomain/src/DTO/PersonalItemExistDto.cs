/*
 * Pairs a personal item id with a flag telling whether it exists.
 */
namespace Library.Domain.DTO
{
    public class PersonalItemExistDto
    {
        #region Properties

        public string Id { get; set; }
        public bool IsItemExist { get; set; }

        #endregion
    }
}

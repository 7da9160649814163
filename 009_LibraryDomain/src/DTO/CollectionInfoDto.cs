using System;

namespace Library.Domain.DTO
{
    /// <summary>
    /// Информация о коллекции, которая используется только для обновления кеша.
    /// </summary>
    public class CollectionInfoDto
    {
        #region Properties

        public int Id { get; set; }
        public DateTime UpdatedAt { get; set; }

        #endregion
    }
}

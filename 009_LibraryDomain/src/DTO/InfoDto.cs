/*
 * Carries two counts and a last update time as plain values.
 */
using System;

namespace Library.Domain.DTO
{
    public class InfoDto
    {
        #region Properties

        public int PartsCount { get; set; }
        public int TotalCount { get; set; }
        public DateTime LastUpdateAt { get; set; }

        #endregion
    }
}

using System;
using Library.Domain.Models;

namespace Library.Domain.DTO
{
    /// <summary>
    /// DTO объекта для сериализации списка итемов.
    /// </summary>
    public class PersonalItemDto
    {
        #region Properties        

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Название.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Id вендора.
        /// </summary>
        public int VendorId { get; set; }
        /// <summary>
        /// Тип объекта.
        /// </summary>       
        public ItemType ItemType { get; set; }
        /// <summary>
        /// Форма объекта.
        /// </summary>
        public ItemForm ItemForm { get; set; }
        /// <summary>
        /// Рендер.
        /// </summary>
        public ItemRender ItemRender { get; set; }
        /// <summary>
        /// Маппинг.
        /// </summary>
        public ItemMapping ItemMapping { get; set; }
        /// <summary>
        /// Материалы.
        /// </summary>
        public ItemMaterial[] ItemMaterials { get; set; }
        /// <summary>
        /// Id категории.
        /// </summary>
        public int CategoryId { get; set; }
        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Объект в коллекции или нет.
        /// </summary>
        public bool CanBeShared { get; set; }
        /// <summary>
        /// Дата создания.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Автор.
        /// </summary>
        public string CreatedBy { get; set; }
        /// <summary>
        /// Версия.
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// Хэш.
        /// </summary>
        public string Hash { get; set; }
        /// <summary>
        /// Размер архива в байтах.
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// Габариты в виде массива floa [W, H, L]
        /// </summary>
        public float[] Dimensions { get; set; }
        /// <summary>
        /// Рейтинг модели, основанный на фидбеке пользователей.
        /// </summary>
        public int Grade { get; set; }
        /// <summary>
        /// Количество треугольников модели, основанное на фидбеке пользователей.
        /// </summary>
        public int TrianglesNumber { get; set; }
        /// <summary>
        /// Дополнительные изображения (сериализованный список ImageDto).
        /// </summary>
        public PersonalImageDto[] AdditionalImages { get; set; }
        /// <summary>
        /// Кастомные свойства (сериализованный ItemCustomPropsDto).
        /// </summary>
        public PersonalItemCustomPropsDto CustomProps { get; set; }

        #endregion
    }
}

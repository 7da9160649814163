namespace Library.Domain.Enums
{
    /// <summary>
    /// Values come in separate numeric groups with gaps: search and drops from 1 to 8, paid
    /// creation from 11 to 14, personal creation from 21 to 24, collections at 30, 35 and 40, then
    /// 48 and 60, drops by 3D tab from 80 to 84, drops by 2D tab from 87 to 89, drops by My Items
    /// tab from 92 to 98, and drops of fixed items from 160 to 165. The fixed-item group matches
    /// the test item ids in ItemsPropertiesDto. Because the numbers are not contiguous, code should
    /// not loop over a range of values or compute one value by adding to another; it should list
    /// members by name. Each integer is the identity of a feature, so renumbering or reusing a
    /// value changes the meaning of every stored or sent value that uses it. A new feature should
    /// get an unused number, ideally inside the group it belongs to. Unknown is 0, so a feature
    /// that was never set reads as Unknown rather than as a real feature.
    /// </summary>
    public enum UserFeature
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Текстовый поиск
        /// </summary>
        TextSearch = 1,

        /// <summary>
        /// Поиск по цвету
        /// </summary>
        ColorSearch = 2,

        /// <summary>
        /// Поиск по фото
        /// </summary>
        ImageSearch = 3,

        /// <summary>
        /// Дроп модели
        /// </summary>
        DropModel = 4,

        /// <summary>
        /// Дроп ассета
        /// </summary>
        DropAsset = 5,

        /// <summary>
        /// Дроп материала
        /// </summary>
        DropMaterial = 6,

        /// <summary>
        /// Дроп мультитекстуры
        /// </summary>
        DropMultitexture = 7,

        /// <summary>
        /// Дроп коллажа
        /// </summary>
        DropCollage = 8,

        /// <summary>
        /// Создание платной модели
        /// </summary>
        CreatePaidModel = 11,

        /// <summary>
        /// Создание платного актива
        /// </summary>
        CreatePaidAsset = 12,

        /// <summary>
        /// Создание платного материала
        /// </summary>
        CreatePaidMaterial = 13,

        /// <summary>
        /// Создание платной мультитекстуры
        /// </summary>
        CreatePaidMultitexture = 14,

        /// <summary>
        /// Создание личной модели
        /// </summary>
        CreatePersonalModel = 21,

        /// <summary>
        /// Создание личного актива
        /// </summary>
        CreatePersonalAsset = 22,

        /// <summary>
        /// Создание личного материала
        /// </summary>
        CreatePersonalMaterial = 23,

        /// <summary>
        /// Создание личной мультитекстуры
        /// </summary>
        CreatePersonalMultitexture = 24,

        /// <summary>
        /// Добавление личного объекта в коллекцию
        /// </summary>
        AddPersonalItemShare = 30,

        /// <summary>
        /// Создание коллекции 
        /// </summary>
        CreateCollection = 35,

        /// <summary>
        /// Добавление объекта в коллекцию
        /// </summary>
        AddItemToCollection = 40,

        /// <summary>
        /// Сменил логин (канал для ссылки)
        /// </summary>
        ChangeChannelUrl = 48,

        /// <summary>
        /// Открыл реферальную программу
        /// </summary>
        OpenReferralProgram = 60,

        /// <summary>
        /// Дроп в 3D вкладке Models
        /// </summary>
        Drop3DTabModels = 80,

        /// <summary>
        /// Дроп в 3D вкладке Materials
        /// </summary>
        Drop3DTabMaterials = 81,

        /// <summary>
        /// Дроп в 3D вкладке Scripts
        /// </summary>
        Drop3DTabScripts = 82,

        /// <summary>
        /// Дроп в 3D вкладке HDRI
        /// </summary>
        Drop3DTabHdri = 83,

        /// <summary>
        /// Дроп в 3D вкладке Textures
        /// </summary>
        Drop3DTabTextures = 84,

        /// <summary>
        /// Дроп в 2D вкладке Models
        /// </summary>
        Drop2DTabModels = 87,

        /// <summary>
        /// Дроп в 2D вкладке Textures
        /// </summary>
        Drop2DTabTextures = 88,

        /// <summary>
        /// Дроп в 2D вкладке Photoshop
        /// </summary>
        Drop2DTabPhotoshop = 89,

        /// <summary>
        /// Дроп в вкладке My Items Models
        /// </summary>
        DropMyItemsTabModels = 92,

        /// <summary>
        /// Дроп в вкладке My Items Materials
        /// </summary>
        DropMyItemsTabMaterials = 93,

        /// <summary>
        /// Дроп в вкладке My Items Scripts
        /// </summary>
        DropMyItemsTabScripts = 94,

        /// <summary>
        /// Дроп в вкладке My Items HDRI
        /// </summary>
        DropMyItemsTabHdri = 95,

        /// <summary>
        /// Дроп в вкладке My Items Textures
        /// </summary>
        DropMyItemsTabTextures = 96,

        /// <summary>
        /// Дроп в вкладке My Items Photoshop
        /// </summary>
        DropMyItemsTabPhotoshop = 97,

        /// <summary>
        /// Дроп в вкладке My Items No Category
        /// </summary>
        DropMyItemsTabNoCategory = 98,

        /// <summary>
        /// Дроп Антивируса
        /// </summary>
        DropAntivirus = 160,

        /// <summary>
        /// Дроп Прун-Сцены
        /// </summary>
        DropPrunSceneScript = 161,

        /// <summary>
        /// Дроп скрипта 3D Club
        /// </summary>
        Drop3DClubScript = 162,

        /// <summary>
        /// Дроп модели 1 онбоординга
        /// </summary>
        DropOnboardingModel1 = 163,

        /// <summary>
        /// Дроп модели 2 онбоардинга
        /// </summary>
        DropOnboardingModel2 = 164,

        /// <summary>
        /// Дроп Скрипта 3 текстурок
        /// </summary>
		Drop3TexturesRecoveryScript = 165,
    }
}

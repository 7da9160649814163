/*
 * Describes one texture file: its file name, optional sort position, image depth and texture type.
 * Each value raises PropertyChanged through MvvmLight's Set when it changes.
 */
using GalaSoft.MvvmLight;
using Library.Domain.Enums;

namespace Library.Domain.Models
{
    public class ItemCustomPropsTextureFile : ObservableObject
    {
        /// <summary>
        /// Nullable, so a file without a Sort value has no order defined here.
        /// </summary>
        private int? _sort;
        public int? Sort
        {
            get => _sort;
            set => Set(ref _sort, value);
        }

        private string _fileName;        
        public string FileName
        {
            get => _fileName;
            set => Set(ref _fileName, value);
        }

        private int? _imageDepth;
        public int? ImageDepth
        {
            get => _imageDepth;
            set => Set(ref _imageDepth, value);
        }

        private ItemTextureType? _textureType;        
        public ItemTextureType? TextureType
        {
            get => _textureType;
            set => Set(ref _textureType, value);
        }        
    }
}

/*
 * Holds texture extras for a personal upload: a version number, summary image dimensions and type,
 * and per-file texture entries. Each value raises PropertyChanged through MvvmLight's Set when it
 * changes. The members repeat the texture members of ItemCustomProps and reuse
 * ItemCustomPropsTextureFile for the file entries.
 */
using GalaSoft.MvvmLight;
using Library.Domain.Enums;

namespace Library.Domain.Models
{
    public class PersonalItemCustomProps : ObservableObject
    {
        private int? _maxVersion;
        public int? MaxVersion
        {
            get => _maxVersion;
            set => Set(ref _maxVersion, value);
        }

        private int? _textureImageDepth;
        public int? TextureImageDepth
        {
            get => _textureImageDepth;
            set => Set(ref _textureImageDepth, value);
        }

        int? _textureImageWidth;
        public int? TextureImageWidth
        {
            get => _textureImageWidth;
            set => Set(ref _textureImageWidth, value);
        }

        private int? _textureImageHeight;        
        public int? TextureImageHeight
        {
            get => _textureImageHeight;
            set => Set(ref _textureImageHeight, value);
        }

        private ItemTextureType? _textureType;        
        public ItemTextureType? TextureType
        {
            get => _textureType;
            set => Set(ref _textureType, value);
        }
        
        /// <summary>
        /// Only replacing the array notifies. Set compares references, so edits to individual
        /// elements go unseen by bindings.
        /// </summary>
        private ItemCustomPropsTextureFile[] _textureFiles;        
        public ItemCustomPropsTextureFile[] TextureFiles
        {
            get => _textureFiles;
            set => Set(ref _textureFiles, value);
        }
    }
}

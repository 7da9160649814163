/*
 * A palette color with get-only properties: its RGB bytes, the palette indexes it stands for, and
 * whether it is drawn with a border.
 */
namespace Library.Common
{
    public class PaletteColor
    {
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public int[] Indexes { get; }
        public bool IsNeedBorder { get; }

        /// <summary>
        /// Private, so instances come only from the two internal factories, which differ only in
        /// the border flag they pass.
        /// </summary>
        private PaletteColor(byte red, byte green, byte blue, int[] indexes, bool isNeedBorder)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Indexes = indexes;
            IsNeedBorder = isNeedBorder;
        }

        internal static PaletteColor FromRgb(byte red, byte green, byte blue, params int[] indexes)
            => new PaletteColor(red, green, blue, indexes, false);

        internal static PaletteColor FromRgbWithBorder(byte red, byte green, byte blue, params int[] indexes)
            => new PaletteColor(red, green, blue, indexes, true);
    }
}

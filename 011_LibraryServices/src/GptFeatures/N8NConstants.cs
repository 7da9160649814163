namespace Library.Services.GptFeatures
{
    /// <summary>
    ///     N8N constants class.
    /// </summary>
    public static class N8NConstants
    {
        #region AnalyzeImage

        /// <summary>
        ///     Constants class for AnalyzeImage.
        /// </summary>
        public static class AnalyzeImage
        {
            /// <summary>
            ///     Tags mode.
            /// </summary>
            public const int TagsMode = 8;

            /// <summary>
            ///     Materials mode.
            /// </summary>
            public const int MaterialsMode = 16;

            /// <summary>
            ///     Form mode.
            /// </summary>
            public const int FormMode = 32;

            /// <summary>
            ///     Tags extended mode.
            /// </summary>
            public const int TagsExtendedMode = 64;
        }

        #endregion
    }
}

/*
 * Lists the colour choices as an internal enum with implicit values from Neutral at 0 through
 * White at 20, in declaration order.
 */
namespace Selnodor.TangoDropBox
{
    internal enum BoxColors
    {
        Neutral,
        Blue,
        Green,
        Red,
        Yellow,
        Purple,
        Orange,
        HotPink,
        Black,
        BlueStripes,
        Lime,
        LimeStripes,
        MetallicBlue,
        OrangeStripes,
        PurpleStripes,
        RedStripes,
        RoyalBlue,
        TieDyed,
        Turquoise,
        AmericanFlag,
        /// <summary>
        /// Appending after White keeps every existing value; inserting earlier shifts each later
        /// member's number.
        /// </summary>
        White
    }
}

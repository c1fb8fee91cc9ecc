namespace GoogleMobileAds.Api
{
    // Defines where a banner should be placed on the screen.
    public enum AdPosition
    {
        /// <summary>
        /// Top is explicitly 0; each later member counts up by one.
        /// </summary>
        Top = 0,
        Bottom
        ,
        TopLeft
        ,
        TopRight
        ,
        BottomLeft
        ,
        BottomRight
        ,
        Center
    }
}

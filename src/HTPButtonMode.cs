namespace HTPAPI
{
    /// <summary>How an HTPButton shares its behaviors among the HTPs over it.</summary>
    public enum HTPButtonMode
    {
        /// <summary>The first HTP presses the button; the others get the hover behaviors.</summary>
        SingleHTP
    }
}

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Identifies the type of value a Setting can contain
    /// </summary>
    public enum SettingType
    {
        /// <summary>
        /// Free-form text.
        /// </summary>
        Text = 0,

        /// <summary>
        /// Used for numbers.
        /// </summary>
        Numeric = 1,

        /// <summary>
        /// Each member's number is explicit and fixed, so new kinds should take unused numbers
        /// rather than renumbering existing ones.
        /// </summary>
        List = 2,

        /// <summary>
        /// Accepts a date.
        /// </summary>
        Date = 3,

        Password = 4,

        ShortlistName = 5,
    }
}

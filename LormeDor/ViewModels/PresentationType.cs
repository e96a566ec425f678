using System;

namespace LormeDor.ViewModels
{
    /// <summary>
    /// Represents the type of presentation on SHifts page
    /// </summary>
    public enum PresentationType
    {
        /// <summary>
        /// Selects between single shift presentation and accepted shift presentation on the Shifts
        /// page.
        /// </summary>
        Single,

        Accepted
    }
}

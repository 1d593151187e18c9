using System;

namespace HTPAPI
{
    /// <summary>Thrown when an HTP is used before all it needs is set.</summary>
    public class InactiveHTPException : Exception
    {
        public InactiveHTPException(string message) : base(message)
        {
        }
    }

    /// <summary>Thrown when an HTP's brake is used before all it needs is set.</summary>
    public class InactiveBrakesException : Exception
    {
        public InactiveBrakesException(string message) : base(message)
        {
        }
    }
}

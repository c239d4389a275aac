// Stand-in for Ixvera.Proglibs.Dus, the maker's assertion helper, which no registry serves.
using System;

namespace Ixvera.Proglibs.Dus
{
    /// <summary> Assertions that stop the current call with an exception.</summary>
    public static class Dus
    {
        /// <summary> Throws with the message when the condition is false.</summary>
        /// <param name="condition">What must hold.</param>
        /// <param name="message">What went wrong when it does not.</param>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Fatal(message);
        } // Assert

        /// <summary> Throws with the message.</summary>
        /// <param name="message">What went wrong.</param>
        public static void Fatal(string message)
        {
            throw new InvalidOperationException(message);
        } // Fatal
    } // Dus
} // namespace Ixvera.Proglibs.Dus

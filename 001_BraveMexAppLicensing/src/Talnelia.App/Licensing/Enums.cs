/*
 * Returns the name of T's member with the given integer value, or null when no member has it.
 */
using System;

namespace Talnelia.App.Licensing
{
    public static class Enums
    {
        public static string GetName<T>(int value)
        {
            return Enum.GetName(typeof(T), value);
        }
    }
}

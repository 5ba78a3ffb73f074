using System;
using System.Text.RegularExpressions;
namespace Zalvania.Util {
    static class StringEx {
        /// <summary>
        /// Returns at most length0 chars, for example "abcdef".GetLeft(3) gives "abc"; a shorter
        /// string comes back whole.
        /// </summary>
        public static string GetLeft(this string str0, int length0) {
            if (str0.Length < length0) {
                return str0;
            }
            return str0.Substring(0, length0);
        }
        /// <summary>
        /// Removes every non-digit and parses the rest, so "-12a3" gives 123; empty, null or
        /// overflowing input gives 0.
        /// </summary>
        public static int PharseInt(this string str0) {
            try {
                Regex r = new Regex("[^0-9]");
                return int.Parse(r.Replace(str0, ""));
            }
            catch {

            }
            return 0;
        }
        public static bool PharseBool(this string str0) {
            // Only the exact, case-sensitive text "True" gives true.
            if ("True".Equals(str0)) {
                return true;
            }
            return false;
        }
    }
}

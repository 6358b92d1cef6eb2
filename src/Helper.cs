using System;
using System.Runtime.InteropServices;

namespace Alvotro.DoPE
{
    public static class Helper
    {
        /// <summary>
        /// Declared Cdecl because memcmp in msvcrt.dll uses the C calling convention, which ties
        /// this method to Windows.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcmp", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 memcmp(byte[] b1, byte[] b2, UIntPtr count);

        /// <summary>
        /// Compares two byte arrays.
        /// </summary>
        /// <param name="b1"></param> First array
        /// <param name="b2"></param> Second array
        /// <returns>
        /// True:  Both arrays have the same length and contain the same elements
        /// False: The arrays are of a different length OR different elements.
        /// </returns>
        public static Boolean SequenceEqual(byte[] b1, byte[] b2)
        {
            // Also covers both arrays being null, which counts as equal.
            if (b1 == b2)
            {
                return true;
            }

            // A single null or a length mismatch is unequal without comparing bytes.
            if (b1 == null || b2 == null || b1.Length != b2.Length)
            {
                return false;
            }
            // Call to a function in msvcrt.dll is ~ 10x faster than iterating byte by byte in a managed loop
            return memcmp(b1, b2, new UIntPtr((UInt32)b1.Length)) == 0;
        }

		
		/// <summary>
		/// Returns the text "null" for a null reference, otherwise the object's ToString result.
		/// </summary>
		public static string ReplaceNull(object obj)
		{
			if(obj == null)
			{
				return "null";
			}
			
			return obj.ToString();
		}
    }
}

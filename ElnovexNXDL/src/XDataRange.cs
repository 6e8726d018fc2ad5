namespace Elnovex.NXDL
{
    /// <summary>
    /// The integer limits equal each type's own MinValue and MaxValue. The real limits are rounded
    /// inward: 3.4e+38 is below float.MaxValue (about 3.4028e+38) and 1.7e+308 is below
    /// double.MaxValue (about 1.797e+308). A finite value can therefore lie beyond them. The SML_
    /// values sit above the smallest normal magnitudes, about 1.18e-38 and 2.2e-308.
    /// </summary>
    public class XDataRange
    {
        /// <summary>
        /// Minimum unsigned 8 bits integer
        /// </summary>
        public const byte MIN_UINT08 = 0;
        
        /// <summary>
        /// Minimum signed 8 bits integer
        /// </summary>
        public const sbyte MIN_SINT08 = -128;

        /// <summary>
        /// Minimum unsigned 16 bits integer
        /// </summary>
        public const ushort MIN_UINT16 = 0;

        /// <summary>
        /// Minimum signed 16 bits integer
        /// </summary>
        public const short MIN_SINT16 = -32768;//0x8000

        /// <summary>
        /// Minimum unsigned 32 bits integer
        /// </summary>
        public const uint MIN_UINT32 = 0x00000000;

        /// <summary>
        /// Minimum signed 32 bits integer
        /// </summary>
        public const int MIN_SINT32 = -2147483648;//0x80000000

        /// <summary>
        /// Minimum signed 32 bits real number
        /// </summary>
        public const float MIN_REAL32 = (float)-3.4e+38;

        /// <summary>
        /// Minimum signed 64 bits real number
        /// </summary>
        public const double MIN_REAL64 = -1.7e+308;

        /// <summary>
        /// Maximum unsigned 8 bits integer
        /// </summary>
        public const byte MAX_UINT08 = 255;//0xFF

        /// <summary>
        /// Maximum signed 8 bits integer
        /// </summary>
        public const sbyte MAX_SINT08 = 127;//0x7F

        /// <summary>
        /// Maximum unsigned 16 bits integer
        /// </summary>
        public const ushort MAX_UINT16 = 65535;//0xFFFF

        /// <summary>
        /// Maximum signed 16 bits integer
        /// </summary>
        public const short MAX_SINT16 = 32767;//0x7FFF

        /// <summary>
        /// Maximum unsigned 32 bits integer
        /// </summary>
        public const uint MAX_UINT32 = 4294967295;//0xFFFFFFFF

        /// <summary>
        /// Maximum signed 32 bits integer
        /// </summary>
        public const int MAX_SINT32 = 2147483647;//0x7FFFFFFF

        /// <summary>
        /// Maximum signed 32 bits real number
        /// </summary>
        public const float MAX_REAL32 = (float)3.4e+38;

        /// <summary>
        /// Maximum signed 64 bits real number
        /// </summary>
        public const double MAX_REAL64 = 1.7e+308;

        /// <summary>
        /// Small signed 32 bits real number
        /// </summary>
        public const float SML_REAL32 = (float)1.0e-37;

        /// <summary>
        /// Small signed 64 bits real number
        /// </summary>
        public const double SML_REAL64 = 1.0e-307;

    } // nXDL::XDataRange{}

} // namespace nXDL{}

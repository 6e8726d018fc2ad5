using System;

namespace Elnovex.NXDL
{
    /// <summary>
    /// EarthR1, EarthEccen2 and EarthFlattening match WGS 84, and EarthEccen2 equals f(2 - f).
    /// EarthR2 is rounded to whole metres, so (R1 - R2) / R1 gives about 0.0033529, differing from
    /// EarthFlattening in the eighth decimal. SecPerDay is 86400, and Rad2Deg maps PI to 180.
    /// </summary>
    public class XConstants
    {
        /// <summary>
        /// 광속 ( m/s )
        /// </summary>
        public const double LightSpeed = 2.99792458e+8;

        /// <summary>
        /// 원주율.
        /// </summary>
        public const double PI = Math.PI;

        /// <summary>
        /// PI / 2
        /// </summary>
        public const double HalfPI = Math.PI / 2.0;

        /// <summary>
        /// 2 * PI
        /// </summary>
        public const double TwoPI = Math.PI * 2.0;

        /// <summary>라디안 ? 도</summary>
        public const double Rad2Deg = 180.0 / Math.PI;

        /// <summary>도 ? 라디안</summary>
        public const double Deg2Rad = Math.PI / 180.0;

        /// <summary>하루의 초 수.</summary>
        public const double SecPerDay = 60 * 60 * 24;

        /// <summary>
        /// 적도 반경 ( a1 ) ( Semimajor equatorial radius ) ㉠
        /// </summary>
        public const double EarthR1 = 6378137.0;

        /// <summary>
        /// 남북극 반경 ( b ) ( Semiminor polar radius ) ㉠
        /// </summary>
        public const double EarthR2 = 6356752.0;

        /// <summary>
        /// 이심율 ㉠
        /// </summary>
        public const double EarthEccen = 0.081819190842622;

        /// <summary>
        /// 이심율의 제곱
        /// </summary>
        public const double EarthEccen2 = 0.00669437999014;

        /// <summary>
        /// 지구타원체의 편평율
        /// </summary>
        public const double EarthFlattening = 0.0033528106647;
    } // nXDL::XConstants{}

}  // namespace nXDL

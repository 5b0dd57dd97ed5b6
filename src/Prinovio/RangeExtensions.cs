/*
 * Adds helpers on the Unity social-platform Range type, treating it as the half-open span from
 * from up to from plus count.
 */
using UnityEngine.SocialPlatforms;
using System;
using System.Linq;
using LitJson;

namespace Prinovio
{
    internal static class RangeExtensions
    {
        public static int Last(this UnityEngine.SocialPlatforms.Range range)
        {
            if (range.count == 0 )
                throw new InvalidOperationException("Empty range has no to()");
            // For from 3 and count 4, the last index is 6.
            return range.from + range.count - 1;
        }
        public static bool Contains(this UnityEngine.SocialPlatforms.Range range, int num)
        {
            return num >= range.from && num < range.from + range.count;
        }
    }
}

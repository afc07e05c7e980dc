/*
 * Gives "ios" on iPhone and "android" for every other platform, the editor and desktop included.
 */
using UnityEngine;

namespace CYDAVIK.Core.Platforms.V1
{
    public static class PlatformInfo
    {
        /// <summary>
        /// The platform part of bundle paths.
        /// </summary>
        public static string GetPlatformAsString()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                default:
                    return "android";
            }
        }
    }
}

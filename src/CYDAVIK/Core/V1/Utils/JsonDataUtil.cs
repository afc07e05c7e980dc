/*
 * Reads typed values from a LitJson JsonData by key, returning the supplied default whenever the
 * lookup or the conversion throws.
 */
using LitJson;
using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.Utils
{
    public class JsonDataUtil
    {

        //======================
        public static string StringGet(JsonData aJsonData, string aKey, string aValueDefault)
        {
            string retval = aValueDefault;
            try
            {
                // Every exception from the indexer or the cast is swallowed, leaving the default
                // in place.
                retval = (string)aJsonData[aKey];
            }
            catch (Exception)
            {
            }

            return retval;
        }
        //----------------------
        public static int IntGet(JsonData aJsonData, string aKey, int aValueDefault)
        {
            int retval = aValueDefault;
            try
            {
                // The value is used only when the explicit int cast succeeds; otherwise the
                // default is returned.
                retval = (int)aJsonData[aKey];
            }
            catch (Exception)
            {
            }
            return retval;
        }
        //----------------------
        public static float FloatGet(JsonData aJsonData, string aKey, float aValueDefault)
        {
            float retval = aValueDefault;
            try
            {
                // A fractional JSON number is read as a double; any other value is read through
                // a long cast.
                JsonData value = aJsonData[aKey];
                // 2.5 is read as a double, giving 2.5f, while 7 goes through the long cast and
                // becomes 7f; a string value throws and keeps the default.
                retval = value.IsDouble ? (float)(double)value : (long)value;
            }
            catch (Exception)
            {
            }
            return retval;
        }


    } // ::: class JsonDataUtil :::
} // ::: Namespace :::

/*
 * Stores the day the terms were accepted as a yyyyMMdd integer in PlayerPrefs and compares a
 * caller's value with it; a value of 0 always counts as accepted.
 */
using UnityEngine;
using System;

namespace CalbeTia
{
    public class Terms
    {
        public const string termsKey = "terms";
        //利用規約に同意性したか
        public static bool IsConfirm(int value = 0)
        {
            if (value == 0)
                return true;

            // With no stored acceptance, int.MaxValue makes nearly every value fail.
            int confirmValue = PlayerPrefs.GetInt(termsKey, int.MaxValue);

            if (value >= confirmValue)
                return true;
            else
                return false;
        }
        //同意の更新
        public static void Confirm()
        {
            int intDateTime = 0;
            intDateTime = int.Parse(Application.DateTime.ToString("yyyyMMdd"));
            PlayerPrefs.SetInt(termsKey, intDateTime);
        }
    }
}

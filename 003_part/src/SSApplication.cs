/*
 * Static app identity values: a version string, a build number, and store page URLs for the Core,
 * GM and TD apps on Google Play and the App Store. All are mutable public fields.
 */
using System;
using UnityEngine;

public class SSApplication : MonoBehaviour
{
    public static string Version = "5.0";
    public static int BuildNumber = 155;


    public static string CoreGoogleURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    public static string CoreAppleURL = "https://itunes.apple.com/us/app/sample-app/idYOUR_CORE_APP_ID";

    public static string GMGoogleURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    public static string GMAppleURL = "https://itunes.apple.com/us/app/sample-app/idYOUR_GM_APP_ID";

    public static string TDGoogleURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    public static string TDAppleURL = "https://itunes.apple.com/us/app/sample-app/idYOUR_TD_APP_ID";    

}

/*
 * Static iOS helpers for store rating, web page redirects and social sharing, with a struct
 * grouping the share fields.
 */
using UnityEngine;

public class IOSNative
{
    public struct SocialSharingStruct
    {
        public string text;
        public string url;
        public string image;
        public string subject;
    }

    public static void RedirectToAppStoreRatingPage(string appleId)
    {
    }

    public static void RedirectToWebPage(string urlString)
    {
    }

    /// <summary>
    /// Arguments map onto the struct by role: defaultTxt becomes text and img becomes image.
    /// </summary>
    public static void CallSocialShareAdvanced(string defaultTxt, string subject, string url, string img)
    {
        SocialSharingStruct share_variable;
        share_variable = new SocialSharingStruct();
        share_variable.text = defaultTxt;
        share_variable.url = url;
        share_variable.image = img;
        share_variable.subject = subject;
    }
}

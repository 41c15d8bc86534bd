/*
 * Sends the game's title, description and trailer link, separated by blank lines, with a subject
 * to the Android native social share call; the parameterless Share composes the text and the
 * overload forwards it.
 */
using UnityEngine;

public class GameShare : MonoBehaviour
{
    public Texture2D Image;

    public const string ApplicationLinkVK = "vk.example/gamepage";
    public const string ApplicationLinkFB = "fb.example/gamepage";
    public const string trailerLink = "https://video.example/watch?v=trailer";

    public const string Title = "Littlz Beetlz Best Smasher";
    public const string Description = "Fun, action, gimmicks and evil Boss at the end!";

    public void Share()
    {
        string shareText = string.Concat(Title, "\n\n", Description, "\n\n", trailerLink);

        Share(shareText, string.Empty, string.Empty, string.Empty);
    }

    public  void Share(string shareText, string imagePath, string url, string subject)
    {
        AndroidNative.CallSocialShare(shareText, subject);
    }
}

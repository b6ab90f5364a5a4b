using UnityEngine;

/// <summary>
/// Hands a picture and its text to the device's share sheet (StageManager.ClickShareProc).
/// </summary>
public class GeneralShare : SingletonMonoBehaviour<GeneralShare>
{
    public void shareImageWithText(string title, string text, Texture2D image)
    {
        Share.ShareSheet.Share(title, text, image);
    }
}

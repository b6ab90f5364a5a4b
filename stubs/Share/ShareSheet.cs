// Stand-in for the device share sheet (namespace Share): prints what it is handed as "[share] title / text / image WxH".
using UnityEngine;

namespace Share
{
    public static class ShareSheet
    {
        public static void Share(string title, string text, Texture2D image)
        {
            string picture = (image == null) ? "no image" : string.Format("image {0}x{1}", image.width, image.height);
            string body = (text == null) ? string.Empty : text.Replace("\r", string.Empty).Replace("\n", " | ");
            Engine.Print(string.Format("[share] {0} / {1} / {2}", title, body, picture));
        }
    }
}

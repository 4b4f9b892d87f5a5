// Stand-in for TextMesh Pro: text components whose <link="id">text</link> tags are read into linkInfo,
// laid out on one line from the component's position, CharacterWidth screen pixels a character.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";

        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                int visible = 0;
                int last = 0;
                foreach (Match tag in Regex.Matches(text ?? "", "<link=\"([^\"]*)\">(.*?)</link>|<[^>]+>"))
                {
                    visible += tag.Index - last;
                    last = tag.Index + tag.Length;
                    if (tag.Groups[1].Success)
                    {
                        string shown = Regex.Replace(tag.Groups[2].Value, "<[^>]+>", "");
                        links.Add(new TMP_LinkInfo(tag.Groups[1].Value, shown, visible));
                        visible += shown.Length;
                    }
                }
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        private readonly string id;
        private readonly string shown;
        internal readonly int firstCharacterIndex;

        internal TMP_LinkInfo(string id, string shown, int firstCharacterIndex)
        {
            this.id = id;
            this.shown = shown;
            this.firstCharacterIndex = firstCharacterIndex;
        }

        internal int length => shown.Length;
        public string GetLinkID() => id;
        public string GetLinkText() => shown;
    }

    public static class TMP_TextUtilities
    {
        public const float CharacterWidth = 10;
        public const float LineHeight = 20;

        /// <summary>
        /// The index of the link whose characters lie under the screen point, else -1.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var origin = text.transform.position;
            if (Math.Abs(position.y - origin.y) > LineHeight / 2)
            {
                return -1;
            }
            int character = (int)Math.Floor((position.x - origin.x) / CharacterWidth);
            var links = text.textInfo.linkInfo;
            return Array.FindIndex(links, link => character >= link.firstCharacterIndex && character < link.firstCharacterIndex + link.length);
        }
    }
}

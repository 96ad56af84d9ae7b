// Stand-in for TextMeshPro (TMPro): texts, an input field and link lookup. Not the real package:
// a text is laid out as one line, one unit a character, with its tags left out.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro {
    public class TMP_Text : MonoBehaviour {
        [SerializeField]
        private string m_text = string.Empty;

        public string text {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }

        public RectTransform rectTransform => transform;

        public TMP_TextInfo textInfo => new TMP_TextInfo(m_text);

        /// <summary>
        /// The text as a reader sees it, without its tags.
        /// </summary>
        public string GetParsedText() => Regex.Replace(m_text, "<[^>]*>", string.Empty);
    }

    public class TextMeshProUGUI : TMP_Text { }

    public struct TMP_LinkInfo {
        internal string linkID;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public string GetLinkID() => linkID;
    }

    public class TMP_TextInfo {
        public TMP_LinkInfo[] linkInfo;

        /// <summary>
        /// Finds each &lt;link="id"&gt;…&lt;/link&gt; with its place among the shown characters.
        /// </summary>
        internal TMP_TextInfo(string text) {
            var links = new List<TMP_LinkInfo>();
            int shown = 0, end = 0;
            var open = new TMP_LinkInfo();
            foreach (Match tag in Regex.Matches(text, "<[^>]*>")) {
                shown += tag.Index - end;
                end = tag.Index + tag.Length;
                var link = Regex.Match(tag.Value, "^<link=\"(.*)\">$");
                if (link.Success) {
                    open = new TMP_LinkInfo { linkID = link.Groups[1].Value, linkTextfirstCharacterIndex = shown };
                } else if (tag.Value == "</link>" && open.linkID != null) {
                    open.linkTextLength = shown - open.linkTextfirstCharacterIndex;
                    links.Add(open);
                    open = new TMP_LinkInfo();
                }
            }
            linkInfo = links.ToArray();
        }
    }

    public static class TMP_TextUtilities {
        /// <summary>
        /// Index of the link holding the position's x, counted in characters, else -1.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) =>
            Array.FindIndex(text.textInfo.linkInfo, link =>
                position.x >= link.linkTextfirstCharacterIndex && position.x < link.linkTextfirstCharacterIndex + link.linkTextLength);
    }

    public class TMP_InputField : MonoBehaviour {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        [SerializeField]
        private string m_Text = string.Empty;

        /// <summary>
        /// Setting a different text raises onValueChanged.
        /// </summary>
        public string text {
            get => m_Text;
            set {
                value ??= string.Empty;
                if (value == m_Text) {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

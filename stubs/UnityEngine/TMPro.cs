// Stand-in for TextMeshPro (TMPro): text with a per-character quad mesh split into lines, and the
// dropdown's selected value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LineInfo
    {
        public int firstCharacterIndex, lastCharacterIndex;
    }

    public struct TMP_CharacterInfo
    {
        public int materialReferenceIndex, vertexIndex;
        public bool isVisible;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int lineCount;
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] private string textValue = "";
        private float characterWidth = 10;
        private float lineHeight = 20;

        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        /// <summary>
        /// The vertices last sent for display by UpdateVertexData.
        /// </summary>
        public Vector3[] displayedVertices { get; private set; } = new Vector3[0];

        public string text
        {
            get => textValue;
            set
            {
                textValue = value ?? "";
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Lays the text out again: one line per line of text, one quad of four vertices per visible
        /// character. A white-space character takes its place in the line but has no quad, and its
        /// vertexIndex is where the next quad begins.
        /// </summary>
        public void ForceMeshUpdate()
        {
            var lines = textValue.Split('\n');
            var chars = new List<TMP_CharacterInfo>();
            var verts = new List<Vector3>();
            textInfo.lineInfo = new TMP_LineInfo[lines.Length];
            for (int line = 0; line < lines.Length; line++)
            {
                textInfo.lineInfo[line].firstCharacterIndex = chars.Count;
                for (int i = 0; i < lines[line].Length; i++)
                {
                    bool visible = !char.IsWhiteSpace(lines[line][i]);
                    chars.Add(new TMP_CharacterInfo { vertexIndex = verts.Count, isVisible = visible });
                    if (!visible)
                    {
                        continue;
                    }
                    float x = i * characterWidth;
                    float y = -line * lineHeight;
                    verts.Add(new Vector3(x, y - lineHeight));
                    verts.Add(new Vector3(x, y));
                    verts.Add(new Vector3(x + characterWidth, y));
                    verts.Add(new Vector3(x + characterWidth, y - lineHeight));
                }
                textInfo.lineInfo[line].lastCharacterIndex = chars.Count - 1;
                if (line < lines.Length - 1) chars.Add(new TMP_CharacterInfo { vertexIndex = verts.Count });
            }
            textInfo.lineCount = lines.Length;
            textInfo.characterInfo = chars.ToArray();
            textInfo.meshInfo[0].vertices = verts.ToArray();
        }

        public void UpdateVertexData() => displayedVertices = (Vector3[])textInfo.meshInfo[0].vertices.Clone();
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public int value;
    }
}

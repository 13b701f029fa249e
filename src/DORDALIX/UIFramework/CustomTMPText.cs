using TMPro;
using UnityEngine;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 自定义文本
    /// </summary>
    public class CustomTMPText : TextMeshProUGUI
    {
        /// <summary>
        /// 行偏移量
        /// </summary>
        public Vector3 LineOffset;

        /// <summary>
        /// Rebuilds the mesh, then shifts each line i by i*LineOffset, so line 0 stays put and line
        /// 2 moves by twice the offset.
        /// </summary>
        private void UpdateOffsetVertex()
        {
            this.ForceMeshUpdate();
            //每行遍历，对每个顶点增加偏移量
            for (int i = 0; i < textInfo.lineCount; i++)
            {
                int firstCharacterIndex = textInfo.lineInfo[i].firstCharacterIndex;
                int lastCharacterIndex = textInfo.lineInfo[i].lastCharacterIndex;
                Vector3 offset = i * LineOffset;//计算每行偏移量
                // Each visible character is a quad of four vertices starting at vertexIndex, hence
                // the four identical shifts. An invisible one has no quad of its own to shift.
                for (int j = firstCharacterIndex; j <= lastCharacterIndex; j++)
                {
                    TMP_CharacterInfo charInfo = textInfo.characterInfo[j];//获取文字信息
                    if (!charInfo.isVisible)
                    {
                        continue;
                    }
                    TMP_MeshInfo meshInfo = textInfo.meshInfo[charInfo.materialReferenceIndex];//获取网格信息
                    int vertexIndex = charInfo.vertexIndex;//获取文字在已显示的顶点索引
                    meshInfo.vertices[vertexIndex + 0] += offset;//顶点坐标增加偏移
                    meshInfo.vertices[vertexIndex + 1] += offset;//顶点坐标增加偏移
                    meshInfo.vertices[vertexIndex + 2] += offset;//顶点坐标增加偏移
                    meshInfo.vertices[vertexIndex + 3] += offset;//顶点坐标增加偏移
                }
            }

            UpdateVertexData();//刷新显示顶点
        }

        /// <summary>
        /// Runs every frame because ForceMeshUpdate resets the vertices, which would erase the
        /// offset otherwise.
        /// </summary>
        private void LateUpdate()
        {
            UpdateOffsetVertex();
        }
    }
}

/*
 * Spawns NumberOfNPC yellow "@" glyphs at size 96 at the world origin when the scene starts. It
 * uses TextMeshPro components when SpawnType is 0 and legacy TextMesh components drawn with
 * TheFont for any other value, so all copies stack on the same point.
 */
using UnityEngine;using System.Collections;

namespace TMPro.Examples
{

    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// Zero selects TextMeshPro; every other value selects the TextMesh branch.
        /// </summary>
        public int SpawnType = 0;
        public int NumberOfNPC = 12;

        /// <summary>
        /// Read only in the TextMesh branch, where its material is read, so it must be assigned
        /// whenever SpawnType is nonzero.
        /// </summary>
        public Font TheFont;


        void Awake()
        {

        }


        // Use this for initialization
        void Start()
        {
            // When NumberOfNPC is zero or negative, nothing is spawned.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer takes the font's material so the mesh draws with that font's
                    // glyphs.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }






    }
}

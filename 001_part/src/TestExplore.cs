/*
 * A test screen built on Unity's immediate-mode GUI. Each OnGUI pass lists the descriptions of
 * logged exploration events in a left area, newest first. It also draws a right-hand column of
 * buttons. Each resource button appends one randomized ExplorationEvent for its resource kind, and
 * Clear empties the list. Every event gets a coin-flip flag, zero to four random entity
 * discoveries, false, and a random amount whose range depends on the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestExplore : MonoBehaviour {

    /// <summary>
    /// The buttons in OnGUI fill this list, and the left area reads it back on each pass.
    /// </summary>
    public List<ExplorationEvent> explorations = new List<ExplorationEvent>();
    public GUIStyle style;

	// Handles the rendering of events and handled from the GUI API
	public void OnGUI()
    {
        // The area ends 192 pixels short of the right edge. The button column starts at
        // Screen.width - 128, so a 64-pixel gap lies between them.
        GUILayout.BeginArea(new Rect(0f, 0f, Screen.width - 192, Screen.height));
            // Walks from the end so that the most recently added event is drawn at the top.
            for (int i = explorations.Count - 1; i >= 0; i--)
            {
                GUILayout.Label(explorations[i].finalDescription, style);
                GUILayout.Space(8f);
            }
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(Screen.width - 128, 0, 128, Screen.height));
            // GUILayout.Button returns true only on the GUI event that registers the click, so one
            // click adds exactly one event.
            if (GUILayout.Button("Population", GUILayout.Height(48f)))
            {
                float evaluation = Random.value;
                // The integer overload of Random.Range excludes its upper bound, so this yields 0
                // to 4 discoveries.
                int discoveries = Random.Range(0, 5);
                List<eEntity> discover = new List<eEntity>();

                for (int i = 0; i < discoveries; i++)
                {
                    // Casts an int from 150 to 162 to eEntity, since 163 itself is excluded.
                    discover.Add((eEntity)Random.Range(150, 163));
                }

                // The amount runs from 20 to 119, because the integer upper bound is excluded.
                explorations.Add(new ExplorationEvent(eEntity.Res_Population, evaluation > 0.5 ? true : false, discover.ToArray(), false, Random.Range(20, 120)));
            }

            GUILayout.Space(24f);

            if (GUILayout.Button("Knowledge", GUILayout.Height(48f)))
            {
                float evaluation = Random.value;
                int discoveries = Random.Range(0, 5);
                List<eEntity> discover = new List<eEntity>();

                for (int i = 0; i < discoveries; i++)
                {
                    discover.Add((eEntity)Random.Range(150, 163));
                }

                // Same steps as Population, with an amount of 20 to 39.
                explorations.Add(new ExplorationEvent(eEntity.Res_XP, evaluation > 0.5 ? true : false, discover.ToArray(), false, Random.Range(20, 40)));
            }

            GUILayout.Space(24f);

            if (GUILayout.Button("Treasure", GUILayout.Height(48f)))
            {
                float evaluation = Random.value;
                int discoveries = Random.Range(0, 5);
                List<eEntity> discover = new List<eEntity>();

                for (int i = 0; i < discoveries; i++)
                {
                    discover.Add((eEntity)Random.Range(150, 163));
                }

                // Treasure amounts run from 100 to 299.
                explorations.Add(new ExplorationEvent(eEntity.Res_Gold, evaluation > 0.5 ? true : false, discover.ToArray(), false, Random.Range(100, 300)));
            }

            GUILayout.Space(24f);

            if (GUILayout.Button("Precious Metals", GUILayout.Height(48f)))
            {
                float evaluation = Random.value;
                int discoveries = Random.Range(0, 5);
                List<eEntity> discover = new List<eEntity>();

                for (int i = 0; i < discoveries; i++)
                {
                    discover.Add((eEntity)Random.Range(150, 163));
                }

                // The Precious Metals button creates a Res_Aether event with an amount of 20 to
                // 39.
                explorations.Add(new ExplorationEvent(eEntity.Res_Aether, evaluation > 0.5 ? true : false, discover.ToArray(), false, Random.Range(20, 40)));
            }

            GUILayout.Space(24f);

            if (GUILayout.Button("Clear", GUILayout.Height(48f)))
            {
                // The left area is empty from the next OnGUI pass onward.
                explorations.Clear();
            }
        GUILayout.EndArea();
    }
}

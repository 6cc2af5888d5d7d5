/*
 * Plays a frame-by-frame emote on a RawImage once start is set, loading each texture from
 * Resources by name and counting Update calls between frames. Types up to 2 and types 3 to 6 play
 * three loops and then destroy the object; type 7 loops forever.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmoteAnimation : MonoBehaviour
{
    internal int type;
    internal bool start;

    int delta;

    int phase;

    void Start()
    {
        // With delta at 1, the first Update after start shows a frame at once.
        delta = 1;
        phase = 0;
    }

    void Update()
    {
        if (!start) return;

        delta--;

        if (delta > 0) return;

        phase++;

        if (type <= 2)
        {
            if (phase == 1)
            {
                gameObject.transform.position -= new Vector3(40, -70, 0);
            }

            if (phase <= 21)
            {
                // Phase maps to frames 1 to 7 and wraps, so phase 8 shows frame 1; the last frame
                // of each loop is held for 18 updates and the others for 6. Type 1 is Laugh, and
                // any other type up to 2 is Agreement.
                int frame = phase % 7 == 0 ? 7 : phase % 7;
                gameObject.GetComponent<RawImage>().texture = Resources.Load<Texture>("anim_" + (type == 1 ? "Laugh" : "Agreement") + "_" + frame);
            } else
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

            delta = phase % 7 == 0 ? 18 : 6;
        }

        if (type >= 3 && type <= 6)
        {
            if (phase == 1)
            {
                gameObject.transform.position -= new Vector3(40, -70, 0);
            }

            if (phase <= 18)
            {
                string emotion = type == 3 ? "Excitement" : type == 4 ? "Confusion" : type == 5 ? "Love" : "Anger";
                int frame = phase % 6 == 0 ? 6 : phase % 6;
                gameObject.GetComponent<RawImage>().texture = Resources.Load<Texture>("anim_" + emotion + "_" + frame);
            } else
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

            delta = phase % 6 == 0 ? 18 : 6;
        }

        if (type == 7)
        {
            int frame = phase % 16 == 0 ? 16 : phase % 16;
            gameObject.GetComponent<RawImage>().texture = Resources.Load<Texture>("anim_Player_" + frame);

            delta = phase % 6 == 0 ? 18 : 6;
        }
    }
}

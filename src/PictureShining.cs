/*
 * While shining, each frame lowers every colour channel by 0.008 and snaps it back to 1.1 once it
 * would drop under 0.7, about 50 frames per cycle, giving a repeating pulse; otherwise the image
 * holds a fixed grey of 225/255.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureShining : MonoBehaviour
{
    // Start is called before the first frame update
    internal bool shining;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (shining)
        {
            float speed = 0.008f;
            GetComponent<RawImage>().color = new Color(GetComponent<RawImage>().color.r - speed < 0.7f ? 1.1f : GetComponent<RawImage>().color.r - speed,
                                        GetComponent<RawImage>().color.g - speed < 0.7f ? 1.1f : GetComponent<RawImage>().color.g - speed,
                                GetComponent<RawImage>().color.b - speed < 0.7f ? 1.1f : GetComponent<RawImage>().color.b - speed, 1);

        }
        else
        {
            GetComponent<RawImage>().color = new Color(225f/255f, 225f / 255f, 225f / 255f, 1);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

public class StartAnime : MonoBehaviour
{
    // Start is called before the first frame update
    int index;
    void Start()
    {
        index = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Zero-pads the frame number to three digits after "00": frame 7 loads
        // title_animation1_00007, frame 123 loads title_animation1_00123.
        gameObject.GetComponent<RawImage>().texture = Resources.Load<Texture>("title_animation1_00" + (index < 100 ? "0" : string.Empty) +(index < 10 ? "0" : string.Empty)+index);
        index++;
        // Holds on frame 159 once the animation ends.
        if (index > 159) index = 159;
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the black curtain overlay and the scene light frame by frame, and starts the delayed
/// scene loads.
/// </summary>
public class SwitchScene : MonoBehaviour
{
    public GameObject curtain;
    public bool switching;

    bool opening; //used for opening the entrance
    Color delta; //used for curtain color change
    bool changing; //used for curtain color change
    bool lightChange; //used for light intensity change
    float lightTarget = 1.0f; //used for light intensity change

    // Start is called before the first frame update
    void Start()
    {
        curtain.SetActive(true);
        opening = true;
        // The curtain starts fully opaque black so that each scene opens by fading in from black.
        curtain.GetComponent<RawImage>().color = new Color(0, 0, 0, 1);
        delta = curtain.GetComponent<RawImage>().color;
    }

    // Update is called once per frame
    void Update()
    {
        if (switching)
        {
            // Alpha rises 0.08 per frame and is clamped at 1, so a full fade from 0 takes 13
            // frames.
            curtain.GetComponent<RawImage>().color = new Color(0, 0, 0, (curtain.GetComponent<RawImage>().color.a + 0.08f > 1)? 1 : curtain.GetComponent<RawImage>().color.a + 0.08f);
        }
        if (opening)
        {
            // Alpha falls 0.08 per frame and is clamped at 0; the curtain is hidden once it
            // reaches 0.
            curtain.GetComponent<RawImage>().color = new Color(0, 0, 0, (curtain.GetComponent<RawImage>().color.a- 0.08f < 0)? 0 : curtain.GetComponent<RawImage>().color.a- 0.08f);
            if (curtain.GetComponent<RawImage>().color.a <= 0)
            {
                curtain.SetActive(false);
                opening = false;
            }
        }

        if (changing)
        {
            if (!curtain.activeInHierarchy)
            {
                curtain.SetActive(true);
            }
            // Each channel steps 0.12 towards delta and stops stepping when within 0.12 of it. For
            // example, r going from 0 to 0.5 moves 0.12, 0.24, 0.36, 0.48 and then steps 0.
            float r = (curtain.GetComponent<RawImage>().color.r <= delta.r - 0.12f) ? 0.12f : (curtain.GetComponent<RawImage>().color.r - 0.12f >= delta.r) ? -0.12f : 0;
            float g = (curtain.GetComponent<RawImage>().color.g <= delta.g - 0.12f) ? 0.12f : (curtain.GetComponent<RawImage>().color.g - 0.12f >= delta.g) ? -0.12f : 0;
            float b = (curtain.GetComponent<RawImage>().color.b <= delta.b - 0.12f) ? 0.12f : (curtain.GetComponent<RawImage>().color.b - 0.12f >= delta.b) ? -0.12f : 0;
            float a = (curtain.GetComponent<RawImage>().color.a <= delta.a - 0.12f) ? 0.12f : (curtain.GetComponent<RawImage>().color.a - 0.12f >= delta.a) ? -0.12f : 0;
            curtain.GetComponent<RawImage>().color = new Color(curtain.GetComponent<RawImage>().color.r + r, curtain.GetComponent<RawImage>().color.g + g, curtain.GetComponent<RawImage>().color.b + b, curtain.GetComponent<RawImage>().color.a + a);
            // When no channel moved this frame, snap to delta exactly to remove the leftover gap
            // below 0.12.
            if (r == 0 && g == 0 && b == 0 && a == 0)
            {
                curtain.GetComponent<RawImage>().color = delta;
            }
            // Tinting ends and the curtain hides only once the colour has reached transparent
            // black, which is the target set by LightCurtain.
            if (curtain.GetComponent<RawImage>().color.r == 0)
            {
                if (curtain.GetComponent<RawImage>().color.g == 0)
                {
                    if (curtain.GetComponent<RawImage>().color.b == 0)
                    {
                        if (curtain.GetComponent<RawImage>().color.a == 0)
                        {
                            changing = false;
                            curtain.SetActive(false);
                        }
                    }
                }
            }
        }

        if (lightChange)
        {
            // Intensity moves 0.05 per frame towards lightTarget.
            if (GameObject.Find("Directional Light").GetComponent<Light>().intensity < lightTarget)
            {
                GameObject.Find("Directional Light").GetComponent<Light>().intensity += 0.05f;
            }
            if (GameObject.Find("Directional Light").GetComponent<Light>().intensity > lightTarget)
            {
                GameObject.Find("Directional Light").GetComponent<Light>().intensity -= 0.05f;
            }
            // Steps of 0.05 rarely land on the target exactly, so within one step counts as there.
            if(Mathf.Abs(GameObject.Find("Directional Light").GetComponent<Light>().intensity - lightTarget) < 0.05f)
            {
                lightChange = false;
                // Resetting the target to 1 leaves normal brightness as the default for the next
                // change.
                lightTarget = 1;
            }
        }
    }

    /// <summary>
    /// Play switch scene animation and change current scene to the one selected.
    /// </summary>
    /// <param name="scene">The desired scene's name. Capitalized</param>
    public void switchCertainScene(string scene)
    {
        curtain.SetActive(true);
        switching = true;
        // The 0.15 s wait gives the curtain time to fade towards black before the load.
        StartCoroutine(toScene(0.15f, scene));
    }

    /// <summary>
    /// Play switch scene animation and change current scene to the one selected (customized delay available).
    /// </summary>
    /// <param name="scene">The desired scene's name. Capitalized</param>
    /// <param name="delay">The extra time to wait in seconds (in addition to the default scene switch time 0.15s)before changing the current scene</param>
    public void switchCertainScene(string scene, float delay)
    {
        curtain.SetActive(true);
        switching = true;
        StartCoroutine(toScene(0.15f + delay, scene));
    }


    IEnumerator toScene(float delay, string scene)
    {
        yield return new WaitForSeconds(delay);
        // Loading by name requires the scene to be included in the build settings.
        SceneManager.LoadScene(scene);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Both delta and changing are set only after the delay, so the tint starts late.
    /// </summary>
    internal IEnumerator DarkCurtain(float delay, Color darkness)
    {
        yield return new WaitForSeconds(delay);
        changing = true;
        delta = darkness;
    }
    internal IEnumerator LightCurtain(float delay)
    {
        yield return new WaitForSeconds(delay);
        // This only changes the target. Fading back shows only while changing is still true from
        // DarkCurtain.
        delta = new Color(0, 0, 0, 0);
    }

    internal IEnumerator LightIntensityChange(float delay, float target)
    {
        yield return new WaitForSeconds(delay);
        lightChange = true;
        lightTarget = target;
    }
}

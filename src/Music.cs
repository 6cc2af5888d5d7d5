/*
 * Keeps one Music-tagged object across scene loads; a later duplicate destroys itself in Awake.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    private void Awake()
    {
        GameObject[] music = GameObject.FindGameObjectsWithTag("Music");

        if (music.Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
}

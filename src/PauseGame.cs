/*
 * Escape, or a button calling Pause, toggles the pause canvas and freezes or resumes the game
 * through Time.timeScale.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    public Transform canvas;
    public Transform player;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    public void Pause()
    {
        if (!canvas.gameObject.activeInHierarchy)
        {
            canvas.gameObject.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            canvas.gameObject.SetActive(false);
            Time.timeScale = 1f;
        }
    }
    /// <summary>
    /// Time.timeScale outlives a scene change, so it is set back to 1; otherwise the main menu
    /// would open frozen.
    /// </summary>
    public void Restart()
    {
        GameObject.Find("Main Camera").GetComponent<SwitchScene>().switchCertainScene("MainMenu");
        canvas.gameObject.SetActive(false);
        Time.timeScale = 1f;
    }
    public void QuitRequest()
    {
        Application.Quit();
    }
}

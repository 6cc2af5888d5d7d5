/*
 * Counts the timer down each frame and shows it as minutes and seconds on the attached Text; once
 * it reaches zero, saves the NoteManager's counts to PlayerPrefs and has the camera's SwitchScene
 * load the Result scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCountDown : MonoBehaviour
{
    public float timer;
    Text timerSeconds;
    // Start is called before the first frame update
    void Start()
    {
        timerSeconds = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        // Both parts truncate toward zero, so timer 75.4 gives "01:15" and 5.9 gives "00:05".
        timerSeconds.text = "0" + ((int)(timer / 60)).ToString() + ":" + (((int)(timer % 60))<10?"0":string.Empty)+ ((int)(timer % 60)).ToString();
        if(timer <= 0)
        {
            PlayerPrefs.SetInt("Data-Delivered", GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.delivered);
            PlayerPrefs.SetInt("Data-Messed", GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.messed);
            PlayerPrefs.SetInt("Data-Reported", GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.reported);
            // Notes still in storage count as kept.
            PlayerPrefs.SetInt("Data-Kept", GameObject.Find("NoteManager").GetComponent<NoteManager>().counter.kept+GameObject.Find("NoteManager").GetComponent<NoteManager>().storage.Count);
            GameObject.Find("Main Camera").GetComponent<SwitchScene>().switchCertainScene("Result");
        }
    }
}

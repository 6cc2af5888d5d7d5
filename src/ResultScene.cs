/*
 * Shows the four end-of-game counters stored in PlayerPrefs, writing 0 for any key never saved. It
 * then picks a title and emoji from the largest counter, or "Sucker" with the emoji hidden when
 * even the largest is under 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(!PlayerPrefs.HasKey("Data-Delivered"))
        PlayerPrefs.SetInt("Data-Delivered", 0);

        if (!PlayerPrefs.HasKey("Data-Messed"))
            PlayerPrefs.SetInt("Data-Messed", 0);

        if (!PlayerPrefs.HasKey("Data-Reported"))
            PlayerPrefs.SetInt("Data-Reported", 0);

        if (!PlayerPrefs.HasKey("Data-Kept"))
            PlayerPrefs.SetInt("Data-Kept", 0);

        // Each display object must exist under these names, or Find returns null and the
        // GetComponent call throws.
        GameObject.Find("deliver_num").GetComponent<Text>().text = PlayerPrefs.GetInt("Data-Delivered").ToString();
        GameObject.Find("mess_num").GetComponent<Text>().text = PlayerPrefs.GetInt("Data-Messed").ToString();
        GameObject.Find("teacher_num").GetComponent<Text>().text = PlayerPrefs.GetInt("Data-Reported").ToString();
        GameObject.Find("kept_num").GetComponent<Text>().text = PlayerPrefs.GetInt("Data-Kept").ToString();



        // title
        // 1 - cupid, 2 - wrecker, 3 - snitch, 4 - weirdo



        int topCount = 0, titleNumber = 0;
        // Candidates are compared with a strict greater-than in the order delivered, messed,
        // reported, kept, so ties go to the earlier one: delivered 6 and kept 6 gives Cupid, while
        // kept 7 would give Weirdo.
        topCount = PlayerPrefs.GetInt("Data-Delivered");
        titleNumber = 1;
        if (PlayerPrefs.GetInt("Data-Messed") > topCount)
        {
            topCount = PlayerPrefs.GetInt("Data-Messed");
            titleNumber = 2;
        }
        if (PlayerPrefs.GetInt("Data-Reported") > topCount)
        {
            topCount = PlayerPrefs.GetInt("Data-Reported");
            titleNumber = 3;
        }
        if (PlayerPrefs.GetInt("Data-Kept") > topCount)
        {
            topCount = PlayerPrefs.GetInt("Data-Kept");
            titleNumber = 4;
        }



        // Emoji setting
        string title = string.Empty;

        // A top count under 5 gives "Sucker" with no emoji; titleNumber 0 matches none of the cases
        // below, so the emoji found here isn't touched again.
        if (topCount < 5)
        {
            title = "Sucker";
            GameObject.Find("emoji").SetActive(false);
            titleNumber = 0;
        }
        // At most one title is ever added, since titleNumber holds one value; with "Sucker" the
        // list stays empty and the title text is left as it is.
        List<string> titlesAvailable = new List<string>();
        if (titleNumber == 1)
        {
            titlesAvailable.Add("Cupid");
            GameObject.Find("emoji").GetComponent<RawImage>().texture = Resources.Load<Texture>("cupid_emoji");
        }
        if (titleNumber == 2)
        {
            titlesAvailable.Add("Wrecker");
            GameObject.Find("emoji").GetComponent<RawImage>().texture = Resources.Load<Texture>("wrecker_emoji");
        }
        if (titleNumber == 3)
        {

            titlesAvailable.Add("Snitch");
            GameObject.Find("emoji").GetComponent<RawImage>().texture = Resources.Load<Texture>("snitch_emoji");
        }
            
        if (titleNumber == 4)
        {
            titlesAvailable.Add("Weirdo");
            GameObject.Find("emoji").GetComponent<RawImage>().texture = Resources.Load<Texture>("weirdo_emoji");
        }


        // Joins the chosen titles with commas; with a single entry the result is just that name.
        for (int i = 0; i < titlesAvailable.Count; i++)
        {
            if (i != 0)
            {
                title += ", ";
            }
            title += titlesAvailable[i];
        }

        GameObject.Find("Title_Cupid").GetComponent<Text>().text = title;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

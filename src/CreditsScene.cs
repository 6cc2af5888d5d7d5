/*
 * Loads the Credits scene when its public CreditScene method is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditsScene : MonoBehaviour
{
    public void CreditScene()
    {
        SceneManager.LoadScene("Credits");
    }
}

/*
 * Menu button handlers: StartGame plays the button's sound and loads scene index 1, and Exit quits
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    [SerializeField] Button button;

    public void StartGame() 
    {
        button.GetComponent<AudioSource>().Play();
        SceneManager.LoadScene(1);
    }

    public void Exit() 
    {
        Application.Quit();
    }
}

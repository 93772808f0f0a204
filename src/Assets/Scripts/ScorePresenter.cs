/*
 * At scene start, reads the first line of score.txt, as written by GameManager, and shows it on
 * every Text tagged ScoreInfo. StreamReader throws if the file does not exist.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScorePresenter : MonoBehaviour
{
    string score = "";

    void Start()
    {
        StreamReader reader = new StreamReader("score.txt");
        score = reader.ReadLine();
        reader.Close();

        var scores = FindObjectsOfType<Text>();
        foreach (Text t in scores)
        {
            if (t.tag == "ScoreInfo")
            {
                t.text = score;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

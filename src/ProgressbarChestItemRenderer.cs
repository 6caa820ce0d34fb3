/*
 * Holds a chest's score on a progress bar: SetData stores it and shows it formatted by the
 * localization number helper, and GetScore returns the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressbarChestItemRenderer : NorletraObject {
    public Text scoreText;
    public Animator animator;
    public GameObject scoreObject;

    private int score;
    public void SetData(int score)
    {
        this.score = score;
        this.scoreText.text = _localization.GetNumbers((float)score);        
    }

    public int GetScore()
    {
        return this.score;
    }
}

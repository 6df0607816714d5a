/*
 * Animates one player's score bar. SetValues clamps the height, sets the icon and target score,
 * and starts a coroutine that greys the bar and waits a second. The coroutine then steps the bar
 * height and the score text toward their targets, ending with a short scale pop and a snap to the
 * exact height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIScoreDisplayComponent : MonoBehaviour
{
    public Image playerIcon;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI PlayerNameText;

    float targetHeight;
    int targetScore;

    public int previousScore;

    public void SetValues(float height, int _targetScore, int _playerIconIndex)
    {
        if(height < 0)
        {
            height = 0;
        }
        // A score of zero height gives a 250-unit bar, so a height of 120 targets 370; negative
        // heights count as 0.
        targetHeight = 250 + height;

        playerIcon.sprite = Singleton<DataManager>.Instance.FindIcon(_playerIconIndex);

        targetScore = _targetScore;

        StartCoroutine("SizeChangeSequence");
    }

    IEnumerator SizeChangeSequence()
    {
        float heightCounter = GetComponent<RectTransform>().sizeDelta.y;
        GetComponent<Image>().color = Color.grey;
        
        // Counting starts from the number already shown; text that isn't a number starts the count
        // at 0.
        int.TryParse(scoreText.text, out int scoreCounter);
        
        yield return new WaitForSeconds(1);
        
        // Height moves 10 per step, so the loop accepts being within 11 of the target; from 250
        // toward 370 it can stop at 360 after 11 steps. While the score is still counting one per
        // step, the height keeps stepping and can swing 10 past the target. The snap after the
        // loop corrects this.
        while (Mathf.Abs(heightCounter - targetHeight) > 11 || scoreCounter != targetScore)
        {
            // WaitForSeconds can't wait less than a frame, so there is at most one step per frame.
            yield return new WaitForSeconds(0.01f); ;
            if (heightCounter > targetHeight)
            {
                heightCounter -= 10;
            }
            else
            {
                heightCounter += 10;
            }
            if(scoreCounter > targetScore)
            {
                scoreCounter--;
            }
            else if(scoreCounter < targetScore)
            {
                scoreCounter++;
            }
            scoreText.text = scoreCounter.ToString();
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, heightCounter);
        }

        // Pops the bar larger for 0.1 seconds, then settles at the slightly taller resting scale.
        GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.2f, 1.1f);
        GetComponent<Image>().color = Color.white;
        yield return new WaitForSeconds(0.1f);
        GetComponent<RectTransform>().localScale = new Vector3(1f, 1.1f, 1f);
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, targetHeight);
    }
}

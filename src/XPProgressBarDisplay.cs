/*
 * Animates the post-match XP bar toward the next threshold in targetXps. OnEnable hides the bar
 * once the saved total reaches the last threshold; otherwise it picks the first threshold above
 * the total and starts RaiseBarSequence. The first pass shows the old total and the match and
 * public-lobby points, adds them to the saved TotalEXP, and clears the match count. Each pass then
 * fills the bar in 0.01 steps, and reaching a threshold runs UnlockSequence, which moves on and
 * starts another pass.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UdpKit.Platform.Photon;
using UnityEngine;
using UnityEngine.UI;
using JustActNatural.Networking;
using JustActNatural.Core;
using Photon.Bolt;
using Photon.Bolt.Matchmaking;

public class XPProgressBarDisplay : MonoBehaviour
{
    [SerializeField]
    private int[] targetXps = new int[0];

    public Image barFill;
    public GameObject unlockDisplay;
    public TextMeshProUGUI currentProgressNumText;
    public TextMeshProUGUI targetProgressNumText;
    public TextMeshProUGUI pointsRewardedFromMatch;
    public TextMeshProUGUI pointsRewardedForPublic;
    public AudioClip unlockSFX;

    private int _nextUnlockValue;
    /// <summary>
    /// True until the first pass has shown and added the match XP, so later passes only animate.
    /// </summary>
    private bool _firstSequenceRun;
    private int _targetXPIndex;
    private int _previousUnlockvalue;
    /// <summary>
    /// The number shown in the counter, raised by at most 1 per step toward the saved total.
    /// </summary>
    private float _oldValue;


    void OnEnable()
    {
        if(DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP >= targetXps[targetXps.Length - 1])
        {
            gameObject.SetActive(false);
            return;
        }

        // Example: thresholds 100, 250, 500 and a total of 180 give a next value of 250 at index
        // 1.
        for (int i = 0; i < targetXps.Length; i++)
        {
            if (DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP < targetXps[i])
            {
                _nextUnlockValue = targetXps[i];
                _targetXPIndex = i;
                break;

            }
        }

        _firstSequenceRun = true;

        StartCoroutine(RaiseBarSequence());
    }

 

    IEnumerator RaiseBarSequence()
    {
        targetProgressNumText.text = "/" + _nextUnlockValue.ToString();
        // At index 0 the lower bound is left unchanged, starting at 0, so the first segment begins
        // at zero XP.
        if(_targetXPIndex > 0)
        {
            _previousUnlockvalue = targetXps[_targetXPIndex - 1];
        }

        if (_firstSequenceRun)
        {          
            
            for (int i = 0; i < targetXps.Length; i++)
            {
                if (DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP < targetXps[i])
                {
                    
                    _nextUnlockValue = targetXps[i];
                    _targetXPIndex = i;
                    break;

                }
            }           
            _oldValue = DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP;
            // Example: bounds 100 and 250 with 180 XP start the bar at 80/150, about 0.53; the
            // float _oldValue makes this float division.
            barFill.fillAmount = (_oldValue - _previousUnlockvalue) / (_nextUnlockValue - _previousUnlockvalue);
            currentProgressNumText.text = _oldValue.ToString();

            yield return new WaitForSeconds(1f);

            pointsRewardedFromMatch.text = "<color=white>Points earned from match:</color> +" + NetworkGameManager.Instance.totalXPEarned.ToString();
            pointsRewardedFromMatch.gameObject.SetActive(true);

            yield return new WaitForSeconds(.5f);

            PhotonSession session = BoltMatchmaking.CurrentSession as PhotonSession;
            int _publicBonus = 0;
            if (session.Properties["Private"].ToString() == "0")
            {
                _publicBonus = 20;
                pointsRewardedForPublic.text = "<color=white>Public Lobby Bonus:</color> +20";
                pointsRewardedForPublic.gameObject.SetActive(true);
                yield return new WaitForSeconds(.5f);
            }

            // XP is added once, on the first pass, and the match count is cleared so it cannot be
            // added again.
            DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP += NetworkGameManager.Instance.totalXPEarned + _publicBonus; 
            NetworkGameManager.Instance.totalXPEarned = 0;
  

            _firstSequenceRun = false;
        }

        float _targetFill;
        // Example: 180 plus 100 earned is 280, which passes 250, so the target is a full bar
        // followed by an unlock.
        if (DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP < _nextUnlockValue)
        {

            _targetFill = (float)(DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP - _previousUnlockvalue) / (float)(_nextUnlockValue - _previousUnlockvalue);
        }
        else
        {
      
            _targetFill = 1f;
        }


        yield return new WaitForSecondsRealtime(.5f);
        // Each step adds 0.01 of fill, so rising from 0.53 to 1 takes about 47 steps; the counter
        // is then snapped to the true total.
        while (barFill.fillAmount < _targetFill)
        {
            yield return new WaitForSeconds(.05f);
            if (_oldValue < DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP)
            {
                _oldValue += 1;
            }

            currentProgressNumText.text = _oldValue.ToString();
            barFill.fillAmount += 0.01f;
            yield return null;
        }
        _oldValue = DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalEXP;
        currentProgressNumText.text = _oldValue.ToString();
        // 1f is assigned exactly above, so this equality picks the unlock branch reliably.
        if (_targetFill == 1f)
        {    
            StartCoroutine(UnlockSequence());
            yield return null;
        }

        else
        {
            yield return new WaitForSeconds(.5f);
            gameObject.SetActive(false);
            yield return null;
        }

    }

    IEnumerator UnlockSequence()
    {
        unlockDisplay.SetActive(true);
        // Moves to the next threshold; the one just reached becomes the lower bound.
        _targetXPIndex++;
        SoundManager.Instance.Play(unlockSFX);
        _previousUnlockvalue = _nextUnlockValue;
        // The last threshold has no next one: the unlock shows, then the bar closes.
        if (_targetXPIndex >= targetXps.Length)
        {
            yield return new WaitForSeconds(2f);
            gameObject.SetActive(false);
            yield break;
        }
        _nextUnlockValue = targetXps[_targetXPIndex];
        // Example: next threshold 500 with 280 XP, so the next pass fills from 0 to 30/250 = 0.12
        // and then closes.
        barFill.fillAmount = 0;
        yield return new WaitForSeconds(2f);
        unlockDisplay.SetActive(false);
        StartCoroutine(RaiseBarSequence());

    }
}

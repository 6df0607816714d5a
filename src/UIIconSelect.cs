/*
 * Shows the icon chooser: on enable, the VIP section appears only for VIP players and the premium
 * section only on premium builds. ShowPopupDisplay explains how to unlock a locked icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIIconSelect : MonoBehaviour
{
    public GameObject premIconSection;
    public GameObject vipIconSection;

    public GameObject popupDisplay;
    public TextMeshProUGUI popupInfoText;

    public TextMeshProUGUI unlockPopupProgressMaxText;
    public TextMeshProUGUI unlockPopupProgressCurrentText;
    public Image unlockProgressBarFill;
    public GameObject unlockProgressBarDisplay;

    private void OnEnable()
    {
        // Both sections are set only when a VIP section is assigned; without one, the premium
        // section keeps its current state.
        if(vipIconSection != null)
        {
            if (DataManager.Instance.isVIP)
            {
                vipIconSection.SetActive(true);
            }
            else
            {
                vipIconSection.SetActive(false);
            }



            if (DataManager.Instance.data.isPremiumBuild)
            {
                premIconSection.SetActive(true);
            }
            else
            {
                premIconSection.SetActive(false);
            }
        }

    }

    public void ShowPopupDisplay(UnlockableData _option)
    {
        popupDisplay.SetActive(true);
        popupInfoText.text = _option.Guide + "<color=white> to unlock this icon.";

        // Achievement unlocks hide the bar; other unlocks show current over target. Example: 7 of
        // 10 gives a fill of 0.7, with float casts avoiding integer division.
        if (_option.Condition != UnlockCondition.Achievement)
        {
            unlockProgressBarDisplay.SetActive(true);
            unlockPopupProgressCurrentText.text = _option.GetCurrentProgress().ToString();
            unlockPopupProgressMaxText.text = "/" + _option.TargetValue.ToString();
            unlockProgressBarFill.fillAmount = (float)_option.GetCurrentProgress() / (float)_option.TargetValue;
        }
        else
        {
            unlockProgressBarDisplay.SetActive(false);
        }
    }
}

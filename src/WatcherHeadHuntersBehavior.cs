/*
 * Gives the HeadHunters seeker an extra sniper vision ability on the pickup key, with a 20-second
 * cooldown shown on its own UI. The vision runs as myItemAction.SniperVision and is started on
 * that component. This script counts the cooldown in one-second steps and drains the bar.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WatcherHeadHuntersBehavior : MonoBehaviour
{
	public PlayerItemAction myItemAction;
	public GameObject additionalItemUI;
	public Image sniperVisionIcon;
	public Image sniperVisionCooldownBar;
	public TextMeshProUGUI actionText;

	bool _canUseSniperVision = true;

	private void OnEnable()
	{
		additionalItemUI.SetActive(true);
		// Shows the pickup key's name as the action label.
		actionText.text = InputKeyManager.IKM.PickupItem.ToString();
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && _canUseSniperVision)
		{
			StartCoroutine(ActivateSniperVision());
		}
	}

	IEnumerator ActivateSniperVision()
	{
		_canUseSniperVision = false;

		// The vision lasts 8 seconds inside the 20-second cooldown.
		myItemAction.StartCoroutine(myItemAction.SniperVision());

		float _cooldown = 0f;
		sniperVisionIcon.color = Color.gray;
		while (_cooldown < 20f)
		{
			yield return new WaitForSeconds(1f);
			_cooldown += 1f;
			// The bar drains in steps of 1/20: after 5 seconds it is 0.75, and it reaches 0 as the
			// ability becomes available again.
			sniperVisionCooldownBar.fillAmount = (1f - (_cooldown / 20f));
			Debug.Log("Smoke Grenade Cooldown:" + _cooldown);
		}

		sniperVisionIcon.color = Color.white;
		_canUseSniperVision = true;
	}
}

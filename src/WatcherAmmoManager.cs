/*
 * Tracks a seeker's shots and shows them as icons. Start works out the starting ammo from the
 * player count and the seekerAmmo option, capped by maxAmmo, or switches to infinite ammo. Callers
 * check IsAmmoAvailable before calling UseAmmo. Each use dims the last lit icon and starts its own
 * recharge, which returns one shot after rechargeRate seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Core;
using JustActNatural.Networking;
using UnityEngine.UI;

public class WatcherAmmoManager : MonoBehaviour
{
    public float rechargeRate = 10.0f;
    public Image[] shotIcons = new Image[0];
    public int maxAmmo = 5;
    public int additionalStartingAmmo = 0; //add to number of current players - minus suspected seekers for softbalance
    public Animator ammoAnimator;

    int _startingAmmo = 0;
    int _shotsAvailable = 0;

    bool _infiniteAmmo = false;

    void Start()
    {
        additionalStartingAmmo = NetworkOptionsManager.Instance.seekerAmmo;

        // A seekerAmmo above 5 means infinite ammo: no icons are lit and no shots are counted.
        if (additionalStartingAmmo > 5)
        {
            _infiniteAmmo = true;
        }

        if (StageManager.Instance.stageType == StageManager.StageType.DeathRace ||
            StageManager.Instance.stageType == StageManager.StageType.KillTheKing)
        {
            maxAmmo = 3;
        }

        // With 3 or fewer players and no extra ammo set, one extra shot is given.
        if (additionalStartingAmmo == 0 && ConnectionManager.Instance.players.Count <= 3)
        {
            additionalStartingAmmo += 1;
        }

        if (!_infiniteAmmo)
        {
            // Ammo is the player count plus the extra, capped at maxAmmo: 3 players and 0 extra
            // gives 3 + 1 = 4 of 5, and 6 players gives 5. shotIcons needs at least that many
            // entries.
            if (ConnectionManager.Instance.players.Count + additionalStartingAmmo < maxAmmo)
            {
                _startingAmmo = (ConnectionManager.Instance.players.Count) + additionalStartingAmmo;

            }
            else
            {
                _startingAmmo = maxAmmo;
            }

            for (int i = 0; i < _startingAmmo; i++)
            {
                shotIcons[i].gameObject.SetActive(true);
            }

            _shotsAvailable = _startingAmmo;
        }
    }

    public bool IsAmmoAvailable()
    {
        if (_shotsAvailable > 0 || _infiniteAmmo == true)
        {
            return true;
        }
        // When out of ammo, fires the animator trigger and plays the sound before returning false.
        ammoAnimator.SetTrigger("AmmoOut");
        SoundManager.Instance.Play("SFX_Seeker_AmmoOut");
        return false;
    }

    public void UseAmmo()
    {
        if (_infiniteAmmo) return;

        // Icons are spent from the end: with 4 shots, icon 3 dims to black at 30% alpha and 3
        // shots remain.
        shotIcons[_shotsAvailable - 1].color = new Color(0f, 0f, 0f, 0.3f);
        _shotsAvailable--;
        // Each shot starts its own recharge, so several spent shots come back in parallel, each
        // rechargeRate seconds after it was used.
        StartCoroutine("RechargeAmmo");
    }

    IEnumerator RechargeAmmo()
    {
        yield return new WaitForSeconds(rechargeRate);
        _shotsAvailable++;
        SoundManager.Instance.Play("SFX_Seeker_AmmoOut");
        // Relights the icon for the new count, the last one UseAmmo dimmed.
        shotIcons[_shotsAvailable - 1].GetComponent<Animator>().Play("Anim_UI_AmmoRegen", -1, 0);
        shotIcons[_shotsAvailable - 1].color = new Color(255f, 255f, 255f, 1f);


    }
}

/*
 * Shows one networked pickup. Attached reads the spawn token's item ID and either switches on the
 * matching entry of itemsList or, for ID 3, shows the sheriff hat. LocalPickup hides every visual
 * and disables the sphere collider. Outside HeadHunters, OnDestroy spawns the vanish effect and
 * plays a sound for IDs 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
using JustActNatural.Core;

namespace InPlainSight.Entity
{
    public class ItemEntity : EntityEventListener<IPickupItem>
    {
        public List<GameObject> itemsList = new List<GameObject>();

        public GameObject beam;

        public GameObject vanishingBeamPrefab;
        public GameObject vanishPS;
        public AudioClip diamondPickupSfx;
        public AudioClip coinPickupSFX;

        [Header("Private Variables")]
        [SerializeField]
        private GameObject _particleSystem;

        [SerializeField]
        private GameObject _sheriffHatVisual;

        public int m_itemID;

        public ItemSpawner spawner;

        public override void Attached()
        {
            TokenItemSpawn myItemtoken = entity.AttachToken as TokenItemSpawn;

            // ID 3 returns early, so m_itemID is not set from the token.
            if(myItemtoken.itemID == 3)
            {
                EnableSheriffHat();
                return;
            }
            
            // Any other ID is used directly as an index into itemsList.
            itemsList [myItemtoken.itemID].gameObject.SetActive (true);
            m_itemID = myItemtoken.itemID;

            // ID 1 also hides the beam.
            if(m_itemID == 1)
            {
                beam.SetActive(false);
            }
        }

        public void LocalPickup()
        {
            GetComponent<SphereCollider>().enabled = false;
            _sheriffHatVisual.SetActive(false);

            foreach(GameObject g in itemsList)
            {
                g.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            // HeadHunters items leave no sound or effect when destroyed.
            if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
            {
                return;
            }

            // ID 0 also spawns vanishingBeamPrefab; ID 1 only plays its sound.
            if (m_itemID == 0)
            {
                Singleton<SoundManager>.Instance.Play(diamondPickupSfx);
                Instantiate(vanishingBeamPrefab, transform.position, Quaternion.identity);
            }
            else if (m_itemID == 1)
            {
                Singleton<SoundManager>.Instance.Play(coinPickupSFX);
            }

            Instantiate(vanishPS, transform.position, Quaternion.identity);
        }

        private void EnableSheriffHat()
        {
            _particleSystem.SetActive(false);
            beam.SetActive(false);
            _sheriffHatVisual.SetActive(true);
        }
    }
}

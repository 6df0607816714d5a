/*
 * Boot-scene component: Awake initialises the persistence, data and sound singletons and gives
 * Bolt a Photon UDP platform using DataManager's app ID, the EU region and punch-through. Start
 * shows the preload UI for the current build index, waits five seconds, then loads the main menu
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using JustActNatural.UI;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JustActNatural.Core
{
    public class PreloadManager : MonoBehaviour
    {
        [SerializeField] private PreloadUIManager _uiManager;
        private void Awake()
        {
            Singleton<DataPersistenceManager>.Instance.InitialiseFileHandler();
            Singleton<DataManager>.Instance.Initialise();
            Singleton<SoundManager>.Instance.Initialise();
            BoltLauncher.SetUdpPlatform(new UdpKit.Platform.PhotonPlatform( new UdpKit.Platform.PhotonPlatformConfig()
            {
                AppId = Singleton<DataManager>.Instance.data.GetAppID(),
                Region = UdpKit.Platform.Photon.PhotonRegion.GetRegion(UdpKit.Platform.Photon.PhotonRegion.Regions.EU),
                UsePunchThrough = true
                
            }));
        }

        private IEnumerator Start()
        {
            _uiManager.InitUI(Singleton<DataManager>.Instance.data.currentBuildIndex);
            
            yield return new WaitForSeconds(5.0f);
            SceneManager.LoadScene("U_MainMenu");
        }
    }
}

/*
 * Region picker for the lobby: showing it hides the lobby's return nav bar, and choosing a region
 * stores its code and reconfigures Bolt's UDP platform.
 */
using Photon.Bolt;
using UdpKit.Platform;
using UdpKit.Platform.Photon;
using UnityEngine;

namespace JustActNatural.Networking.Lobby
{
	public class UIRegionSelect : MonoBehaviour
	{
		public UILobbyManager lobbyManager;

		private void OnEnable()
		{
			lobbyManager.navBarReturns.SetActive(false);
		}
		public void ConfigureRegion(string _regionCode)
		{
			lobbyManager.regionCode = _regionCode;
			// Replaces Bolt's UDP platform with one for the chosen Photon region, with
			// punch-through on and 10-second room create and join timeouts.
			BoltLauncher.SetUdpPlatform(new PhotonPlatform(new PhotonPlatformConfig
			{
				AppId = "YOUR_PHOTON_APP_ID",
				Region = PhotonRegion.GetRegion(_regionCode),
				UsePunchThrough = true,
				RoomCreateTimeout = 10f,
				RoomJoinTimeout = 10f
			}));
			Debug.Log("REGION SET:" + PhotonRegion.GetRegion(_regionCode));
		}
	}
}

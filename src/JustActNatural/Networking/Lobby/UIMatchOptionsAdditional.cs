/*
 * Binds the lobby's extra match-option controls to the player's saved game settings. Toggles write
 * their flags directly. The point, extra-NPC and seeker-ammo sliders go through setters that store
 * an integer, refresh a label and, except for ammo, move the slider back. Start loads saved values
 * into the controls, loading the point values before their slider listeners exist. ResetToDefault
 * applies a fixed default set and calls the persistence manager's Save. Other edits here change
 * only the in-memory settings, and seeker ammo goes to NetworkOptionsManager.
 */
using JustActNatural.Core;
using Photon.Bolt;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.Networking.Lobby
{
	public class UIMatchOptionsAdditional : MonoBehaviour
	{
		public Slider seekerAmmoSlider;

		public Slider extraNPCsSlider;

		public GameObject seekerAssignPanel;

		public TextMeshProUGUI seekerAmmoValue;

		public TextMeshProUGUI extraNPCsValue;

		public Toggle assassinsPermadeathToggle;

		public Toggle headhuntersSeekerToggle;

		public Slider pointsSliderDiamondCollect;

		public Slider pointsSliderKillPlayer;

		public Slider pointsSliderKillNPC;

		public Slider pointsSliderAssassinsKill;

		public Slider pointsSliderDeathRace;

		public Slider pointsSliderKillKingWin;

		public Slider pointsSliderScavCollect;

		public Slider pointsSliderScavWin;

		public Slider pointsSliderSurvivorBonus;

		public Slider pointsSliderGooseKill;

		public Slider pointsSliderBreadSurvivorBonus;

		public TextMeshProUGUI pointsDisplaySurvivorBonus;

		public TextMeshProUGUI pointsDisplayDiamondCollect;

		public TextMeshProUGUI pointsDisplayKillPlayer;

		public TextMeshProUGUI pointsDisplayKillNPC;

		public TextMeshProUGUI pointsDisplayAssassinsKill;

		public TextMeshProUGUI pointsDisplayDeathRace;

		public TextMeshProUGUI pointsDisplayKillKingWin;

		public TextMeshProUGUI pointsDisplayScavCollect;

		public TextMeshProUGUI pointsDisplayScavWin;

		public TextMeshProUGUI pointsDisplayGooseKill;

		public TextMeshProUGUI pointsDisplayBreadSurvivorBonus;

		public Button resetDefaultButton;

		public Toggle adjustToPlayerCountToggle;

		/// <summary>
		/// Index of the party-mode selection method, copied from NetworkOptionsManager in Start and
		/// kept within 0..1 by ChangePartyModeSelectMethod.
		/// </summary>
		private int _currentPartyModeSelectMethodIndex;

		private void Start()
		{
			resetDefaultButton.onClick.AddListener(delegate
			{
				ResetToDefault();
			});
			// The toggle listeners are attached before the toggles are loaded, so a load that
			// changes a toggle fires its listener, which only writes the same value back.
			adjustToPlayerCountToggle.onValueChanged.AddListener(delegate(bool value)
			{
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAdjustToPlayerCount = value;
			});
			assassinsPermadeathToggle.onValueChanged.AddListener(delegate(bool value)
			{
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath = value;
			});
			headhuntersSeekerToggle.onValueChanged.AddListener(delegate(bool value)
			{
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters = value;
			});
			assassinsPermadeathToggle.isOn = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath;
			headhuntersSeekerToggle.isOn = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters;
			adjustToPlayerCountToggle.isOn = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAdjustToPlayerCount;
			// Seeker ammo is sent to NetworkOptionsManager rather than the saved settings, and
			// this method loads no stored value into its slider.
			seekerAmmoSlider.onValueChanged.AddListener(delegate(float value)
			{
				SetSeekerAmmo(value);
			});
			extraNPCsSlider.onValueChanged.AddListener(delegate(float value)
			{
				SetExtraNPCs(value);
			});
			seekerAmmoSlider.onValueChanged.AddListener(delegate(float value)
			{
				SetSeekerAmmo(value);
			});
			// Each saved point value goes through SetPointValue to set its label and slider. These
			// calls run before the point listeners exist, so loading does not re-enter the setter.
			SetPointValue("Diamond Grab", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond);
			SetPointValue("Player Kill", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer);
			SetPointValue("NPC Shot", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC);
			SetPointValue("Assassins Kill", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill);
			SetPointValue("Death Race", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace);
			SetPointValue("Scav Gather", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit);
			SetPointValue("Scav Win", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin);
			SetPointValue("Kill King Win", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing);
			SetPointValue("Survivor Bonus", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus);
			SetPointValue("Goose Kill", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill);
			SetPointValue("Bread Survivor Bonus", Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsBreadSurvivorBonus);
			// The extra-NPC listener is already attached, so if this moves the slider it re-enters
			// SetExtraNPCs with the same integer.
			SetExtraNPCs(Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.ExtraNpcs);
			// From here on, dragging a point slider calls SetPointValue, which stores the integer
			// and writes the slider back.
			pointsSliderDiamondCollect.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Diamond Grab", value);
			});
			pointsSliderKillPlayer.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Player Kill", value);
			});
			pointsSliderKillNPC.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("NPC Shot", value);
			});
			pointsSliderAssassinsKill.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Assassins Kill", value);
			});
			pointsSliderDeathRace.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Death Race", value);
			});
			pointsSliderScavCollect.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Scav Gather", value);
			});
			pointsSliderScavWin.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Scav Win", value);
			});
			pointsSliderKillKingWin.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Kill King Win", value);
			});
			pointsSliderSurvivorBonus.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Survivor Bonus", value);
			});
			pointsSliderGooseKill.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Goose Kill", value);
			});
			pointsSliderBreadSurvivorBonus.onValueChanged.AddListener(delegate(float value)
			{
				SetPointValue("Bread Survivor Bonus", value);
			});
			_currentPartyModeSelectMethodIndex = NetworkOptionsManager.Instance.partyModeSelectionMethod;
		}

		/// <summary>
		/// Maps a key string to one settings field, label and slider. Keys must match the case
		/// labels exactly, and an unknown key changes nothing. The int cast truncates toward zero,
		/// so -3.5 stores -3.
		/// </summary>
		private void SetPointValue(string pointKey, float value)
		{
			// Rich-text label: the number in a fixed color followed by a smaller "pts" suffix.
			string displayText = "<color=#A19ECB>" + value.ToString() + "<size=25>pts</size></color>";
			switch (pointKey)
			{
			case "Diamond Grab":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond = (int)value;
				pointsDisplayDiamondCollect.text = displayText;
				pointsSliderDiamondCollect.value = (int)value;
				break;
			case "Player Kill":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer = (int)value;
				pointsDisplayKillPlayer.text = displayText;
				pointsSliderKillPlayer.value = (int)value;
				break;
			case "NPC Shot":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC = (int)value;
				pointsDisplayKillNPC.text = displayText;
				pointsSliderKillNPC.value = (int)value;
				break;
			case "Assassins Kill":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill = (int)value;
				pointsDisplayAssassinsKill.text = displayText;
				pointsSliderAssassinsKill.value = (int)value;
				break;
			case "Death Race":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace = (int)value;
				pointsDisplayDeathRace.text = displayText;
				pointsSliderDeathRace.value = (int)value;
				break;
			case "Scav Gather":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit = (int)value;
				pointsDisplayScavCollect.text = displayText;
				pointsSliderScavCollect.value = (int)value;
				break;
			case "Scav Win":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin = (int)value;
				pointsDisplayScavWin.text = displayText;
				pointsSliderScavWin.value = (int)value;
				break;
			case "Kill King Win":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing = (int)value;
				pointsDisplayKillKingWin.text = displayText;
				pointsSliderKillKingWin.value = (int)value;
				break;
			case "Survivor Bonus":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus = (int)value;
				pointsDisplaySurvivorBonus.text = displayText;
				pointsSliderSurvivorBonus.value = (int)value;
				break;
			case "Bread Survivor Bonus":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsBreadSurvivorBonus = (int)value;
				pointsDisplayBreadSurvivorBonus.text = displayText;
				pointsSliderBreadSurvivorBonus.value = (int)value;
				break;
			case "Goose Kill":
				Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill = (int)value;
				pointsDisplayGooseKill.text = displayText;
				pointsSliderGooseKill.value = (int)value;
				break;
			}
		}

		/// <summary>
		/// Restores fixed defaults for every control, including a negative penalty for shooting an
		/// NPC, then saves. Each SetPointValue moves its slider, and the listener that fires writes
		/// the same value again.
		/// </summary>
		private void ResetToDefault()
		{
			SetPointValue("Diamond Grab", 3f);
			SetPointValue("Player Kill", 4f);
			SetPointValue("NPC Shot", -3f);
			SetPointValue("Assassins Kill", 4f);
			SetPointValue("Death Race", 10f);
			SetPointValue("Scav Gather", 2f);
			SetPointValue("Scav Win", 5f);
			SetPointValue("Kill King Win", 10f);
			SetPointValue("Survivor Bonus", 1f);
			SetPointValue("Goose Kill", 3f);
			SetPointValue("Bread Survivor Bonus", 5f);
			// SetSeekerAmmo updates only its label and the network option, not seekerAmmoSlider;
			// SetExtraNPCs also moves its slider.
			SetSeekerAmmo(0f);
			SetExtraNPCs(0f);
			// The toggles are set and the settings written directly. The stored flags are then
			// right even when a toggle already has the target value and fires no listener.
			adjustToPlayerCountToggle.isOn = true;
			Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAdjustToPlayerCount = true;
			assassinsPermadeathToggle.isOn = false;
			headhuntersSeekerToggle.isOn = true;
			Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath = false;
			Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters = true;
			// Persists the restored defaults through the persistence manager.
			SaveOptionsData();
		}
		private void SetSeekerAmmo(float value)
		{
			// The value is truncated first. Anything above 5 shows as an infinity sign, so 6
			// displays ∞ while NetworkOptionsManager still receives 6.
			value = (int)value;
			if (value > 5f)
			{
				seekerAmmoValue.text = "∞";
			}
			else
			{
				seekerAmmoValue.text = value.ToString();
			}
			NetworkOptionsManager.Instance.seekerAmmo = (int)value;
		}

		private void SetExtraNPCs(float value)
		{
			// The count is stored first, and the label is read back from the stored field so the
			// text matches the saved count.
			Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.ExtraNpcs = (int)value;
			extraNPCsValue.text = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.ExtraNpcs.ToString();
			// Moving the slider matters when called from Start or ResetToDefault; from the
			// slider's own listener the value is already there.
			extraNPCsSlider.value = (int)value;
		}

		private void ChangePartyModeSelectMethod(int _direction)
		{
			// With a step of +1 or -1 the index cycles between the two choices: 0 − 1 wraps to 1
			// and 1 + 1 wraps to 0.
			_currentPartyModeSelectMethodIndex += _direction;
			if (_currentPartyModeSelectMethodIndex < 0)
			{
				_currentPartyModeSelectMethodIndex = 1;
			}
			else if (_currentPartyModeSelectMethodIndex > 1)
			{
				_currentPartyModeSelectMethodIndex = 0;
			}
			NetworkOptionsManager.Instance.partyModeSelectionMethod = _currentPartyModeSelectMethodIndex;
		}

		private void SaveOptionsData()
		{
			Singleton<DataPersistenceManager>.Instance.Save();
		}
	}
}

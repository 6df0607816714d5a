/*
 * Runs the host's lobby settings screen and turns its choices into a match plan. Start wires the
 * panels, sliders, toggles and game-mode arrows to handlers, then fills or restores the stage and
 * party-mode lists. Privacy, max players and the chosen mode are mirrored into the Photon session
 * properties as they change. When the host starts, BuildRoundData reads the sliders and toggles,
 * shuffles stages and player keys, and builds one RoundData per round with a mode, a suffixed
 * scene name and one or two seekers. It passes the rounds and options to NetworkGameManager and
 * marks the session as started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using TMPro;
using JustActNatural.Core;
using UnityEngine;
using UnityEngine.UI;
using Photon.Bolt.Matchmaking;
using Photon.Bolt;
using UdpKit.Platform.Photon;


namespace JustActNatural.Networking.Lobby
{
	public class LobbyGameController : MonoBehaviour
	{
		/// <summary>
		/// Stage toggles, each carrying a LobbyStageItem whose sceneName is the base scene and
		/// whose isPremiumStage flag drives the premium filtering below.
		/// </summary>
		[SerializeField] private List<Toggle> _stageOptions = new List<Toggle>();
		/// <summary>
		/// Modes the left and right arrows cycle through; Start cuts this to two entries on a
		/// non-premium build.
		/// </summary>
		public List<GameModeData> gameModes = new List<GameModeData>();
		public NetworkLobbyManager lobbyManager;
		public TextMeshProUGUI roomCodeText;

		[Header("Privates")]

		private List<string> _stageList = new List<string>();
		/// <summary>
		/// Rounds built by BuildRoundData and handed to NetworkGameManager.PopulateGameData.
		/// </summary>
		private List<RoundData> _roundData = new List<RoundData>();
		/// <summary>
		/// Mode names of the party toggles; GetGameMode draws from it only when it holds more than
		/// one name.
		/// </summary>
		private List<string> _gameModesList = new List<string>();

		[SerializeField] private GameObject _optionsMaster;
		[SerializeField] private GameObject _panelGame;
		[SerializeField] private GameObject _panelStages;
		[SerializeField] private GameObject _panelModes;
		[SerializeField] private GameObject _panelExtra;
		[SerializeField] private Button _openOptionsMaster;
		[SerializeField] private Color _defaultColor;
		[SerializeField] private Color _activeColor;
		[SerializeField] private Button _panelGameButton;
		[SerializeField] private Button _panelStagesButton;
		[SerializeField] private Button _panelModesButton;
		[SerializeField] private Button _panelExtraButton;
		[SerializeField] private Button _panelCloseButton;
		[SerializeField] public GameObject _navigationBackButton;
		[SerializeField] private Toggle _privateGameToggle;
		[SerializeField] private Button _gamemodeLeftButton;
		[SerializeField] private Button _gamemodeRightButton;
		[SerializeField] private TextMeshProUGUI _currentGameModeText;
		[SerializeField] private TextMeshProUGUI _gameModeInfoDesc;
		[SerializeField] private Image _gameModeInfoLogo;

		public Button startButton;

		[SerializeField] private Slider _maxRoundsSlider;
		[SerializeField] private Slider _roundTimeSlider;
		[SerializeField] private Slider _maxPlayersSlider;

		[SerializeField] private TextMeshProUGUI _maxRoundsText;
		[SerializeField] private TextMeshProUGUI _roundTimeText;
		[SerializeField] private TextMeshProUGUI _maxPlayersText;

		/// <summary>
		/// Party-mode toggles whose LobbyGameModeOption.modeName must match the case strings in
		/// GetGameMode exactly.
		/// </summary>
		public List<Toggle> partyGameModeOptions = new List<Toggle>();

		public GameObject chatBox;
		public GameObject iconOptionsButton;
		public GameObject avatarSelectButton;
		public GameObject premiumOnlyDisplay;
		public UILobbyPopup popupUI;
		public UILobbySessionRoom lobbySessionRoom;

		public Button passwordCopyButton;

		private int _maxRounds;
		private int _roundLength;
		/// <summary>
		/// Player key set by SetSelectedSeeker; 0 counts as none chosen, and BuildRoundData then
		/// uses the shuffled keys instead.
		/// </summary>
		private int _seekerAssignedID;
		//stage management
		private Dictionary<GameModeData.GameModeType, int> _randomGameModes = new Dictionary<GameModeData.GameModeType, int>();
		private bool _isUsingPremiumContent;
		private Button _oldButton;
		/// <summary>
		/// Position in gameModes that the arrow buttons move and wrap.
		/// </summary>
		private int _currentGameModeIndex;

		/// <summary>
		/// One shared cryptographic generator that GenerateRoomPassword draws from.
		/// </summary>
		private static readonly RandomNumberGenerator _passwordRandom = RandomNumberGenerator.Create();

		public GameModeData diamondGrabGameModeData;
		/// <summary>
		/// Registers every handler and prepares the stage and mode lists, so it must run before the
		/// host can start a match.
		/// </summary>
		private void Start()
		{
			_openOptionsMaster.onClick.AddListener(OpenSettingsPanel);
			_panelGameButton.onClick.AddListener(() => SelectPanel(_panelGame, _panelGameButton));
			_panelStagesButton.onClick.AddListener(() => SelectPanel(_panelStages, _panelStagesButton));
			_panelModesButton.onClick.AddListener(() => SelectPanel(_panelModes, _panelModesButton));
			_panelExtraButton.onClick.AddListener(() => SelectPanel(_panelExtra, _panelExtraButton));
			_panelCloseButton.onClick.AddListener(CloseSettingsPanel);
			_gamemodeLeftButton.onClick.AddListener(() => SwitchGameMode("left"));
			_gamemodeRightButton.onClick.AddListener(() => SwitchGameMode("right"));
			// These three listeners only mirror each slider's value into its label.
			_roundTimeSlider.onValueChanged.AddListener((float value) =>
			{
				_roundTimeText.text = value.ToString();
			});
			_maxRoundsSlider.onValueChanged.AddListener((float value) =>
			{
				_maxRoundsText.text = value.ToString();
			});
			_maxPlayersSlider.onValueChanged.AddListener((float value) =>
			{
				_maxPlayersText.text = value.ToString();
			});
			// Max players has a second listener that also pushes the limit to the session.
			_maxPlayersSlider.onValueChanged.AddListener(UpdateMaxPlayers);
			_privateGameToggle.onValueChanged.AddListener(OnToggleLobbyState);
			// SelectPanel resets this button's colour first, so it needs a button before the first
			// switch; the game panel counts as selected at start.
			_oldButton = _panelGameButton;

			startButton.onClick.AddListener(lobbySessionRoom.VerifyPlayersReady);
			passwordCopyButton.onClick.AddListener(SaveCodeToClipboard);


			//remove game modes from list if data says so
			if (!Singleton<DataManager>.Instance.data.isPremiumBuild)
			{
				// On a non-premium build only the diamond grab data and the weekly free mode
				// remain, so SwitchGameMode cycles over just these two.
				gameModes.Clear();
				gameModes.Add(diamondGrabGameModeData);
				gameModes.Add(Singleton<DataManager>.Instance.data.weeklyFreeGameMode);
			}
			//this is the original round one load.
			if (NetworkGameManager.Instance.isFirstMatch)
			{
				// On the first match every stage and party mode is listed whatever its toggle
				// state; BuildRoundData rebuilds both lists from ticked toggles before use.
				foreach (Toggle o in _stageOptions)
				{
					_stageList.Add(o.GetComponent<LobbyStageItem>().sceneName);
				}

				foreach (Toggle running in partyGameModeOptions)
				{
					_gameModesList.Add(running.GetComponent<LobbyGameModeOption>().modeName);
				}
			}
			else
			{
				//this is if user must recreate og lobby
				GetPreviousOptionValues();
			}
		}

		/// <summary>
		/// Hides all four settings panels, shows the chosen one, and moves the active colour from
		/// the previous tab's text to the new one.
		/// </summary>
		private void SelectPanel(GameObject panel, Button currentSelect)
		{
			_oldButton.GetComponent<TextMeshProUGUI>().color = _defaultColor;
			_panelGame.SetActive(false);
			_panelExtra.SetActive(false);
			_panelModes.SetActive(false);
			_panelStages.SetActive(false);
			panel.SetActive(true);
			currentSelect.GetComponent<TextMeshProUGUI>().color = _activeColor;
			_oldButton = currentSelect;
		}

		/// <summary>
		/// Hides the chat, avatar, icon and back controls while settings are open;
		/// CloseSettingsPanel shows them again.
		/// </summary>
		private void OpenSettingsPanel()
		{
			_optionsMaster.SetActive(true);
			_openOptionsMaster.gameObject.SetActive(false);
			chatBox.SetActive(false);
			avatarSelectButton.SetActive(false);
			_navigationBackButton.SetActive(false);
			iconOptionsButton.SetActive(false);
		}

		private void CloseSettingsPanel()
		{
			// The chosen mode is published to the session before saving, so other clients see it
			// only after the panel closes.
			SetGameMode();
			Singleton<DataPersistenceManager>.Instance.Save();
			_openOptionsMaster.gameObject.SetActive(true);
			chatBox.SetActive(true);
			_navigationBackButton.SetActive(true);
			iconOptionsButton.SetActive(true);
			avatarSelectButton.SetActive(true);
			_optionsMaster.SetActive(false);
		}

		/// <summary>
		/// The slider value is truncated to an int, for example 6.0 to 6, and sent both to the
		/// session and to the local connection limit.
		/// </summary>
		private void UpdateMaxPlayers(float value)
		{
			int maxPlayers = (int)value;
			var propsToSet = new PhotonRoomProperties
			{
				["MaxPlayers"] = maxPlayers

			};
			BoltMatchmaking.UpdateSession(propsToSet);
			Singleton<ConnectionManager>.Instance.maxConnections = maxPlayers;
		}

		/// <summary>
		/// Restores privacy and mode display from the live session each time the object is enabled.
		/// </summary>
		private void OnEnable()
		{
			PhotonSession session = BoltMatchmaking.CurrentSession as PhotonSession;

			// A non-empty Password marks the room private; OnToggleLobbyState(true) then makes and
			// publishes a fresh code rather than reusing the old one.
			if (session.Properties[("Password")] != null)
			{
				if (session.Properties[("Password")].ToString() != "")
				{
					lobbyManager.isPrivateGame = true;
					OnToggleLobbyState(true);
				}
			}
			if (!Singleton<DataManager>.Instance.data.isPremiumBuild)
			{
				TurnOffPremiumStages();
			}
			// A Toggle raises onValueChanged only when isOn changes, and Unity runs the first
			// OnEnable before Start, so on that first pass no privacy handler is registered yet.
			_privateGameToggle.isOn = lobbyManager.isPrivateGame;
			DisplayGameModeInfo(NetworkGameManager.Instance.currentGameMode);
			_currentGameModeText.text = NetworkGameManager.Instance.currentGameMode.gameModeName;
		}

		/// <summary>
		/// Rebuilds the option state saved from the last match: every stage toggle is cleared, then
		/// only the saved stages are ticked and re-added, while party toggles are ticked but none
		/// are cleared first.
		/// </summary>
		private void GetPreviousOptionValues()
		{
			foreach (Toggle o in _stageOptions)
			{
				o.isOn = false;
			}
			_maxRoundsSlider.value = NetworkGameManager.Instance.GetPreviousNumberOfRounds();
			_roundTimeSlider.value = NetworkGameManager.Instance.GetPreviousRoundTime();

			foreach (string t in NetworkGameManager.Instance.GetPreviousStages())
			{
				_stageList.Add(t);
				foreach (Toggle u in _stageOptions)
				{
					if (u.GetComponent<LobbyStageItem>().sceneName == t)
					{
						u.isOn = true;
					}
				}
			}

			foreach (string t in NetworkGameManager.Instance.GetPreviousGameModes())
			{
				_gameModesList.Add(t);
				foreach (Toggle u in partyGameModeOptions)
				{
					if (u.GetComponent<LobbyGameModeOption>().modeName == t)
					{
						u.isOn = true;
					}
				}
			}
		}
	
		/// <summary>
		/// Public rooms get an empty Password and Private "0"; private rooms get a new
		/// five-character code and Private "1". The label shows the code or "PUBLIC".
		/// </summary>
		private void OnToggleLobbyState(bool state)
		{
			string _roomPassword = !state ? "" : GenerateRoomPassword();

			string _isPrivate = !state ? "0" : "1";
			var propsToSet = new PhotonRoomProperties();
			propsToSet.AddRoomProperty("Password", _roomPassword);
			propsToSet.AddRoomProperty("Private", _isPrivate);
			BoltMatchmaking.UpdateSession(propsToSet);

			roomCodeText.text = !state ? "PUBLIC" : _roomPassword;
		}

		/// <summary>
		/// Publishes isPremium as "0" when demo players are allowed and "1" when not, then limits
		/// or restores the premium stages.
		/// </summary>
		private void OnToggleAllowDemo(bool state)
		{
			string _premium = !state ? "1" : "0";
			var propsToSet = new PhotonRoomProperties();
			propsToSet.AddRoomProperty("isPremium", _premium);
			BoltMatchmaking.UpdateSession(propsToSet);

			if (state)
			{
				// Ticked premium stages are unticked and disabled, so they cannot be picked while
				// demo players are allowed.
				popupUI.ShowPopup("Demo players only have access to the <color=#83D9FF>DIAMOND GRAB</color> game mode and the <color=#83D9FF>TOP ROW of 5 stages</color>. Allowing demo players in the lobby limits you to these options.", true, 5.5f);
				foreach (Toggle t in _stageOptions)
				{
					if (t.isOn && t.GetComponent<LobbyStageItem>().isPremiumStage)
					{
						t.isOn = false;
						t.enabled = false;
					}
				}
				// Setting the index to 0 and stepping right leaves it at 1 when gameModes has two
				// or more entries, or at 0 when it has one.
				_currentGameModeIndex = 0;
				SwitchGameMode("right");
			}
			else
			{
				// Turning demo access off ticks and re-enables every premium stage, including ones
				// the host had left unticked.
				foreach (Toggle o in _stageOptions)
				{
					if (o.GetComponent<LobbyStageItem>().isPremiumStage)
					{
						o.isOn = true;
						o.enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Keeps only ticked stages, then shuffles them so the first rounds take distinct stages in
		/// random order.
		/// </summary>
		private void UpdateStageList()
		{
			_stageList.Clear();
			foreach (Toggle o in _stageOptions)
			{
				if (o.isOn)
				{
					_stageList.Add(o.GetComponent<LobbyStageItem>().sceneName);
				}
			}
			ShuffleStages();
		}

		private void UpdateGameModeList()
		{
			_gameModesList.Clear();
			foreach (Toggle o in partyGameModeOptions)
			{
				if (o.isOn)
				{
					_gameModesList.Add(o.GetComponent<LobbyGameModeOption>().modeName);
				}
			}
		}

		/// <summary>
		/// Only premium stages that are currently ticked get unticked and disabled; premium stages
		/// already off keep their enabled state.
		/// </summary>
		private void TurnOffPremiumStages()
		{
			foreach (Toggle t in _stageOptions)
			{
				if (t.isOn && t.GetComponent<LobbyStageItem>().isPremiumStage)
				{
					t.isOn = false;
					t.enabled = false;
				}
			}
			premiumOnlyDisplay.SetActive(true);
		}

		/// <summary>
		/// Reports whether any ticked stage is premium and stores the answer in
		/// _isUsingPremiumContent as a side effect.
		/// </summary>
		public bool PremiumStageSelected()
		{
			foreach (Toggle t in _stageOptions)
			{
				if (t.isOn && t.GetComponent<LobbyStageItem>().isPremiumStage)
				{
					_isUsingPremiumContent = true;
					return true;
				}
			}
			_isUsingPremiumContent = false;
			return false;
		}

		/// <summary>
		/// Validates the settings, builds one RoundData per round and publishes the start; it
		/// returns early without building rounds when a check fails.
		/// </summary>
		public void BuildRoundData()
		{
			UpdateStageList();
			UpdateGameModeList();
			// With no stage ticked, no scene could be picked, so the method stops here with a
			// popup.
			if (_stageList.Count == 0)
			{
				popupUI.ShowPopup("Please select at least one stage.", true, 2.5f);
				return;
			}
			if (NetworkGameManager.Instance.currentGameMode.gameMode == GameModeData.GameModeType.HEADHUNTERS)
			{
				// Head Hunters needs three players unless developer mode is on.
				if (Singleton<ConnectionManager>.Instance.players.Count < 3 && !Singleton<DataManager>.Instance.data.isDeveloperMode)
				{
					popupUI.ShowPopup("Head Hunters Requires at least 3 players.", true, 2.5f);
					return;
				}
			}
			// Slider values are truncated to whole rounds and whole round lengths.
			_maxRounds = (int)_maxRoundsSlider.value;
			_roundLength = (int)_roundTimeSlider.value;
			// Counts how many rounds can still take a shuffled stage in order before falling back
			// to random picks.
			int unusedStageCount = _stageList.Count;
			List<int> seekerKeys = RandomStartingSeeker();
			// The start button is disabled only after both checks pass, so a failed check leaves
			// it clickable.
			startButton.interactable = false;
			for (int i = 0; i < _maxRounds; i++)
			{
				RoundData roundData = new RoundData();
				roundData.roundNumber = i + 1;
				roundData.isComplete = false;
				roundData.roundLength = _roundLength;
				roundData.gameMode = GetGameMode();

				// The suffix picks the mode's version of a stage scene; modes not listed here,
				// such as Diamond Grab, use the base scene name.
				string modeExtend = "";

				if (roundData.gameMode == GameModeData.GameModeType.DEATHRACE)
				{
					modeExtend = "_DR";
				}
				if (roundData.gameMode == GameModeData.GameModeType.KILLTHEKING)
				{
					modeExtend = "_KK";
				}
				if (roundData.gameMode == GameModeData.GameModeType.ASSASSINS)
				{
					modeExtend = "_AS";
				}
				if (roundData.gameMode == GameModeData.GameModeType.CLOUTCHASERS)
				{
					modeExtend = "_CC";
				}
				if (roundData.gameMode == GameModeData.GameModeType.SCAVENGERS)
				{
					modeExtend = "_SC";
				}
				if (roundData.gameMode == GameModeData.GameModeType.HEADHUNTERS)
				{
					modeExtend = "_HH";
				}
				if (roundData.gameMode == GameModeData.GameModeType.BREBVSGOOSE)
				{
					modeExtend = "_BVG";
				}
				if (roundData.gameMode == GameModeData.GameModeType.VAMPIRE)
				{
					modeExtend = "_VMP";
				}

				// With three stages and five rounds, rounds 1 to 3 take _stageList[0], [1] and [2]
				// in shuffled order, and rounds 4 and 5 pick any stage at random, repeats allowed.
				if (unusedStageCount >= 1)
				{
					roundData.roundScene = _stageList[i] + modeExtend;
					unusedStageCount--;
				}
				else
				{
					roundData.roundScene = _stageList[UnityEngine.Random.Range(0, _stageList.Count)] + modeExtend;
				}
				// Position of the seeker in the players dictionary's order, used later to keep a
				// second seeker distinct.
				int seekerIndex = 0;
				// With no seeker chosen, shuffled keys are used one per round, so each player
				// seeks once before random picks take over and set isRandomSeeker.
				if (_seekerAssignedID == 0)
				{

					if (seekerKeys.Count >= 1)
					{

						// seekerKeys holds dictionary keys, so it indexes players by key. seekerIndex keeps the
						// seeker's position, as the random branch below and the second seeker use.
						roundData.roundSeeker = Singleton<ConnectionManager>.Instance.players[seekerKeys[0]];
						seekerIndex = Singleton<ConnectionManager>.Instance.players.Keys.ToList().IndexOf(seekerKeys[0]);
						seekerKeys.RemoveAt(0);
					}
					else
					{
						seekerIndex = UnityEngine.Random.Range(0, Singleton<ConnectionManager>.Instance.players.Count);
						roundData.isRandomSeeker = true;

						roundData.roundSeeker = Singleton<ConnectionManager>.Instance.players.ElementAt(seekerIndex).Value;
					}
				}
				else
				{
					// A chosen seeker is used as a dictionary key and seeks in every round.
					roundData.roundSeeker = Singleton<ConnectionManager>.Instance.players[_seekerAssignedID];
					seekerIndex = Singleton<ConnectionManager>.Instance.players.Keys.ToList().IndexOf(_seekerAssignedID);
				}

				if (roundData.gameMode == GameModeData.GameModeType.KILLTHEKING)
				{
					// The second seeker is only added when more than four players are in. If the
					// draw matches seekerIndex, it steps down one position, or wraps to the last position
					// from 0, so the two differ from seekerIndex.
					if (Singleton<ConnectionManager>.Instance.players.Count > 4)
					{
						int secondSeekerIndex = UnityEngine.Random.Range(0, Singleton<ConnectionManager>.Instance.players.Count);
						if (secondSeekerIndex == seekerIndex)
						{
							if (secondSeekerIndex > 0)
							{
								secondSeekerIndex--;
							}
							else
							{
								secondSeekerIndex = Singleton<ConnectionManager>.Instance.players.Count - 1;
							}
						}
						roundData.roundSecondSeeker = Singleton<ConnectionManager>.Instance.players.ElementAt(secondSeekerIndex).Value;
					}
				}
				_roundData.Add(roundData);
			}
			// The lobby options are saved before the rounds so the next lobby can restore them
			// through GetPreviousOptionValues.
			NetworkGameManager.Instance.SetLobbyOptions(_maxRounds, _stageList, _roundLength, _gameModesList);
			NetworkGameManager.Instance.PopulateGameData(_roundData);
			string isPremium = lobbySessionRoom.CheckPremiumContent() ? "1" : "0";
			var propsToSet = new PhotonRoomProperties();
			// Marks the session as started at round 0 of _maxRounds, with the premium flag from
			// the session room's own check.
			propsToSet.AddRoomProperty("Started", 1);
			propsToSet.AddRoomProperty("RoundOf", 0);
			propsToSet.AddRoomProperty("RoundTo", _maxRounds);
			propsToSet.AddRoomProperty("isPremium", isPremium);
			BoltMatchmaking.UpdateSession(propsToSet);	

		}

		/// <summary>
		/// The value is stored as a key into the players dictionary, not as a position; 0 clears
		/// the choice.
		/// </summary>
		public void SetSelectedSeeker(int _playerIndex)
		{
			_seekerAssignedID = _playerIndex;
		}

		/// <summary>
		/// Builds a five-character room code from uppercase letters and digits using the
		/// cryptographic generator.
		/// </summary>
		private string GenerateRoomPassword()
		{
			string password = "";
			byte[] buffer = new byte[1];
			for (int i = 0; i < 5; i++)
			{
				// Bytes 252 to 255 are redrawn because 252 is 7 × 36, so the remainder below falls
				// evenly on 0 to 35.
				do
				{
					_passwordRandom.GetBytes(buffer);
				}
				while (buffer[0] >= 252);
				int charValue = buffer[0] % 36;
				// Values 26 and 14 map to the digit 0 and the letter O, so they are bumped to 27
				// and 15, which give 1 and P; 0 and O never appear in a code.
				if (charValue == 26)
				{
					charValue = 27;
				}
				if(charValue == 14)
				{
					charValue = 15;
				}
				// Values 0 to 25 become A to Z by adding 65; values 27 to 35 become digits 1 to 9.
				// For example, byte 100 gives 100 % 36 = 28, which becomes the digit 2.
				if (charValue < 26)
				{
					password += ((char)(charValue + 65)).ToString();
				}
				else
				{
					password += (charValue - 26).ToString();
				}
			}
			return password;
		}

		/// <summary>
		/// Outside party mode this returns the lobby's current mode every round; in party mode it
		/// draws a mode and counts its uses in _randomGameModes.
		/// </summary>
		private GameModeData.GameModeType GetGameMode()
		{
			if (NetworkGameManager.Instance.currentGameMode.gameMode == GameModeData.GameModeType.PARTY)
			{

				string random = "";
				int gameCount = 0;
				// With one or no listed party mode, the draw comes from the first eight party
				// toggles instead, and the cap is worked out over eight modes.
				if (_gameModesList.Count > 1)
				{
					random = _gameModesList[UnityEngine.Random.Range(0, _gameModesList.Count())];
					gameCount = _gameModesList.Count();
				}
				else
				{
					random = partyGameModeOptions[UnityEngine.Random.Range(0, 8)].GetComponent<LobbyGameModeOption>().modeName;
					gameCount = 8;
				}

				// The drawn name must match a case exactly; a name with no case goes straight to
				// the fallback loop below.
				switch (random)
				{
					case "DIAMOND GRAB":

						// Each mode is capped at _maxRounds / gameCount rounded up: with 10 rounds
						// and 3 modes, 4. A mode never drawn yet always passes this test.
						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.DIAMONDGRAB) || _randomGameModes[GameModeData.GameModeType.DIAMONDGRAB] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							Debug.Log("RandoFilter- DG selected");
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.DIAMONDGRAB))
							{
								_randomGameModes[GameModeData.GameModeType.DIAMONDGRAB]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.DIAMONDGRAB] = 1;
							}

							return GameModeData.GameModeType.DIAMONDGRAB;
						}
						break;
					case "DEATH RACE":

						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.DEATHRACE) || _randomGameModes[GameModeData.GameModeType.DEATHRACE] < Mathf.Ceil((float)_maxRounds / gameCount))
						{

							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.DEATHRACE))
							{
								_randomGameModes[GameModeData.GameModeType.DEATHRACE]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.DEATHRACE] = 1;
							}

							return GameModeData.GameModeType.DEATHRACE;
						}
						break;
					case "ASSASSINS":

						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.ASSASSINS) || _randomGameModes[GameModeData.GameModeType.ASSASSINS] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.ASSASSINS))
							{
								_randomGameModes[GameModeData.GameModeType.ASSASSINS]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.ASSASSINS] = 1;
							}

							return GameModeData.GameModeType.ASSASSINS;
						}
						break;
					case "KILL THE KING":

						// Kill the King and Clout Chasers state the cap test the other way round,
						// but they accept and count a draw under the same conditions as the other
						// cases.
						if (_randomGameModes.ContainsKey(GameModeData.GameModeType.KILLTHEKING) && _randomGameModes[GameModeData.GameModeType.KILLTHEKING] >= Mathf.Ceil((float)_maxRounds / gameCount))
						{ Debug.Log("RandoFilter- KillKingFilled"); }
						else
						{
							Debug.Log("RandoFilter- kkAdded");
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.KILLTHEKING))
							{
								_randomGameModes[GameModeData.GameModeType.KILLTHEKING]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.KILLTHEKING] = 1;
							}

							return GameModeData.GameModeType.KILLTHEKING;
						}
						break;
					case "CLOUT CHASERS":
						if (_randomGameModes.ContainsKey(GameModeData.GameModeType.CLOUTCHASERS) && _randomGameModes[GameModeData.GameModeType.CLOUTCHASERS] >= Mathf.Ceil((float)_maxRounds / gameCount))
						{ Debug.Log("RandoFilter- Clout chasers filled"); }
						else
						{
							Debug.Log("RandoFilter- CC added");
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.CLOUTCHASERS))
							{
								_randomGameModes[GameModeData.GameModeType.CLOUTCHASERS]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.CLOUTCHASERS] = 1;
							}

							return GameModeData.GameModeType.CLOUTCHASERS;
						}
						break;
					case "SCAVENGERS":

						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.SCAVENGERS) || _randomGameModes[GameModeData.GameModeType.SCAVENGERS] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.SCAVENGERS))
							{
								_randomGameModes[GameModeData.GameModeType.SCAVENGERS]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.SCAVENGERS] = 1;
							}

							return GameModeData.GameModeType.SCAVENGERS;
						}
						break;
					case "HEAD HUNTERS":
						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.HEADHUNTERS) || _randomGameModes[GameModeData.GameModeType.HEADHUNTERS] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.HEADHUNTERS))
							{
								_randomGameModes[GameModeData.GameModeType.HEADHUNTERS]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.HEADHUNTERS] = 1;
							}
							return GameModeData.GameModeType.HEADHUNTERS;
						}
						break;

						case "GOOSE ON THE LOOSE":
						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.BREBVSGOOSE) || _randomGameModes[GameModeData.GameModeType.BREBVSGOOSE] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.BREBVSGOOSE))
							{
								_randomGameModes[GameModeData.GameModeType.BREBVSGOOSE]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.BREBVSGOOSE] = 1;
							}
							return GameModeData.GameModeType.BREBVSGOOSE;
						}
						break;
					case "VAMPIRE":
						if (!_randomGameModes.ContainsKey(GameModeData.GameModeType.VAMPIRE) || _randomGameModes[GameModeData.GameModeType.VAMPIRE] < Mathf.Ceil((float)_maxRounds / gameCount))
						{
							if (_randomGameModes.ContainsKey(GameModeData.GameModeType.VAMPIRE))
							{
								_randomGameModes[GameModeData.GameModeType.VAMPIRE]++;
							}
							else
							{
								_randomGameModes[GameModeData.GameModeType.VAMPIRE] = 1;
							}
							return GameModeData.GameModeType.VAMPIRE;
						}
						break;
				}

				// If the drawn mode is full, the round goes to the first mode already in
				// _randomGameModes that is still under the same cap. Modes never drawn are not
				// candidates here.
				foreach (GameModeData.GameModeType gameType in _randomGameModes.Keys)
				{
					if (_randomGameModes[gameType] < Mathf.Ceil((float)_maxRounds / gameCount))
					{
						_randomGameModes[gameType]++;
						return gameType;
					}
				}

			}
			else
			{
				return NetworkGameManager.Instance.currentGameMode.gameMode;
			}
			// Reached when the drawn mode is full and no tracked mode is under its cap.
			return GameModeData.GameModeType.DIAMONDGRAB;
		}

		/// <summary>
		/// Fisher–Yates shuffle in place: Random.Range with int bounds excludes the upper bound, so
		/// position j swaps only with itself or a later position.
		/// </summary>
		private void ShuffleStages()
		{
			for (int j = 0; j < _stageList.Count; j++)
			{
				string stage = _stageList[j];
				int randomIndex = UnityEngine.Random.Range(j, _stageList.Count);
				_stageList[j] = _stageList[randomIndex];
				_stageList[randomIndex] = stage;
			}
		}

		/// <summary>
		/// Returns every player key in random order using the same shuffle; BuildRoundData takes
		/// keys from the front, one per round.
		/// </summary>
		private List<int> RandomStartingSeeker()
		{
			List<int> playerKeys = new List<int>(Singleton<ConnectionManager>.Instance.players.Keys);
			for (int i = 0; i < playerKeys.Count; i++)
			{
				int key = playerKeys[i];
				int randomIndex = UnityEngine.Random.Range(i, playerKeys.Count);
				playerKeys[i] = playerKeys[randomIndex];
				playerKeys[randomIndex] = key;
			}
			return playerKeys;
		}

		/// <summary>
		/// Steps through gameModes and wraps at both ends; any direction other than "right" moves
		/// left.
		/// </summary>
		private void SwitchGameMode(string direction)
		{

			if (direction == "right")
			{
				if (_currentGameModeIndex < gameModes.Count - 1)
				{
					_currentGameModeIndex++;
				}
				else
				{
					_currentGameModeIndex = 0;
				}
			}
			else
			{
				if (_currentGameModeIndex > 0)
				{
					_currentGameModeIndex--;
				}
				else
				{
					_currentGameModeIndex = gameModes.Count - 1;
				}
			}

			// The current mode in NetworkGameManager changes at once, but the session property is
			// updated only by SetGameMode when the panel closes.
			NetworkGameManager.Instance.currentGameMode = gameModes[_currentGameModeIndex];
			DisplayGameModeInfo(gameModes[_currentGameModeIndex]);
			_currentGameModeText.text = gameModes[_currentGameModeIndex].gameModeName;
		}

		/// <summary>
		/// Shows the given mode's description and icon in the info panel.
		/// </summary>
		private void DisplayGameModeInfo(GameModeData _data)
		{
			_gameModeInfoDesc.text = _data.gameModeDesccription;
			_gameModeInfoLogo.sprite = _data.gameModeIcon;
		}

		/// <summary>
		/// Publishes the current mode's name as the session's GameMode property.
		/// </summary>
		private void SetGameMode()
		{
			Debug.Log("Set game mode called" + gameModes[_currentGameModeIndex]);
			var propsToSet = new PhotonRoomProperties();
			propsToSet.AddRoomProperty("GameMode", NetworkGameManager.Instance.currentGameMode.gameModeName);
			BoltMatchmaking.UpdateSession(propsToSet);
		}

		/// <summary>
		/// Copies the room-code label to the system clipboard through a throwaway TextEditor; for a
		/// public room that text is "PUBLIC".
		/// </summary>
		void SaveCodeToClipboard()
		{
			TextEditor textEditor = new TextEditor();
			textEditor.text = roomCodeText.text;
			textEditor.SelectAll();
			textEditor.Copy();
		}

	}
}

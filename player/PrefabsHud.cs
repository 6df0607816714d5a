/*
 * Builds the in-match HUD prefab and the match bonus manager prefab through Get. UIGameManager
 * creates each display as a child of one UI root and assigns it to the manager's fields.
 * Notification, ScoreBars, ScoreboardEntry and ChatEntry supply the nested parts. Most panels
 * start inactive, and the Fill calls on the notification cards, winner screen and game manager
 * come after their children exist. MatchBonusManager copies the bonuses GameAssets has already
 * loaded, so GameAssets.LoadAll must run first.
 */
using System.Collections.Generic;
using JustActNatural.Networking;
using JustActNatural.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>The in-match HUD (P_UI_UIGameManager) and its notification cards, and the match bonus manager.</summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// Each pick button and the tag it passes to SelectGamemode. The visible label is the
        /// button name without its first four characters, so "PickDeathRace" shows "DeathRace".
        /// Diamond Grab passes an empty tag.
        /// </summary>
        static readonly (string Button, string Tag)[] NextModes =
        {
            ("PickDiamondGrab", ""), ("PickDeathRace", "_DR"), ("PickKillTheKing", "_KK"), ("PickAssassins", "_AS"),
            ("PickCloutChasers", "_CC"), ("PickScavengers", "_SC"), ("PickHeadHunters", "_HH"),
            ("PickGooseOnTheLoose", "_BVG"), ("PickVampire", "_VMP"),
        };

        static GameObject Notification(string name)
        {
            return Get(name, root =>
            {
                var n = UiRoot(root).AddComponent<UINotification>();
                n.Fill();
            });
        }

        public static UIScoreDisplayComponent[] ScoreBars(Transform parent)
        {
            // Always eight bars, ScoreBar1 to ScoreBar8, each created inactive.
            var bars = new UIScoreDisplayComponent[8];
            for (int i = 0; i < bars.Length; i++)
            {
                var bar = Add<UIScoreDisplayComponent>("ScoreBar" + (i + 1), parent);
                bar.playerIcon = Add<Image>("ScoreBarIcon", bar.transform);
                bar.PlayerNameText = Text("ScoreBarName", bar.transform);
                bar.scoreText = Text("ScoreBarScore", bar.transform);
                bar.gameObject.AddComponent<Animator>();
                bar.gameObject.AddComponent<RectTransform>();
                bar.gameObject.AddComponent<Image>();
                bar.gameObject.SetActive(false);
                bars[i] = bar;
            }
            return bars;
        }

        public static GameObject UIGameManager()
        {
            return Get("P_UI_UIGameManager", root =>
            {
                UiRoot(root).AddComponent<Canvas>();
                var t = root.transform;
                var ui = root.AddComponent<UIGameManager>();
                ui.timerDisplay = Go("TimerDisplay", t, false);
                ui.timerUI = Text("TimerUI", ui.timerDisplay.transform);
                ui.finalCountdownUI = Text("FinalCountdownUI", t);
                ui.finalCountdownUI.gameObject.AddComponent<Animator>();
                ui.finishDisplay = Go("FinishDisplay", t, false);
                ui.finishDisplay.AddComponent<TextMeshProUGUI>();

                var notes = Add<UINotificationManager>("NotificationManager", t);
                // Three anchor points for notification cards, in index order.
                notes.positions = new[] { Go("NotificationPosition1", notes.transform).transform, Go("NotificationPosition2", notes.transform).transform, Go("NotificationPosition3", notes.transform).transform };
                // Every public field of type GameObject on UINotificationManager gets its own card
                // prefab, named "P_UI_" plus NameOf of the field name. A new GameObject field on
                // that class gets a card with no change here.
                foreach (var f in typeof(UINotificationManager).GetFields())
                {
                    if (f.FieldType == typeof(GameObject))
                    {
                        f.SetValue(notes, Notification("P_UI_" + NameOf(f.Name)));
                    }
                }
                ui.notificationManager = notes;

                var score = Add<UIScoreDisplay>("ScoreScreen", t, false);
                // The score screen and the winner screen each get their own set of eight bars.
                score.scoreDisplays = ScoreBars(score.transform);
                score.continueText = Text("ContinueText", score.transform);
                score.roundNumberDisplay = Text("RoundNumberDisplay", score.transform);
                ui.scoreScreen = score.gameObject;

                var winner = Add<UIWinnerDisplayScreen>("WinnerScreen", t, false);
                winner.scoreDisplays = ScoreBars(winner.transform);
                winner.continueText = Text("WinnerContinueText", winner.transform);
                winner.Fill("gameManager");
                ui.winnerScreen = winner.gameObject;
                ui.roundStartCountdownDisplay = Go("RoundStartCountdownDisplay", t, false);
                ui.myCountdownAni = ui.roundStartCountdownDisplay.AddComponent<Animator>();
                ui.disconnectDisplay = Go("DisconnectDisplay", t, false);
                Text("DisconnectText", ui.disconnectDisplay.transform, "Disconnected");
                ui.transitionDisplay = Go("TransitionDisplay", t, false);
                ui.transitionDisplay.AddComponent<Animator>();
                ui.curtainDisplay = Go("CurtainDisplay", t, false);
                ui.curtainDisplay.AddComponent<Animator>();
                ui.playerConnectDisplay = Text("PlayerConnectDisplay", t);
                ui.playerConnectDisplay.gameObject.SetActive(false);
                ui.waitingForPlayersPopup = Go("WaitingForPlayersPopup", t, false);
                Text("WaitingForPlayersText", ui.waitingForPlayersPopup.transform, "Waiting for players...");

                var pick = Add<UINextGamePick>("PickNextGameDisplay", t, false);
                pick.waitingDisplay = Go("PickWaitingDisplay", pick.transform, false);
                Text("PickWaitingText", pick.waitingDisplay.transform, "The winner is picking the next mode...");
                pick.selectDisplay = Go("PickSelectDisplay", pick.transform, false);
                foreach (var (name, tag) in NextModes)
                {
                    // The lambda captures each loop's own tag, so each button reports its own
                    // mode.
                    Button(name, pick.selectDisplay.transform, () => pick.SelectGamemode(tag), name.Substring(4));
                }
                pick.timerDisplay = Text("PickTimerDisplay", pick.transform);
                ui.pickNextGameDisplay = pick;

                // The in-game options menu reuses the main options builder under this root.
                ui.inGameOptionsMenu = Scenes.Menus.Options(t, "InGameOptionsMenu", true, false).gameObject;
                ui.Set("_scoreboardUI", Go("ScoreboardUI", t, false));
                ui.Set("_scoreboardEntry", ScoreboardEntry());

                ui.chatDisplay = Go("ChatDisplay", t, false);
                ui.chatboxBackground = Add<Image>("ChatboxBackground", ui.chatDisplay.transform);
                // Ui returns a general component, cast here to the input field it created.
                ui.ChatInputField = (TMP_InputField)Ui(typeof(TMP_InputField), "InGameChatInputField", ui.chatDisplay.transform);
                var chat = root.AddComponent<UIChatCallbacks>();
                chat.messageListTransform = Add<RectTransform>("InGameChatMessages", ui.chatDisplay.transform);
                chat.messagePrefab = ChatEntry();

                var items = Add<PlayerItemManager>("PlayerItemManager", t);
                var action = Add<UIItemActionDisplay>("ItemActionDisplay", t);
                action.clothesClueDisplay = Go("ClothesClueDisplay", action.transform, false);
                action.clothesClueDisplaySprite = Add<Image>("ClothesClueSprite", action.clothesClueDisplay.transform);
                // The item manager shows item actions through this display.
                items.itemActionDisplay = action;

                Add<TimerManager>("TimerManager", t);
                // Runs last, after every field above has been assigned.
                ui.Fill();
            });
        }

        public static GameObject MatchBonusManager()
        {
            return Get("P_MatchBonusManager", root =>
            {
                var w = root.AddComponent<WinnerRewardsManager>();
                // A copy, so changes to possibleBonuses do not alter GameAssets.Bonuses.
                w.possibleBonuses = new List<MatchBonus>(GameAssets.Bonuses);
            });
        }
    }
}

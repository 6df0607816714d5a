using JustActNatural.Networking.Lobby;
using JustActNatural.UI;
using UnityEngine;
using static Player.Build;

namespace Player
{
    /// <summary>The UI prefabs: session rows, chat lines, scoreboard rows.</summary>
    public static partial class Prefabs
    {
        /// <summary>A UI prefab's root lays out in its canvas: it has a RectTransform.</summary>
        static GameObject UiRoot(GameObject root)
        {
            root.AddComponent<RectTransform>();
            return root;
        }

        public static GameObject SessionEntry()
        {
            return Get("P_UI_SessionEntry", root => UiRoot(root).AddComponent<UILobbySessionEntry>().Fill());
        }

        public static GameObject ChatEntry()
        {
            return Get("P_UI_ChatEntry", root => UiRoot(root).AddComponent<UILobbyChatEntry>().messageText = Text("MessageText", root.transform));
        }

        /// <summary>A scoreboard row (also the kick list's row): icon, name, score, state and a kick button.</summary>
        public static GameObject ScoreboardEntry()
        {
            return Get("P_UI_ScoreboardEntry", root => UiRoot(root).AddComponent<UIScoreboardEntry>().Fill().kickButton.gameObject.SetActive(false));
        }

        /// <summary>The icicle a hider launches: it freezes the player it hits.</summary>
        public static GameObject Icicle()
        {
            return Get("P_Icicle", root =>
            {
                root.tag = "Icicle";
                root.AddComponent<IcicleItem>().Fill();
                var c = root.AddComponent<SphereCollider>();
                c.isTrigger = true;
            });
        }

        /// <summary>The freeze ray's projectile, flown to where the ray hit.</summary>
        public static GameObject FrostyBoy()
        {
            return Get("P_FrostyBoy", root => root.AddComponent<LaunchableItem>());
        }

        /// <summary>The booby trap a hider places: it goes off when another player steps on it.</summary>
        public static GameObject BoobyTrap()
        {
            return Get("P_BoobyTrap", root =>
            {
                root.AddComponent<ItemBoobyTrap>().Fill();
                root.AddComponent<SphereCollider>().isTrigger = true;
            });
        }

        /// <summary>The floating "+points" text with its icon.</summary>
        public static GameObject PointsPopup()
        {
            return Get("P_PointsPopup", root =>
            {
                var text = Add<TMPro.TextMeshPro>("PointsText", root.transform);
                var popup = root.AddComponent<UIPointsPopup>();
                popup.textDisplay = text;
                popup.iconSprite = Add<SpriteRenderer>("PointsIcon", root.transform);
                popup.Fill();
                root.AddComponent<CustomPointsTextDisplay>().textDisplay = text;
            });
        }

        public static GameObject KickEntry()
        {
            return ScoreboardEntry();
        }
    }
}

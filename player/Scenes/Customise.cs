/*
 * Builds the two customise popups on a given canvas: the avatar picker, with its placeholder model
 * slots and skin options, and the icon and name-card picker. Each builder creates its root hidden
 * and fills the component's fields with the child objects it makes. It then adds one toggle per
 * unlock read from GameAssets, so the option lists follow the asset data. Every option points back
 * at the popup that owns it, and the close buttons only deactivate the root, so each popup is
 * reused rather than rebuilt.
 */
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player.Scenes
{
    /// <summary>The customise popups: avatar (hat, shirt, seeker skin) and icon / name card.</summary>
    public static class Customise
    {
        /// <summary>
        /// Fixed counts of model slots made under the avatar model. Hats and Shirts become the
        /// children Hat0 to Hat35 and Shirt0 to Shirt35, and SeekerSkins becomes SeekerSkin0 to
        /// SeekerSkin3. None of these depend on how many skins GameAssets lists.
        /// </summary>
        public const int Hats = 36;
        public const int Shirts = 36;
        public const int SeekerSkins = 4;

        /// <summary>
        /// Makes a holder named name under parent, with count children named item plus an index
        /// from zero. Each child is created with the false flag and given a ClothesItem. For item
        /// "Hat" and count 3 the children are Hat0, Hat1 and Hat2; a count of zero leaves an empty
        /// holder.
        /// </summary>
        static Transform Models(string name, Transform parent, int count, string item)
        {
            var holder = Go(name, parent).transform;
            for (int i = 0; i < count; i++)
            {
                Go(item + i, holder, false).AddComponent<ClothesItem>();
            }
            return holder;
        }

        public static UIAvatarSelect Avatar(Transform canvas)
        {
            var a = Add<UIAvatarSelect>("AvatarSelect", canvas, false);
            var t = a.transform;
            var avatar = Go("AvatarModel", t);
            a.avatarAnimator = avatar.AddComponent<Animator>();
            a.hairHolderParent = Models("HairHolder", avatar.transform, Hats, "Hat");
            a.shirtHolderParent = Models("ShirtHolder", avatar.transform, Shirts, "Shirt");
            a.seekerAvatarDisplay = Go("SeekerAvatarDisplay", t, false).transform;
            for (int i = 0; i < SeekerSkins; i++)
            {
                Go("SeekerSkin" + i, a.seekerAvatarDisplay, false);
            }
            // Only the hat options start shown; the shirt, base and seeker option lists are made
            // with the false flag.
            a.hairOptionsDisplay = Go("HairOptions", t);
            a.shirtOptionsDisplay = Go("ShirtOptions", t, false);
            a.characterBaseOptionsDisplay = Go("BaseOptions", t, false);
            a.seekerOptionsDisplay = Go("SeekerOptions", t, false);
            a.hairNavButton = Button("HairNavButton", t, "HATS");
            a.shirtNavButton = Button("ShirtNavButton", t, "SHIRTS");
            a.baseNavButton = Button("BaseNavButton", t, "BASE");
            a.seekerNavButton = Button("SeekerNavButton", t, "SEEKER");
            a.closeButton = Button("AvatarCloseButton", t, () => a.gameObject.SetActive(false), "CLOSE");
            a.unlockPopup = Go("UnlockPopup", t, false);
            a.unlockReasonDisplay = Go("UnlockReasonDisplay", t, false);
            a.unlockPopupText = Text("UnlockPopupText", a.unlockPopup.transform);
            a.unlockReasonDisplayText = Text("UnlockReasonText", a.unlockReasonDisplay.transform);
            a.unlockProgressBarDisplay = Go("UnlockProgressBarDisplay", a.unlockPopup.transform);
            a.unlockPopupProgressCurrentText = Text("UnlockProgressCurrent", a.unlockProgressBarDisplay.transform);
            a.unlockPopupProgressMaxText = Text("UnlockProgressMax", a.unlockProgressBarDisplay.transform);
            a.unlockProgressBarFill = Add<Image>("UnlockProgressBarFill", a.unlockProgressBarDisplay.transform);

            foreach (var (u, kind) in GameAssets.Skins)
            {
                // Any kind other than "hat" or "shirt" lands in the seeker list. But isSeeker
                // below is true only for exactly "seeker", so an unknown kind gets an option with
                // all three flags false.
                var parent = kind == "hat" ? a.hairOptionsDisplay : kind == "shirt" ? a.shirtOptionsDisplay : a.seekerOptionsDisplay;
                // The name capitalises the kind's first letter: kind "shirt" with ItemID 7 gives
                // ShirtOption7, and its label ShirtOption7Label. An empty kind makes kind[0]
                // throw.
                var toggle = Toggle(char.ToUpperInvariant(kind[0]) + kind.Substring(1) + "Option" + u.ItemID, parent.transform);
                var option = toggle.gameObject.AddComponent<UIUnlockableSkinOption>();
                option.myImage = toggle.gameObject.AddComponent<Image>();
                option.avatarSelectParent = a;
                option.isHat = kind == "hat";
                option.isClothes = kind == "shirt";
                option.isSeeker = kind == "seeker";
                option.myIndex = u.ItemID;
                option.UnlockData = u;
                option.newUnlockNotification = Go("NewUnlock", toggle.transform, false);
                Text(toggle.gameObject.name + "Label", toggle.transform, u.UnlockableName);
            }
            return a;
        }

        public static UIIconSelect Icons(Transform canvas)
        {
            var s = Add<UIIconSelect>("IconSelect", canvas, false);
            var t = s.transform;
            var free = Go("IconSection", t).transform;
            s.premIconSection = Go("PremIconSection", t);
            s.vipIconSection = Go("VipIconSection", t);
            s.popupDisplay = Go("IconPopupDisplay", t, false);
            s.popupInfoText = Text("IconPopupText", s.popupDisplay.transform);
            s.unlockProgressBarDisplay = Go("IconProgressBarDisplay", s.popupDisplay.transform);
            s.unlockPopupProgressCurrentText = Text("IconProgressCurrent", s.unlockProgressBarDisplay.transform);
            s.unlockPopupProgressMaxText = Text("IconProgressMax", s.unlockProgressBarDisplay.transform);
            s.unlockProgressBarFill = Add<Image>("IconProgressBarFill", s.unlockProgressBarDisplay.transform);
            Button("IconCloseButton", t, () => s.gameObject.SetActive(false), "CLOSE");

            foreach (var u in GameAssets.UnlocksOf(UnlockType.Icon))
            {
                // Icons are sorted by access: Premium to the premium section, VIP to the VIP
                // section, and any other access to the free section. The free section's transform
                // is kept only in the local free.
                var parent = u.Access == UnlockAccess.Premium ? s.premIconSection.transform : u.Access == UnlockAccess.VIP ? s.vipIconSection.transform : free;
                var toggle = Toggle("Icon" + u.ItemID, parent);
                toggle.targetGraphic = toggle.gameObject.AddComponent<Image>();
                var option = toggle.gameObject.AddComponent<UIIconOption>();
                option.iconSelectParent = s;
                // isUnlockableIcon is the inverse of UnlockedDefault, so an icon unlocked by
                // default gets false.
                option.isUnlockableIcon = !u.UnlockedDefault;
                option._unlockData = u;
                Text(toggle.gameObject.name + "Label", toggle.transform, u.UnlockableName);
            }
            foreach (var u in GameAssets.UnlocksOf(UnlockType.NameCard))
            {
                // Name cards skip the access split and always go to the free section. Their unlock
                // data goes in through Set by member name rather than through a public field.
                var toggle = Toggle("NameCard" + u.ItemID, free);
                toggle.targetGraphic = toggle.gameObject.AddComponent<Image>();
                var option = toggle.gameObject.AddComponent<UINameCardOption>();
                option.iconSelectParent = s;
                option.isUnlockableIcon = !u.UnlockedDefault;
                option.Set("_unlockableData", u);
                Text(toggle.gameObject.name + "Label", toggle.transform, u.UnlockableName);
            }
            return s;
        }
    }
}

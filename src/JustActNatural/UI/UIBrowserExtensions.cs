using TMPro;
using DG.Tweening;
using UnityEngine;

namespace JustActNatural.UI
{
    /// <summary>
    /// Hover scaling for region and browser buttons.
    /// </summary>
    public class UIBrowserExtensions : MonoBehaviour
    {
        public GameObject regionButton;

        public void OnEnter(GameObject go)
        {
            // Kills the running scale tween on this button, so the newest one decides its size.
            DOTween.Kill(go.transform, false);

            // A 5% grow with an ease-out.
            go.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.5f).SetEase(Ease.OutExpo);
        }

        public void OnExit(GameObject go)
        {
            DOTween.Kill(go.transform, false);

            go.transform.DOScale(Vector3.one, 0.4f);
        }
    }
}

/*
 * While this model is enabled, it hides the hooman model and gives its own Outline to a parent
 * HiderEntity, if one exists. Disabling it shows the hooman model again.
 */
using InPlainSight.Entity;
using UnityEngine;

namespace JustActNatural.Networking
{
    public class PlayerModelBase : MonoBehaviour
    {
        public GameObject hoomanModel;

        void OnEnable()
        {
            hoomanModel.SetActive(false);
            if (GetComponentInParent<HiderEntity>() != null)
            {
                GetComponentInParent<HiderEntity>().outline = GetComponent<Outline>();
            }
        }

        void OnDisable()
        {
            hoomanModel.SetActive(true);
        }
    }
}

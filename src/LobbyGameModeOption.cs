/*
 * Colours a lobby game-mode graphic white while its toggle is on and grey while it is off,
 * refreshing on every change and once at Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class LobbyGameModeOption : MonoBehaviour
{
    public string modeName;
    public Image graphic;

    public Toggle myToggle;
    void Start()
    {
        myToggle.onValueChanged.AddListener(ToggleOptions);
        ToggleOptions(true);
    }

    private void ToggleOptions(bool _isOn)
    {
        // Reads myToggle.isOn rather than the argument, so the call from Start with true still
        // shows the real state.
        if(myToggle.isOn)
        {
            graphic.color = Color.white;

        }
        else
        {
            graphic.color = Color.grey;
        }
    }
}

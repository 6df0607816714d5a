/*
 * Plays the stage's opening camera fly-through and intro title card. Awake registers the
 * singleton, parks the camera at its start point and hides the canvas. Start picks the mode's
 * intro animation by a fixed index and sets the title text, gradient and background colour. It
 * also sets the round label and shows the waiting message. Once another script starts
 * StartOpeningSequence, music plays, the canvas appears and Update glides the camera for 14
 * seconds. The canvas and camera are then hidden and onFinishOpeningSequence fires.
 * SetSeekerDescription or SetHiderDescription fills the three instruction slots from the current
 * game mode.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using JustActNatural.Core;
using JustActNatural.Networking;
using JustActNatural.UI;

public class StageCameraManager : MonoBehaviour
{

    public delegate void StageCameraEvent();
    /// <summary>
    /// Static, so handlers stay attached beyond this instance until they are removed.
    /// </summary>
    public static event StageCameraEvent onFinishOpeningSequence;
    /// <summary>
    /// Assigned in Awake; the last manager to wake becomes the instance.
    /// </summary>
    public static StageCameraManager Instance;

    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI description2Text;
    public TextMeshProUGUI description3Text;

    public Image description1Icon, description2Icon, description3Icon;
    public VideoPlayer description1Vid, description2Vid, description3Vid;

    public Image titleBackground;
    public TextMeshProUGUI titleText, roundText;
    public AudioClip RoundStartTune;
    public GameObject openingCanvas;

    public Camera myCam;
    public Transform cameraStartPoint, cameraEndPoint;
    /// <summary>
    /// Point the camera faces every frame while gliding; defaults to the world origin.
    /// </summary>
    public Vector3 seekerRotationPoint = Vector3.zero;
    /// <summary>
    /// Both are filled per mode in Start. VertexGradient is a struct, so its corners are set and
    /// then assigned back to the text whole.
    /// </summary>
    Color _titleBackgroundColor;
    TMPro.VertexGradient _textGradient;

    /// <summary>
    /// Start indexes this list 0 to 7 by stage type, so it needs at least eight entries.
    /// </summary>
    public List<GameObject> animations = new List<GameObject>();

    bool _started = false;
    /// <summary>
    /// Progress of the camera glide; 0 is the start point and 1 is the end point.
    /// </summary>
    float t;

    private void Awake()
    {
        Instance = this;
        myCam.transform.position = cameraStartPoint.position;
        openingCanvas.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Stage types without a case leave every animation off, the title text untouched and the
        // background at default(Color), which is transparent black.
        switch (StageManager.Instance.stageType)
        {
            case StageManager.StageType.DiamondGrab:
                animations[0].SetActive(true);
                // TextMeshPro rich-text size tags plus newlines and spaces lay the title out over
                // two lines.
                titleText.text = "DIAMOND <size=185> \n       GRAB ";
                _textGradient.topLeft = new Color(0, 190f / 255f, 1f);
                _textGradient.topRight = new Color(0, 190f / 255f, 1f);
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                // Colour channels are on a 0 to 1 scale.
                _titleBackgroundColor = new Color(.33333334f, .63529414f, .9254902f);
                break;
            case StageManager.StageType.DeathRace:
                animations[1].SetActive(true);
                titleText.text = "DEATH <size=185> \n        RACE";
                _textGradient.topLeft = Color.black;
                _textGradient.topRight = Color.black;
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.6901961f, 0.6901961f, 0.6901961f);
                break;
            case StageManager.StageType.Assassins:
                animations[2].SetActive(true);
                titleText.text = "  ASSASSINS";
                _textGradient.topLeft = Color.red;
                _textGradient.topRight = Color.red;
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.90588236f, 0.6117647f, 0.6509804f);
                break;
            case StageManager.StageType.KillTheKing:
                animations[3].SetActive(true);
                titleText.text = "  <size=170>KILL <size=90>THE      \n \n \t      <size=170>KING";
                _textGradient.topLeft = Color.yellow;
                _textGradient.topRight = Color.yellow;
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.94f, 0.76f, 0.32f);
                break;
            case StageManager.StageType.CloutChasers:
                animations[4].SetActive(true);
                titleText.text = " CLOUT \n   <size=170>CHASERS";
                _textGradient.topLeft = new Color(0, 0.26f, 1);
                _textGradient.topRight = new Color(0, 0.26f, 1);
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.4f, 0.47f, 1f);
                break;
            case StageManager.StageType.Scavengers:
                animations[5].SetActive(true);
                titleText.text = "SCAVENGERS";
                _textGradient.topLeft = new Color(0,0.75f,0.1f);
                _textGradient.topRight = new Color(0,0.75f,0.1f);
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.4f, 1f, 0.41f);
                break;
            case StageManager.StageType.HeadHunters:
                animations[6].SetActive(true);
                titleText.text = "      HEAD \n   <size=160>HUNTERS";
                _textGradient.topLeft = new Color(1f,0.86f,0.5f);
                _textGradient.topRight = new Color(1f,0.86f,0.5f);
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.98f, 0.79f, 0.47f);
                break;
            case StageManager.StageType.BrebVsGoose:
                animations[7].SetActive(true);
                titleText.text = " <size=140>GOOSE<size=130> on the \n       <size=160> LOOSE";
                _textGradient.topLeft = Color.white;
                _textGradient.topRight = Color.white;
                _textGradient.bottomLeft = Color.white;
                _textGradient.bottomRight = Color.white;
                titleText.colorGradient = _textGradient;
                _titleBackgroundColor = new Color(0.92f, 0.33f, 0.52f);
                break;
        }

        // roundNumber counts from zero, so 0 displays as "Round 1".
        roundText.text = "Round " + (NetworkGameManager.Instance.roundNumber + 1).ToString();
        titleBackground.color = _titleBackgroundColor;

        // The waiting message stays up until the opening sequence starts.
        UIGameManager.Instance.SetDisplay("waiting for players", true);
    }

    // Update is called once per frame
    void Update()
    {
        if (_started)
        {
            // t reaches 1 after 13.5 seconds. Lerp clamps values above 1, so the camera rests at
            // the end point for the last half second of the 14 second wait.
            t += Time.deltaTime / 13.5f;
            myCam.transform.position = Vector3.Lerp(cameraStartPoint.position, cameraEndPoint.position, t);
            // LookAt takes a world-space point, so the view keeps turning toward it as the camera
            // moves.
            myCam.transform.LookAt(seekerRotationPoint);
        }
    }

    public IEnumerator StartOpeningSequence()
    {


        Singleton<SoundManager>.Instance.PlayMusic(RoundStartTune);

        openingCanvas.SetActive(true);

        // The waiting message is hidden while the intro plays and shown again once it ends.
        UIGameManager.Instance.SetDisplay("waiting for players", false);

        StageManager.Instance.DisableBlurEffect();

        // Setting this flag lets Update start moving the camera.
        _started = true;

        // Slightly longer than the 13.5 seconds the glide takes.
        yield return new WaitForSeconds(14);

        Debug.Log("Opening Sequence ended");

        openingCanvas.SetActive(false);

        UIGameManager.Instance.SetDisplay("waiting for players", true);

        // Turning off the intro camera leaves rendering to whichever camera is active next.
        myCam.gameObject.SetActive(false);

        // The event is null when nothing subscribed, and invoking it then would throw.
        if (onFinishOpeningSequence != null)
        {
            onFinishOpeningSequence();
        }
    }

    public void SetSeekerDescription()
    {
        // Each instruction, icon and clip array must hold at least three entries, or these lookups
        // throw.
        descriptionText.text = StageManager.Instance.gameMode.seekerInstructions[0];
        description2Text.text = StageManager.Instance.gameMode.seekerInstructions[1];
        description3Text.text = StageManager.Instance.gameMode.seekerInstructions[2];

        description1Icon.sprite = StageManager.Instance.gameMode.seekerInstructionIcons[0];
        description2Icon.sprite = StageManager.Instance.gameMode.seekerInstructionIcons[1];
        description3Icon.sprite = StageManager.Instance.gameMode.seekerInstructionIcons[2];

        description1Vid.clip = StageManager.Instance.gameMode.seekerClips[0];
        description2Vid.clip = StageManager.Instance.gameMode.seekerClips[1];
        description3Vid.clip = StageManager.Instance.gameMode.seekerClips[2];
    }

    public void SetHiderDescription()
    {
        // Writes to the same slots as SetSeekerDescription, so whichever is called last decides
        // what is shown.
        descriptionText.text = StageManager.Instance.gameMode.hiderInstructions[0];
        description2Text.text = StageManager.Instance.gameMode.hiderInstructions[1];
        description3Text.text = StageManager.Instance.gameMode.hiderInstructions[2];

        description1Icon.sprite = StageManager.Instance.gameMode.hiderInstructionIcons[0];
        description2Icon.sprite = StageManager.Instance.gameMode.hiderInstructionIcons[1];
        description3Icon.sprite = StageManager.Instance.gameMode.hiderInstructionIcons[2];

        description1Vid.clip = StageManager.Instance.gameMode.hiderClips[0];
        description2Vid.clip = StageManager.Instance.gameMode.hiderClips[1];
        description3Vid.clip = StageManager.Instance.gameMode.hiderClips[2];
    }
}

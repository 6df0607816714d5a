/*
 * Shows incoming chat events as a rolling list of message entries and calls UIGameManager's
 * BumpChat for each one.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
using JustActNatural.Networking;
using UI = JustActNatural.UI;
using JustActNatural.Networking.Lobby;

public class UIChatCallbacks : GlobalEventListener
{

    public RectTransform messageListTransform;
    public GameObject messagePrefab;

    private List<GameObject> _messages = new List<GameObject>();

    UI.UIGameManager _uiManager;

    void Start()
    {
        _uiManager = GetComponent<UI.UIGameManager>();
    }

    public override void OnEvent(ChatboxEvent evnt)
    {
        //destroy the luster, keeps gui from lagging
        if(_messages.Count >= 6)
        {
            Destroy(_messages[0].gameObject);
            _messages.Remove(_messages[0]);
        }
        _uiManager.BumpChat();

        GameObject messageObj = Instantiate(messagePrefab);

        messageObj.GetComponent<UILobbyChatEntry>().PopulateMessage(evnt.ChatSender, evnt.ChatMessage);
        messageObj.transform.SetParent(messageListTransform, false);

        _messages.Add(messageObj);

    }
}

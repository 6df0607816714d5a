/*
 * Bolt protocol tokens that carry small payloads with network operations: disconnect reason, match
 * end, match start, NPC and player attach data, and spawn seeker ids. Each token's Read must
 * consume its fields in exactly the order its Write wrote them, because the packet stores the
 * values back to back without names or lengths. Adding a field means changing both methods in the
 * same position.
 */
using Photon.Bolt;
using Photon.Bolt.Utils;
using UdpKit;

using UnityEngine;
using JustActNatural;
using JustActNatural.Core;
using JustActNatural.Networking;
public class DisconnectProtocolToken : IProtocolToken
{
    //This Token sends the server the string for the Error Prompt when a player quits.
    public string disconnectReason;
    public void Write(UdpPacket packet)
    {
        packet.WriteString(disconnectReason);
    }
    public void Read(UdpPacket packet)
    {
        disconnectReason = packet.ReadString();
    }
}

public class EndMatchToken : IProtocolToken
{
    //Sent by the server when the match ends. Decides where the player will return to when ending the match.
    public bool returnToLobby;



    public void Write(UdpPacket packet)
    {
        packet.WriteBool(returnToLobby);

    }

    public void Read(UdpPacket packet)
    {
        returnToLobby = packet.ReadBool();

    }
}


public class MatchStartedToken : IProtocolToken
{
    public bool hasStarted;
    public void Write(UdpPacket packet)
    {
        packet.WriteBool(hasStarted);

    }

    public void Read(UdpPacket packet)
    {
        hasStarted = packet.ReadBool();

    }
}

public class NPCAttachToken : IProtocolToken
{
    public int hairID;
    public int shirtID;
    public int mouthID;

    public Color npcColor;
    /// <summary>
    /// Writes three ints and then an RGBA colour; Read follows the same order.
    /// </summary>
    public void Write(UdpPacket packet)
    {
        packet.WriteInt(hairID);
        packet.WriteInt(shirtID);
        packet.WriteInt(mouthID);
        packet.WriteColorRGBA(npcColor);

    }

    public void Read(UdpPacket packet)
    {
        // CelebritySetup reuses hairID as the index of the celebrity model to show.
        hairID = packet.ReadInt();
        shirtID = packet.ReadInt();
        mouthID = packet.ReadInt();
        npcColor = packet.ReadColorRGBA();
    }
}

public class PlayerAttachToken : IProtocolToken
{
    public int id;
    public string name;

    public bool joinedMidGame;

    /// <summary>
    /// The order id, name, joinedMidGame must match Read exactly.
    /// </summary>
    public void Write(UdpPacket packet)
    {
        packet.WriteInt(id);
        packet.WriteString(name);
        packet.WriteBool(joinedMidGame);

    }

    public void Read(UdpPacket packet)
    {
        id = packet.ReadInt();
        name = packet.ReadString();
        joinedMidGame = packet.ReadBool();
    }
}

public class PlayerSpawnToken : IProtocolToken
{
    public int seekerID;
    public int secondSeekerID;
    /// <summary>
    /// Both seeker ids are always written, so a round with one seeker still sends a value for the
    /// second.
    /// </summary>
    public void Write(UdpPacket packet)
    {
        packet.WriteInt(seekerID);
        packet.WriteInt(secondSeekerID);
    }

    public void Read(UdpPacket packet)
    {
        seekerID = packet.ReadInt();
        secondSeekerID = packet.ReadInt();

    }



}

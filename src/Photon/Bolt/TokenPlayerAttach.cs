/*
 * A Bolt protocol token that carries a player type and four cosmetic IDs as ints. Read must take
 * the values in the same order Write puts them, or every field after the mismatch gets the wrong
 * value.
 */
using UdpKit;

namespace Photon.Bolt
{
  public class TokenPlayerAttach : IProtocolToken
  {
    public int playerType;
    public int hairID;
    public int shirtID;
    public int mouthID;
    public int crownID;
    public void Write(UdpPacket packet)
    {
      packet.WriteInt(playerType);
      packet.WriteInt(hairID);
      packet.WriteInt(shirtID);
      packet.WriteInt(mouthID);
      packet.WriteInt(crownID);
    }

    public void Read(UdpPacket packet)
    {
      playerType = packet.ReadInt();
      hairID = packet.ReadInt();
      shirtID = packet.ReadInt();
      mouthID = packet.ReadInt();
      crownID = packet.ReadInt();
    }
  }
}

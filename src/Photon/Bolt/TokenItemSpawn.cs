/*
 * A Bolt protocol token that carries one item ID, written and read as a single int.
 */
using UdpKit;

namespace Photon.Bolt
{
  public class TokenItemSpawn : IProtocolToken
  {
    public int itemID;
    public void Write(UdpPacket packet)
    {
      packet.WriteInt(itemID);
    }

    public void Read(UdpPacket packet)
    {
      itemID = packet.ReadInt();
    }
  }
}

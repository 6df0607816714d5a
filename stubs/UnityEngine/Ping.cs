// Stand-in for the Unity engine's Ping and TextEditor clipboard helper (UnityEngine).
using System.Net;

namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
            // No packet is sent and the result is ready at once: a loopback IP address reports 0
            // and anything else reports -1.
            time = IPAddress.TryParse(address, out IPAddress a) && IPAddress.IsLoopback(a) ? 0 : -1;
        }

        public string ip { get; }

        public bool isDone => true;

        public int time { get; }
    }

    public class TextEditor
    {
        public string text { get; set; } = "";

        public void SelectAll()
        {
        }

        public void Copy()
        {
            System.Console.Out.WriteLine("Copied to clipboard: " + text);
        }
    }
}

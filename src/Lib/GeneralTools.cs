/*
 * Reports whether a single ping to a fixed public IP address gets a Success reply; any other
 * status returns false.
 */
using System.Net.NetworkInformation;

namespace TorvoLin.Lib
{
    public static class GeneralTools
    {
        public static bool PingTest()
        {
            using Ping ping = new Ping();
            PingReply reply = ping.Send("8.8.8.8");
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }

            return false;
        }
    }
}

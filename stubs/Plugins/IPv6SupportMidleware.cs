// Stand-in for the iOS IPv6 helper: resolves the host (through the engine's host map) and names the address family to dial.
using System;
using System.Net;
using System.Net.Sockets;

public class IPv6SupportMidleware
{
    public static void getIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType)
    {
        newServerIp = serverIp;
        mIPType = AddressFamily.InterNetwork;
        string host = serverIp;
        try
        {
            Uri mapped = new Uri(UnityEngine.Engine.MapUrl("tcp://" + serverIp + ":" + serverPorts + "/"));
            if (!string.Equals(mapped.Host, serverIp, StringComparison.OrdinalIgnoreCase))
            {
                host = mapped.Host;
                newServerIp = host;
            }
            IPAddress literal;
            IPAddress[] addresses = IPAddress.TryParse(host, out literal) ? new[] { literal } : Dns.GetHostAddresses(host);
            foreach (IPAddress address in addresses)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                    return;
            }
            foreach (IPAddress address in addresses)
            {
                if (address.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    newServerIp = address.ToString();
                    mIPType = AddressFamily.InterNetworkV6;
                    return;
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("getIPType " + serverIp + ": " + e.Message);
        }
    }
}

// Stand-in for the IAS ad server: on 127.0.0.1 and a free port, it serves the ad list (the shape of
// IASConnect.AdList, slots "1a" and "3a", each with its own link) and a blank placeholder PNG image.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class IASServer
{
    // A blank 64x32 PNG.
    static byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAEAAAAAgCAIAAAAt/+nTAAAAM0lEQVR42u3PMQ0AAAwDoPo33WrYuQQckD4XAQEBAQEBAQEBAQEBAQEBAQEBAQEBAYGrAX6h6VrZbbgHAAAAAElFTkSuQmCC");

    // Starts the server and returns its root URL.
    public static string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        byte[] list = Encoding.UTF8.GetBytes("{\"id_advert\":15,\"containers\":[1,3],\"slots\":[" + slot(root, "1a") + "," + slot(root, "3a") + "]}");
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                c.Response.OutputStream.Write(c.Request.Url.AbsolutePath.EndsWith(".png") ? png : list);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return root;
    }

    static string slot(string inRoot, string inID)
    {
        return "{\"slotid\":\"" + inID + "\",\"active\":true,\"adurl\":\"market://details?id=com.example.ad" + inID
            + "\",\"imgurl\":\"" + inRoot + "img/" + inID + ".png\",\"hd\":\"\",\"x\":0,\"y\":0,\"updatetime\":0}";
    }
}

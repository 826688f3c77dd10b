/*
 * Keeps the server address in PlayerPrefs and derives the host and two HTTP base addresses from
 * it. The static constructor restores the saved value, and TryUpdateServerIp, run as a coroutine,
 * asks a remote endpoint for a newer address. On success it stores that address; on failure it
 * waits on an error box.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Proto.ProtoTransfers.Interfaces;
using Mahjong.UI.StaticUI;

namespace Mahjong.StaticHelpers
{
  public class Address
  {
    static Address()
    {
      ServerIP = PlayerPrefs.GetString("IPAddress");
    }

    private static bool _updatedServerIp;
    private static string _serverIP;
    public static string ServerIP
    {
      get { return _serverIP; }
      private set
      {
        // Null or empty input leaves the stored value and every derived address unchanged, so with
        // nothing saved they all stay null.
        if (string.IsNullOrEmpty(value))
        {
          return;
        }
        PlayerPrefs.SetString("IPAddress", value);
        _serverIP = value;
        Host = ServerIP;
        HttpAddress = $"http://{ServerIP}:{18020}";
        TestInfoAddress = $"http://{ServerIP}:{18031}";
      }
    }

    public static IEnumerator TryUpdateServerIp()
    {
      if (_updatedServerIp)
      {
        yield break;
      }
      // The flag is set before the request is sent, so a failed attempt is not retried later in
      // the session.
      _updatedServerIp = true;
      using UnityWebRequest tmpReq = UnityWebRequest.Get("http://server-info.example/serverip");
      yield return tmpReq.SendWebRequest();
      if (tmpReq.result == UnityWebRequest.Result.Success)
      {
        ServerIP = tmpReq.downloadHandler.text;
        LogEx.Instance.LogWarn("ServerIpUpdateTo:" + ServerIP);
      }
      else
      {
        yield return MsgBox.Instance.Show("Http Server Error", tmpReq.error, MsgBoxStyle.Ok);
      }
    }

    public static string HttpAddress { get; private set; }
    public static string TestInfoAddress { get; private set; }
    public static string Host { get; private set; }

    /// <summary>
    /// With Version, names the log file, so neither holds ':' '/' or a newline.
    /// </summary>
    public static string ServerName => ServerIP ?? "NoServerIP";
    public static string Version => FileReader.Instance.ReadFromFile("version").Trim();

  }
}

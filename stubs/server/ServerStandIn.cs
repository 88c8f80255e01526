// Stand-in for the server component that Module1's caller hands in (its type and object) and
// that GetSasToken, AddRoute, GetRoutesInfo and StartServer call by reflection. GenerateSasToken
// computes a real shared-access token (HMAC-SHA256 of the encoded URL and expiry, signed with the
// key); AddRoute and GetRoutesInfo keep and report the routes; LevantaServidor3 is plain: it
// records the request and starts no server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

public class ServerStandIn
{
    readonly List<Dictionary<string, string>> routes = new List<Dictionary<string, string>>();

    /// <summary>The URL that LevantaServidor3 was last asked to serve, or null.</summary>
    public string StartedUrl;

    public string GenerateSasToken(string url, string keyName, string key)
    {
        string resource = WebUtility.UrlEncode(url);
        string expiry = ((long)(DateTime.UtcNow.AddHours(1) - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture);
        string signature;
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(resource + "\n" + expiry)));
        return string.Format("SharedAccessSignature sr={0}&sig={1}&se={2}&skn={3}", resource, WebUtility.UrlEncode(signature), expiry, keyName);
    }

    public string AddRoute(string method, string path, string clsName, string methName, string jsd)
    {
        lock (routes)
            routes.Add(new Dictionary<string, string> { { "method", method }, { "path", path }, { "class", clsName }, { "function", methName }, { "schema", jsd } });
        return "Ok";
    }

    public string GetRoutesInfo(int tipo)
    {
        lock (routes) return JsonConvert.SerializeObject(routes);
    }

    public bool LevantaServidor3(string url, string keyName, string key, string redirectTo)
    {
        StartedUrl = url;
        return true;
    }
}

// Stand-in for the PostStream plug-in (the activation request's writer and reader): writes the fields as a
// UTF-8 form body with a Content-Type header and an MD5 signature header, and reads the response body as one string.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PostStream
{
    private string secretKey = "";
    private bool signing;
    private readonly StringBuilder body = new StringBuilder();
    private string readBody;
    private bool readOk;

    /// The request body that EndWrite made.
    public byte[] BYTES;
    /// The request headers that EndWrite made.
    public Dictionary<string, string> Headers = new Dictionary<string, string>();

    public void setSecretKey(string key)
    {
        secretKey = key ?? "";
    }

    public void BeginWrite(bool sign)
    {
        signing = sign;
        body.Clear();
        BYTES = null;
        Headers = new Dictionary<string, string>();
    }

    public void Write(string key, string value)
    {
        if (body.Length > 0) body.Append('&');
        body.Append(Uri.EscapeDataString(key ?? "")).Append('=').Append(Uri.EscapeDataString(value ?? ""));
    }

    public void EndWrite()
    {
        string text = body.ToString();
        BYTES = Encoding.UTF8.GetBytes(text);
        Headers = new Dictionary<string, string>();
        Headers["Content-Type"] = "application/x-www-form-urlencoded";
        if (signing)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text + secretKey));
            Headers["X-Sign"] = Convert.ToHexString(hash).ToLowerInvariant();
        }
    }

    /// Takes the response body as one UTF-8 string. The server sends no signature, so verify checks nothing.
    public void BeginRead(WWW www, bool verify)
    {
        readOk = false;
        readBody = null;
        if (www == null) return;
        readBody = www.bytes != null ? Encoding.UTF8.GetString(www.bytes) : www.text;
    }

    public void ReadString(ref string value)
    {
        if (!string.IsNullOrEmpty(readBody))
        {
            value = readBody;
            readOk = true;
        }
    }

    /// Whether a string was read since BeginRead.
    public bool EndRead()
    {
        bool ok = readOk;
        readOk = false;
        readBody = null;
        return ok;
    }
}

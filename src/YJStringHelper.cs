/*
 * Static helpers for text and bytes: file-size labels, UTF-8 conversion, big-endian int packing,
 * byte-array joining, password and display-width checks, colour tags, countdown formatting and a
 * 16-byte checksum.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class YJStringHelper
{
    private static Dictionary<string, int> db;
    
    //文件字节大小格式
    public static string HumanReadableFileSize(long length)
    {
        // Divides by 1024 until the value is under 1024 or the unit reaches G, printing at most
        // two decimals. So 1536 gives "1.5 K", 5000 gives "4.88 K", and larger sizes stay in G,
        // e.g. 2^42 bytes gives "4096 G".
        string[] sizes = new string[] { "B", "K", "M", "G" };
        int order = 0;
        double size = length;
        while (size >= 1024 && order + 1 < sizes.Length)
        {
            ++order;
            size /= 1024;
        }

        return String.Format("{0:0.##} {1}", size, sizes[order]);
    }


    public static string BytesToString(byte[] bytes, int index, int count)
    {
        return Encoding.UTF8.GetString(bytes, index, count);
    }
    public static byte[] StringToBytes(string str)
    {
        // Null and empty both give a zero-length array without calling the encoder.
        if(string.IsNullOrEmpty(str))
        {
            return new byte[] { };
        }
        return Encoding.UTF8.GetBytes(str);
    }
    public static byte[] IntToBytes(int i)
    {
        // Produces big-endian order on any host, so 1 becomes {0,0,0,1}; BitConverter's
        // little-endian output is reversed when needed.
        Byte[] data = BitConverter.GetBytes(i);
        if (BitConverter.IsLittleEndian)
        {
            //ArrayList类实现了Reverse方法，调用后可自动反转数组
            ArrayList AL = new ArrayList(data);
            AL.Reverse();
            //将反转后的数组赋值给待发送数据
            AL.CopyTo(data);
        }
        
        return data;

    }
    public static int BytesToInt(byte[] data)
    {
        // Inverse of IntToBytes for a 4-byte array. The reversal works on a copy, so the caller's
        // array is left as it was.
        if (BitConverter.IsLittleEndian)
        {
            ArrayList AL = new ArrayList(data);
            AL.Reverse();
            data = (byte[])AL.ToArray(typeof(byte));
        }
        return BitConverter.ToInt32(data,0);
    }
    public static byte[] ConcatByteArray(params byte[][] byteArrList)
    {
        // The first pass sizes the result and the second copies each array at the running offset,
        // in argument order; every element must be non-null.
        int len = 0;
        foreach (byte[] arr in byteArrList)
        {
            len += arr.Length;
        }
        byte[] ret = new byte[len];
        int index = 0;
        foreach (byte[] arr in byteArrList)
        {
            arr.CopyTo(ret, index);
            index += arr.Length;
        }
        return ret;
    }

    //密码只能由数字或字母组成
    public static bool IsLegalPassword(string pwd)
    {
        // Accepts only ASCII letters and digits, at least one. An empty string fails, and null
        // makes Regex.IsMatch throw.
        string partern = @"^[A-Za-z0-9]+$";
        return Regex.IsMatch(pwd, partern);
    }
    //获取字符串的长度（包括双字节的）
    public static int GetTextLength(string str)
    {
        int strlength = 0;
        char[] ch = str.ToCharArray();
        foreach (char c in ch)
        {
            // Characters below U+00FF count 1 and all others count 2, so "a中" measures 3 and
            // U+00FF itself counts 2.
            if (c < '\xff')
                strlength += 1;
            else
                strlength += 2;
        }
        return strlength;
    }

    //格式化颜色 s颜色格式例如：FF2222
    public static string FormatColor(string s, string colorFormat)
    {
        // Wraps the text in a bracket colour tag, so ("Hi", "FF2222") gives "[FF2222]Hi[-]".
        return string.Format("[{0}]{1}[-]", colorFormat, s);
    }

    public static string FormatCountdown(float toConvert, string format)
    {
        // Formats without a minutes part show seconds mod 60, then a colon and the fraction
        // digits; the others show whole minutes, seconds and an optional fraction. With 75.25,
        // "0:00.00" gives "1:15.25" and "00.0" gives "15:2"; an unknown format gives "error".
        switch (format)
        {
            case "00.0":
                return string.Format("{0:00}:{1:0}", (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 10 % 10)));

            case "#0.0":
                return string.Format("{0:#0}:{1:0}", (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 10 % 10)));

            case "00.00":
                return string.Format("{0:00}:{1:00}", (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 100 % 100)));

            case "00.000":
                return string.Format("{0:00}:{1:000}", (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 1000 % 1000)));

            case "#00.000":
                return string.Format("{0:#00}:{1:000}", (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 1000 % 1000)));

            case "#0:00":
                return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60));

            case "#00:00":
                return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60));

            case "0:00.0":
                return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60),(Mathf.Floor(toConvert*10%10)));

            case "#0:00.0":
                return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 10 % 10)));

            case "0:00.00":
                return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 100 % 100)));

            case "#0:00.00":
                return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 100 % 100)));

            case "0:00.000":
                return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 1000 % 1000)));

            case "#0:00.000":
                return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), (Mathf.Floor(toConvert) % 60), (Mathf.Floor(toConvert * 1000 % 1000)));

            default:
                return "error";
        }

        
    }



    public static string ComputeChecksum(string utf8String, string password)
    {
        // Empty content or an empty password yields an empty string rather than a checksum.
        if (string.IsNullOrEmpty(utf8String) || string.IsNullOrEmpty(password))
        {
            return string.Empty;
        }

        byte[] byteContent = Encoding.UTF8.GetBytes(utf8String);
        byte[] bytePassword = Encoding.UTF8.GetBytes(password);

        //set the maximum capacity of byteChecksum
        byte[] byteChecksum = new byte[16];
        int tempInt = 0;
        for (int i = 0; i < 16; i++)
        {
            // Byte 0 reads content[0]. Each later byte takes the content byte at position i-1
            // (wrapping) modulo the length as its index, while the password cycles by position.
            int indexi;
            if (i == 0)
            {
                indexi = 0;
            }
            else
            {
                indexi = (i - 1) % byteContent.Length;
                indexi = byteContent[indexi] % byteContent.Length;
            }
            int indexPassword = i % bytePassword.Length;
            tempInt = tempInt + byteContent[indexi] + bytePassword[indexPassword];
            // The running sum modulo 128 keeps each byte in ASCII, so decoding gives 16
            // characters. Content "A" with password "b" gives 35, then 70.
            byteChecksum[i] = (byte)(tempInt % 128);
        }
        return Encoding.UTF8.GetString(byteChecksum,0,byteChecksum.Length);
    }

}

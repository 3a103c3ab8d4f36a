/*
 * Inverts the bits of the first and last byte in place, so running it a second time restores the
 * data.
 */
using UnityEngine;

public static class YJEncryptionHelper
{
    public static void EnDecrypt(ref byte[] data)
    {
        if (data.Length == 0)
        {
            return;
        }
        //反转首尾两个字符
        byte c = data[0];
        data[0] = (byte)~c;
        c = data[data.Length - 1];
        data[data.Length - 1] = (byte)~c;
    }
}

/*
 * Static helpers that need no instance: hex text to bytes or text and back, a two-byte big-endian
 * integer read, a rotation re-expressed with the Y and Z axes exchanged, a Vectrosity spline drawn
 * in 3D, and the angle between a vector and a plane. Each method works only on its arguments and
 * keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Vectrosity;

public class Tools : MonoBehaviour
{
    /// <summary>
    /// Each hex pair becomes one byte and the bytes are decoded as UTF-8; with an odd length the
    /// last digit is dropped, so "414" gives "A".
    /// </summary>
    public static string HexStringToString(string hs)//16进制格式字符串转字符串
    {
        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        string str = "";
        byte[] buffer = new byte[hs.Length / 2];
        for (int i = 0; i < hs.Length / 2; i++)
        {
            str = hs.Substring(i * 2, 2);
            buffer[i] = System.Convert.ToByte(str, 16);
        }
        return encoding.GetString(buffer);
    }

    /// <summary>
    /// Unlike HexStringToString, each pair becomes one character by its code value, so multi-byte
    /// UTF-8 text comes out as separate characters.
    /// </summary>
    public static string ConvertHexToString(string HexValue)
    {
        string StrValue = "";
        if (HexValue.Length % 2 != 0)//Hex数组是以16进制两位一对形式存在，所以位数必须是偶数位，否则补齐
        {
            // An odd-length input is padded with a 0, so the last digit d reads as the pair d0.
            HexValue = HexValue + "0";
        }
        while (HexValue.Length > 0)
        {
            StrValue = StrValue + System.Convert.ToChar(System.Convert.ToUInt32(HexValue.Substring(0, 2), 16)).ToString();
            HexValue = HexValue.Substring(2, HexValue.Length - 2);
        }
        return StrValue;
    }


    /// <summary>
    /// Reads the two bytes at start_index in reverse order and hands them to BitConverter, so on
    /// little-endian hardware the first byte is the high one: 0x01, 0x02 gives 258.
    /// </summary>
    public static int ByteArrToInt16(byte[] _arr, int start_index)
    {
        List<byte> byteList = new List<byte>();
        for (int i = 1; i >= 0; i--)
        {
            byteList.Add(_arr[start_index + i]);
        }
        return BitConverter.ToInt16(byteList.ToArray(), 0);
    }
    ///<summary>
    ///hex转byte数组
    ///</summary>
    ///<param name="msg">632A000170DE8C000F04002F0024E36AFFFF763617B9182A1D18201A18DC74.....</param>
    ///<returns></returns>
    public static byte[] HexToByte(string msg)
    {
        // After spaces are removed the digit count must be even, or the last Substring throws.
        msg = msg.Replace(" ", "");//移除空格
        byte[] comBuffer = new byte[msg.Length / 2];
        for (int i = 0; i < msg.Length; i += 2)
        {
            comBuffer[i / 2] = Convert.ToByte(msg.Substring(i, 2), 16);
        }
        return comBuffer;
    }

    /// <summary>
    /// 将指定的byte数组转换成string
    /// </summary>
    /// <param name="bytes">byte数组</param>
    /// <returns>返回16进制字符串</returns>
    public static string byteToHexStr(byte[] bytes)
    {
        // Each byte becomes two upper-case hex digits; null gives an empty string.
        string returnStr = "";
        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                returnStr += bytes[i].ToString("X2");
            }
        }
        return returnStr;
    }

    public static Quaternion ConvertMatrix(Quaternion rotation)
    {
        NormalizeQuaternion(ref rotation);

        // Swapping the y and z entries of every column and exchanging columns 1 and 2 expresses
        // the same rotation in a frame whose Y and Z axes are exchanged; the result is then read
        // back as a quaternion.
        Matrix4x4 m = new Matrix4x4();
        m.SetTRS(new Vector3(0, 0, 0), rotation, new Vector3(1, 1, 1));
        var line1 = m.GetColumn(0);
        var line2 = m.GetColumn(1);
        var line3 = m.GetColumn(2);
        var line4 = m.GetColumn(3);

        Vector4 changeline = new Vector4(line2.x, line2.y, line2.z, line2.w);
        line1 = new Vector4(line1.x, line1.z, line1.y, line1.w);
        line2 = new Vector4(line3.x, line3.z, line3.y, line3.w);
        line3 = new Vector4(changeline.x, changeline.z, changeline.y, changeline.w);
        line4 = new Vector4(line4.x, line4.z, line4.y, line4.w);

        m.SetColumn(0, line1);
        m.SetColumn(1, line2);
        m.SetColumn(2, line3);
        m.SetColumn(3, line4);

        return ExtractRotationFromMatrix(ref m);
    }

    public static Quaternion ExtractRotationFromMatrix(ref Matrix4x4 matrix)
    {
        // Column 2 is the rotated forward axis and column 1 the rotated up axis; LookRotation
        // rebuilds the quaternion from these two directions.
        Vector3 forward;
        forward.x = matrix.m02;
        forward.y = matrix.m12;
        forward.z = matrix.m22;

        Vector3 upwards;
        upwards.x = matrix.m01;
        upwards.y = matrix.m11;
        upwards.z = matrix.m21;

        return Quaternion.LookRotation(forward, upwards);
    }
    private static void NormalizeQuaternion(ref Quaternion q)
    {
        //  normalize quat
        float sum = 0;
        for (int i = 0; i < 4; ++i)
            sum += (q[i] * q[i]);
        // An all-zero quaternion makes the sum zero and every component non-finite.
        float magnitudeInverse = 1 / Mathf.Sqrt(sum);

        for (int i = 0; i < 4; ++i)
            q[i] *= magnitudeInverse;
    }

    #region 画线绘制
    /// <summary>
    /// 使用vectrosity插件 画线
    /// </summary>
    /// <param name="virtual_line">虚拟线</param>
    /// <returns></returns>
    public static VectorLine DrawLine(List<Vector3> splinePoints, bool virtual_line, Material _material, int segments, Color _color)
    {
        float width = _material == null ? 1 : 5;
        // The point buffer is sized segments + 1 for the spline's points; the spline is open, not
        // looped, is drawn in 3D, and the returned line is not stored here.
        VectorLine arrowLine = new VectorLine("Spline", new Vector3[segments + 1], _material, width, LineType.Continuous, Joins.Fill);
        arrowLine.MakeSpline(splinePoints.ToArray(), segments, false);//绘制
        arrowLine.SetWidth(2);
        arrowLine.SetColor(_color);
        arrowLine.Draw3D();
        return arrowLine;
    }
    #endregion

    public static float AngleVectorPlane(Vector3 vector, Vector3 normal)
    {
        // The dot is clamped so rounding cannot push Acos out of its domain. The result is 90
        // degrees minus the angle to the normal, made positive: along the normal gives 90, lying
        // in the plane gives 0, opposite the normal gives 90 again.
        float dot = Mathf.Clamp(Vector3.Dot(vector.normalized, normal.normalized), -1f, 1f);
        float angle = (float)System.Math.Acos(dot);
        return Mathf.Abs((90 * Mathf.Deg2Rad - angle) / Mathf.PI * 180);
    }

}
